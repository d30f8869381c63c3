/*
 * Converts a part to and from a JSON object with its name and two feature lists, reading each
 * token into a local and then storing it on the instance passed in through private setters.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Name, alignment features and measurement features are written and read back.
    /// </summary>
    class JsonPartConverter : JsonGEObjectConverter<Part>
    {
        public JsonPartConverter() : base(convertDerivedTypes: false) { }

        public override void ReadFromJObject(object ret, JObject jObj, JsonSerializer serializer)
        {
            // This value is read but never assigned to anything.
            var part = ToObject<Part>(jObj["Part"], serializer, null); 
            // The element types are interfaces, so the items can be rebuilt only when the JSON
            // records each item's concrete type.
            var algnFs = ToObject<List<IAlignmentFeature>>(jObj["AlignmentFeatures"], serializer, null);
            var measFs = ToObject<List<IMeasurementFeature>>(jObj["MeasurementFeatures"], serializer, null);
            PrivateSet(ret, nameof(Part.Name), ToObject<string>(jObj["Name"], serializer, null));
            PrivateSet(ret, nameof(Part.AlignmentFeatures), algnFs);
            PrivateSet(ret, nameof(Part.MeasurementFeatures), measFs);
        }

        protected override void WriteToJObject(JObject obj, Part p, JsonSerializer serializer)
        {
            // Keys come from nameof and must match the literal keys read above.
            this.AddJProperty(obj, p.Name, nameof(p.Name), serializer);
            this.AddJProperty(obj, p.AlignmentFeatures, nameof(p.AlignmentFeatures), serializer);
            this.AddJProperty(obj, p.MeasurementFeatures, nameof(p.MeasurementFeatures), serializer);
        }

    }
}
