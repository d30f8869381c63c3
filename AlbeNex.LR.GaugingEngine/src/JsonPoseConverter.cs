/*
 * Converts a pose to and from a JSON object: the reader turns each keyed token into a local, using
 * a default when the token is absent, then stores every value on the passed-in instance through
 * private setters, while the writer emits the same keys with the measurement plan ahead of the two
 * target lists. Because tokens are looked up by key, the order of properties in the JSON does not
 * affect reading.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.API;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Reads a pose; any missing setting falls back to the default shown beside it.
    /// </summary>
    class JsonPoseConverter : JsonGEObjectConverter<Pose>
    {
        public override void ReadFromJObject(object ret, JObject jObj, JsonSerializer serializer)
        {
            // The type to read is inferred from the default lambda, so a missing NominalAlignment
            // becomes a freshly constructed Transform3D.
            var align = ToObject(jObj["NominalAlignment"], serializer, () => new Transform3D());
            var alignTargs = ToObject(jObj["AlignmentTargets"], serializer, () => new List<IAlignmentTarget>());
            var measTargs = ToObject(jObj["MeasurementTargets"], serializer, () => new List<IMeasurementTarget>());
            // A missing MeasurementPlan yields a new, empty plan rather than null.
            var measPlan = ToObject<RefOrId<MeasurementPlan>>(jObj["MeasurementPlan"], serializer, () => new MeasurementPlan());

            // The cast in (string)null is what gives the lambda a type to infer; a bare null would
            // leave nothing to infer from.
            var lrName = ToObject(jObj["LRName"], serializer, () =>(string)null);
            var lrGuid= ToObject(jObj["LRGuid"], serializer, () => Guid.Empty);

            // Defaults: at least 3 alignment targets, deviation 0.001, and 0 as the minimum number
            // of target points.
            var minAllowableAlignmentTargets = ToObject(jObj["MinAllowableAlignmentTargets"], serializer, () => 3);
            // These literals also fix the read types: int for the two counts and double for the
            // deviation.
            var maxAllowableTargetDeviation = ToObject(jObj["MaxAllowableTargetDeviation"], serializer, () => 0.001);
            var minAllowableAlignmentTargetPoints = ToObject(jObj["MinAllowableAlignmentTargetPoints"], serializer, () => 0);
            
            // Name has no default, so a missing Name leaves the property null.
            PrivateSet(ret, nameof(Pose.Name), ToObject<string>(jObj["Name"], serializer, null));
            PrivateSet(ret, nameof(Pose.NominalAlignment), align);
            PrivateSet(ret, nameof(Pose.AlignmentTargets), alignTargs);
            PrivateSet(ret, nameof(Pose.MeasurementTargets), measTargs);
            PrivateSet(ret, nameof(Pose.MeasurementPlan), measPlan);
            PrivateSet(ret, nameof(Pose.LRName), lrName);
            PrivateSet(ret, nameof(Pose.LRGuid), lrGuid);
            PrivateSet(ret, nameof(Pose.MinAllowableAlignmentTargets), minAllowableAlignmentTargets);
            PrivateSet(ret, nameof(Pose.MaxAllowableTargetDeviation), maxAllowableTargetDeviation);
            PrivateSet(ret, nameof(Pose.MinAllowableAlignmentTargetPoints), minAllowableAlignmentTargetPoints);
        }

        /// <summary>
        /// Keys come from nameof(Pose.X) and match the literal keys read above; renaming a Pose
        /// property changes its key and stops older JSON from reading into it.
        /// </summary>
        protected override void WriteToJObject(JObject obj, Pose p, JsonSerializer serializer)
        {
            this.AddJProperty(obj, p.Name, nameof(Pose.Name), serializer);
            this.AddJProperty(obj, p.NominalAlignment, nameof(Pose.NominalAlignment), serializer);
            // The plan is written before the targets; with references, whichever object appears
            // first is written in full and later ones as $ref.
            this.AddJProperty(obj, p.MeasurementPlan, nameof(Pose.MeasurementPlan), serializer);
            this.AddJProperty(obj, p.AlignmentTargets, nameof(Pose.AlignmentTargets), serializer);
            this.AddJProperty(obj, p.MeasurementTargets, nameof(Pose.MeasurementTargets), serializer);
            this.AddJProperty(obj, p.MinAllowableAlignmentTargets, nameof(Pose.MinAllowableAlignmentTargets), serializer);
            this.AddJProperty(obj, p.MaxAllowableTargetDeviation, nameof(Pose.MaxAllowableTargetDeviation), serializer);
            this.AddJProperty(obj, p.MinAllowableAlignmentTargetPoints, nameof(Pose.MinAllowableAlignmentTargetPoints), serializer);
            this.AddJProperty(obj, p.LRName, nameof(Pose.LRName), serializer);
            this.AddJProperty(obj, p.LRGuid, nameof(Pose.LRGuid), serializer);
        }

        public JsonPoseConverter() : base(convertDerivedTypes: false) { }
    }
}
