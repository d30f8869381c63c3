/*
 * Write-only Json.NET converter: a RectangularAreaScanTarget is serialized by first turning it
 * into a scan path target and serializing that object instead, so the JSON holds the scan path
 * form, and reading always throws.
 */
using System;
using Newtonsoft.Json;
using AlbeNex.LR.Common;
using AlbeNex.LR.GaugingEngine.GeomTools;

namespace AlbeNex.LR.GaugingEngine
{    
    internal class JsonRectangularScanTargetToScanPathConverter : JsonConverter
    {
        public override bool CanRead
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(RectangularAreaScanTarget);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotImplementedException("RectangularScanPathTarget cannot be deserialized using this converter");
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // The result is handed back to the serializer, so any converter registered for its
            // type applies to it.
            var scanPathTarget = ((RectangularAreaScanTarget)value).ToScanPathTarget(true, true);
            serializer.Serialize(writer, scanPathTarget);
        }
    }
}
