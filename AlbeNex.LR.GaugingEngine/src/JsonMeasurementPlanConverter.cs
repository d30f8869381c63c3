/*
 * Converts a measurement plan to and from a JSON object holding its Name and Poses, filling the
 * instance passed in to ReadFromJObject through private setters.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Poses absent from the JSON leave the Poses property null.
    /// </summary>
    class JsonMeasurementPlanConverter : JsonGEObjectConverter<MeasurementPlan>
    {
        public override void ReadFromJObject(object ret, JObject jObj, JsonSerializer serializer)
        {
            var poses = ToObject<List<Pose>>(jObj["Poses"], serializer, null);
            PrivateSet(ret, nameof(MeasurementPlan.Name), ToObject<string>(jObj["Name"], serializer, null));
            PrivateSet(ret, nameof(MeasurementPlan.Poses), poses);
        }

        protected override void WriteToJObject(JObject obj, MeasurementPlan j, JsonSerializer serializer)
        {
            // nameof yields the keys Name and Poses, which must stay equal to the literal keys the
            // reader looks up; renaming a property breaks reading older JSON.
            this.AddJProperty(obj, j.Name, nameof(j.Name), serializer);
            this.AddJProperty(obj, j.Poses, nameof(j.Poses), serializer);
        }

        public JsonMeasurementPlanConverter() : base(convertDerivedTypes: false) { }

    }
}
