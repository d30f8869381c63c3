/*
 * Reads a ResultLogEntry from a JSON object by pulling its fields one by one into the constructor.
 * Writes it with the serializer's default output for the type.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlbeNex.LR.GaugingEngine
{
    class JsonResultLogEntryConverter : JsonConverterBase<ResultLogEntry>
    {
        public JsonResultLogEntryConverter() : base(true, true)
        {
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            JObject j = JObject.Load(reader);

            string message = j.GetValue("Message").Value<string>();
            var time = j.GetValue("Time").Value<DateTime>();
            // Only Severity has a fallback, Info; Message, Time, Pose and LR are read directly.
            ResultLogSeverity severity = ToObject(j.GetValue("Severity"), serializer, () => ResultLogSeverity.Info);
            j.GetValue("Exception");
            string pose = j.GetValue("Pose").Value<string>();
            string LR = j.GetValue("LR").Value<string>();
            return new ResultLogEntry(message, severity, time, null, pose, LR);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            //do not recurse
            using (new SuspendConverter(serializer, value))
            {
                // The default output must keep the keys Message, Time, Severity, Pose and LR,
                // because ReadJson looks them up.
                JToken.FromObject(value, serializer).WriteTo(writer);
            }
        }
    }
}
