/*
 * Reads a ScanPath from a JSON object holding DataFormat and a Segments array, rebuilding the path
 * segment by segment. Writes it with the serializer's default output for the type.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlbeNex.LR.GaugingEngine
{
    class JsonScanPathConverter : JsonConverterBase<ScanPath>
    {
        public JsonScanPathConverter(PointDataFormat serializeCoordSystem = PointDataFormat.LR_AER) : base(true, true)
        {
            this.DataOutputType = serializeCoordSystem;
        }
        public PointDataFormat DataOutputType { get; set; }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            JObject array = JObject.Load(reader);
            var dataFormatToken = array.GetValue("DataFormat");
            // A missing DataFormat is read as LR_AER, and the new ScanPath is created with
            // whichever format results.
            PointDataFormat dataFormat = ToObject(dataFormatToken, serializer, () => PointDataFormat.LR_AER);
            JArray segments = array.GetValue("Segments").Value<JArray>();

            //deserialize data
            var scanPath = new ScanPath(dataFormat);

            // Each segment must be a JArray of points, each point an array of doubles; segments
            // are added in the order they appear in the JSON.
            foreach (JArray segmentToken in segments)
            {
                var segList = segmentToken.Select(tok => tok.Select(coords => (double) coords).ToArray());
                scanPath.AddSegment(segList);
            }
          
            return scanPath;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            //do not recurse
            using (new SuspendConverter(serializer, value))
            {
                JToken.FromObject(value, serializer).WriteTo(writer);
            }
        }
    }
}
