using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Common;
using AlbeNex.LR.LibFel;

namespace AlbeNex.LR.GaugingEngine
{
    internal class JsonLibFelTargetConverter : JsonGEObjectConverter<LibFelTarget>
    {
        public JsonLibFelTargetConverter() : base(false)
        {
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(LibFelTarget);
        }

        protected override void WriteToJObject(JObject jObj, LibFelTarget tr, JsonSerializer serializer)
        {
            // The suspension covers both the base write and the $type cleanup, and it ends when
            // the using block is left.
            using (new SuspendReferenceResolver(serializer))
            {
                base.WriteToJObject(jObj, tr, serializer);

                // Remove erroneous $type within "MeasurementSettings" object
                var mes = jObj["MeasurementSettings"] as JObject;
                // "MeasurementSettings" must be present as a JSON object here. Otherwise mes is
                // null and Remove throws.
                mes.Remove("$type");
            }
        }

        public override void ReadFromJObject(object obj, JObject jObj, JsonSerializer serializer)
        {
            var target = (LibFelTarget)obj;
            // Populate fills the existing instance, so array values inside MeasurementSettings can
            // come back as JArray tokens.
            serializer.Populate(jObj.CreateReader(), target);

            // In .NET 4.6.2: deserializing to a non readonly dictionary<string,object> will map A[] as List<object> instead of object[] ?
            // Anyway, we need this code to keep the previous behavior/semantic
            foreach (var key in target.MeasurementSettings.Keys.ToArray())
            {
                if (target.MeasurementSettings[key] is JArray)
                {
                    // Only JArray values are replaced. Other values keep the type the serializer
                    // gave them.
                    target.MeasurementSettings[key] = ConvertJArrayToArray(target.MeasurementSettings[key] as JArray);
                }
            }
        }
    }
}
