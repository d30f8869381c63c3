using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Common;
using AlbeNex.LR.LibFel;
using System.Linq;

namespace AlbeNex.LR.GaugingEngine
{
    internal class JsonLibFelFeatureConverter : JsonGEObjectConverter<LibFelFeature>
    {
        public JsonLibFelFeatureConverter() : base(false)
        {
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(LibFelFeature);
        }

        #region JSON Serialization

        protected override void WriteToJObject(JObject jObj, LibFelFeature tr, JsonSerializer serializer)
        {
            // The suspension also covers the removal below, and it ends when the block exits.
            using (new SuspendReferenceResolver(serializer))
            {
                base.WriteToJObject(jObj, tr, serializer);

                // Remove erroneous $type within "InputGeometry" object
                var inputGeom = jObj["InputGeometry"] as JObject;
                // "InputGeometry" must exist as a JSON object. Otherwise inputGeom is null and
                // Remove throws.
                inputGeom.Remove("$type");
            }
        }

        public override void ReadFromJObject(object obj, JObject jObj, JsonSerializer serializer)
        {
            var target = (LibFelFeature)obj;
            // Populate fills the existing feature in place, and arrays inside InputGeometry may
            // arrive as JArray tokens.
            serializer.Populate(jObj.CreateReader(), target);

            // In .NET 4.6.2: deserializing to a non readonly dictionary<string,object> will map A[] as List<object> instead of object[] ?
            // Anyway, we need this code to keep the previous behavior/semantic
            foreach (var key in target.InputGeometry.Keys.ToArray())
            {
                if (target.InputGeometry[key] is JArray)
                {
                    // Non-array values are left untouched. Only JArray entries are converted.
                    target.InputGeometry[key] = ConvertJArrayToArray(target.InputGeometry[key] as JArray);
                }
            }
        }

        #endregion
    }
}
