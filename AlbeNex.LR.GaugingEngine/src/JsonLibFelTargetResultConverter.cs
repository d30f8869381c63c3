using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Common;
using AlbeNex.LR.LibFel;

namespace AlbeNex.LR.GaugingEngine
{
    // The JSON (de)serialization if LibFelTargetResult could extend JsonGEObjectConverter<LibFelTargetResult>
    // but it has different semantic with ResultBase: all properties are RW and
    // thus we do not need to directly access the private fields
    internal class JsonLibFelTargetResultConverter : JsonResultConverter<LibFelTargetResult>
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(LibFelTargetResult);
        }

        #region JSON Serialization

        protected override void WriteToJObject(JObject jObj, LibFelTargetResult tr, JsonSerializer serializer)
        {
            // Seralize the base class part of the target result in order to have the target property as first entry
            WriteResultBaseToJObject(jObj, tr, serializer);

            using (new SuspendReferenceResolver(serializer))
            {
                // This runs after the result base, so those entries are already in jObj.
                // "OutputGeometry" must then be present as an object, or res is null at the Remove
                // call.
                base.WriteToJObject(jObj, tr, serializer);

                // Remove erroneous $type within "OutputGeometry" object
                var res = jObj["OutputGeometry"] as JObject;
                res.Remove("$type");
            }
        }

        public override void ReadFromJObject(object obj, JObject jObj, JsonSerializer serializer)
        {
            // The result-base part is read first. Populate then fills the read-write properties of
            // the same instance.
            ReadResultBaseFromJObject(obj, jObj, serializer);
            var tr = (LibFelTargetResult)obj;
            serializer.Populate(jObj.CreateReader(), tr);

            var res = tr;
            // In .NET 4.6.2: deserializing to a non readonly dictionary<string,object> will map A[] as List<object> instead of object[] ?
            // Anyway, we need this code to keep the previous behavior/semantic
            foreach (var key in res.OutputGeometry.Keys.ToArray())
            {
                if (res.OutputGeometry[key] is JArray)
                {
                    // Only JArray values are converted. Everything else stays as deserialized.
                    res.OutputGeometry[key] = ConvertJArrayToArray(res.OutputGeometry[key] as JArray);
                }
            }
        }
        #endregion
    }
}
