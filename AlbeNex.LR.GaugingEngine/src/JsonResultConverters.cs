/*
 * Converts MeasurementPlanResult and PoseResult to and from JSON objects through a generic base
 * that handles the members every Result carries. Each ReadFromJObject first restores Success,
 * ErrorMessage and LogEntries through ReadResultBaseFromJObject, then deserializes its own members
 * and assigns them with PrivateSet. Each WriteToJObject first calls WriteResultBaseToJObject and
 * then adds its own members. Keys are read by string literal but written by nameof, so renaming a
 * property changes the written key, and the matching literal must be changed with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlbeNex.LR.GaugingEngine
{
    class JsonResultConverter<T> : JsonGEObjectConverter<T>
        where T : Result
    {
        public JsonResultConverter() : base(convertDerivedTypes: false) { }

        protected void ReadResultBaseFromJObject(object obj, JObject jObj, JsonSerializer serializer)
        {
            // A missing Success key leaves the state untouched, and so does an explicit null,
            // because neither branch below matches it.
            if (jObj.GetValue("Success") != null)
            {
                //shouldn't set private members field on deserialization
                bool? success = jObj.GetValue("Success").Value<bool?>();
                if (success == true)
                {
                    // ReSharper disable once ExceptionNotDocumentedOptional
                    ((Result)obj).SetSuccess();
                }
                else if (success == false)
                {
                    var errToken = jObj.GetValue("ErrorMessage");
                    // Without an ErrorMessage key the error text is the empty string, so a failed
                    // result still goes through SetError.
                    string errString = errToken != null ? errToken.Value<string>() : "";
                    // ReSharper disable once ExceptionNotDocumentedOptional
                    ((Result)obj).SetError(errString);
                }
            }
            // LogEntries is assigned in every case: an empty list when the key is missing or is
            // not an array, otherwise one entry per element, with null as ToObject's fallback.
            List<ResultLogEntry> logentries = new List<ResultLogEntry>();
            if (jObj.GetValue("LogEntries") is JArray lEntriesArray)
            {
                logentries.AddRange(lEntriesArray.AsEnumerable().Select(
                    t => ToObject(t, serializer, () => (ResultLogEntry)null)));
            }
            PrivateSet(obj, "LogEntries", logentries);
        }

        protected void WriteResultBaseToJObject(JObject obj, Result value, JsonSerializer serializer)
        {
            this.AddJProperty(obj, value.Success, nameof(Result.Success), serializer);
            // A null ErrorMessage is omitted here; when Success is false,
            // ReadResultBaseFromJObject turns the missing key into an empty string.
            if (value.ErrorMessage != null)
                this.AddJProperty(obj, value.ErrorMessage, "ErrorMessage", serializer);
            this.AddJProperty(obj, value.LogEntries, nameof(Result.LogEntries), serializer);
        }
    }

    class JsonMeasurementPlanResultConverter : JsonResultConverter<MeasurementPlanResult>
    {
        public override void ReadFromJObject(object obj, JObject jObj, JsonSerializer serializer)
        {
            ReadResultBaseFromJObject(obj, jObj, serializer);
            var measPlan = ToObject<MeasurementPlan>(jObj["MeasurementPlan"], serializer, null);
            // PoseResults uses a new empty list as its fallback, while MeasurementPlan's fallback
            // is null.
            var poseResults =
                ToObject(jObj["PoseResults"], serializer, () => new List<PoseResult>());

            // Both values are deserialized before either is assigned, so a failure while reading
            // PoseResults leaves both members unset.
            PrivateSet(obj, nameof(MeasurementPlanResult.MeasurementPlan), measPlan);
            PrivateSet(obj, nameof(MeasurementPlanResult.PoseResults), poseResults);
        }

        protected override void WriteToJObject(JObject obj, MeasurementPlanResult value, JsonSerializer serializer)
        {
            WriteResultBaseToJObject(obj, value, serializer);
            this.AddJProperty(obj, value.MeasurementPlan, nameof(MeasurementPlanResult.MeasurementPlan), serializer);
            this.AddJProperty(obj, value.PoseResults, nameof(MeasurementPlanResult.PoseResults), serializer);
        }
    }

    class JsonPoseResultConverter : JsonResultConverter<PoseResult>
    {
        public override void ReadFromJObject(object ret, JObject jObj, JsonSerializer serializer)
        {
            ReadResultBaseFromJObject(ret, jObj, serializer);
            var alignTRs = 
                ToObject(jObj["AlignmentTargetResults"], serializer, () => new List<TargetResult>());
            var measTRs = 
                ToObject(jObj["MeasurementTargetResults"], serializer, () => new List<TargetResult>());

            // These two keys are parsed as RefOrId values, so each may hold a Guid string, a $ref
            // object or a full object.
            var measPlanRes = ToObject<RefOrId<MeasurementPlanResult>>(jObj["MeasurementPlanResult"], serializer, null)
                ?? new RefOrId<MeasurementPlanResult>((MeasurementPlanResult)null);
            var pose1 = ToObject<RefOrId<Pose>>(jObj["Pose"], serializer, null)
                ?? new RefOrId<Pose>((Pose)null);
            var align = ToObject<AlignmentResult>(jObj["MeasuredAlignment"], serializer, null);


            // LRName falls back to null and LRGuid to Guid.Empty.
            var lrName = ToObject(jObj["LRName"], serializer, () => (string)null);
            var lrGuid = ToObject(jObj["LRGuid"], serializer, () => Guid.Empty);


            // Each restored reference is a RefOrId even when the token was null.
            PrivateSet(ret, nameof(PoseResult.MeasurementPlanResult), measPlanRes);
            PrivateSet(ret, nameof(PoseResult.Pose), pose1);
            PrivateSet(ret, nameof(PoseResult.AlignmentTargetResults), alignTRs);
            PrivateSet(ret, nameof(PoseResult.MeasurementTargetResults), measTRs);
            PrivateSet(ret, nameof(PoseResult.MeasuredAlignment), align);

            PrivateSet(ret, nameof(PoseResult.LRName), lrName);
            PrivateSet(ret, nameof(PoseResult.LRGuid), lrGuid);
        }

        protected override void WriteToJObject(JObject obj, PoseResult pr, JsonSerializer serializer)
        {
            WriteResultBaseToJObject(obj, pr, serializer);
            this.AddJProperty(obj, pr.MeasurementPlanResult, nameof(PoseResult.MeasurementPlanResult), serializer);
            this.AddJProperty(obj, pr.Pose, nameof(PoseResult.Pose), serializer);

            this.AddJProperty(obj, pr.AlignmentTargetResults,
                nameof(PoseResult.AlignmentTargetResults), serializer);
            this.AddJProperty(obj, pr.MeasurementTargetResults,
                nameof(PoseResult.MeasurementTargetResults), serializer);
            this.AddJProperty(obj, pr.MeasuredAlignment, nameof(PoseResult.MeasuredAlignment), serializer);

            this.AddJProperty(obj, pr.LRName, nameof(PoseResult.LRName), serializer);
            this.AddJProperty(obj, pr.LRGuid, nameof(PoseResult.LRGuid), serializer);
        }
    }
}
