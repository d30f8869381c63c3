using System;
using System.Linq;
using Newtonsoft.Json;

namespace AlbeNex.LR.GaugingEngine
{

    /// <summary>
    /// Base for transactions exchanged as JSON; the Guid is not serialized.
    /// </summary>
    abstract class JsonTxn : IHasGuid
    {
        protected JsonTxn() { }

        public string ToJson(bool binaryScanData = false)
        {
            return JsonHelper.GetTxnSerializer(binaryScanData).ToJson(this);
        }

        [JsonIgnore]
        public Guid Guid { get; protected set; }

    }

    /// <summary>
    /// Used by clients to initiate measurement of points
    /// </summary>
    class BatchMeasureTargetsTxn : JsonTxn
    {
        public bool SetMCMbyIMU { get; set; }

        public bool RequestPartialProgress { get; set; }
        /// <summary>
        /// The parameterless constructor also assigns a new Guid, as deserialization needs one.
        /// </summary>
        public BatchMeasureTargetsTxn() : this(null) { }

        public System.Collections.Generic.List<IMeasurementTarget> Targets = new System.Collections.Generic.List<IMeasurementTarget>();

        public BatchMeasureTargetsTxn(System.Collections.Generic.IEnumerable<IMeasurementTarget> targets)
        {
            Guid = Guid.NewGuid();
            if (targets != null)
                Targets.AddRange(targets);
        }

        /// <summary>
        /// Derive a corresponding BatchMeasureTargetResultTxn has all appropriate result objects and no progress
        /// </summary>
        public BatchMeasureTargetResultsTxn CreateTargetResultsTxn()
        {
            // Builds one result per target in the same order, so results pair with requests by
            // position.
            return new BatchMeasureTargetResultsTxn(Targets.Select((x) => TargetResultFactory.Generate(x, null, true)));
        }
    }

    /// <summary>
    /// Used by clients to return progress and results of a <see cref="BatchMeasureTargetsTxn"/>.
    /// BatchMeasureTargetsTxn must be rociprocated exactly in sequence and content
    /// </summary>
    class BatchMeasureTargetResultsTxn : JsonTxn
    {

        public System.Collections.Generic.List<TargetResult> TargetResults = new System.Collections.Generic.List<TargetResult>();

        /// <summary>
        /// Backs ElapsedTime only; Timing is a separate value.
        /// </summary>
        private double _elapsedtime;
        public double Timing { get; set; }

        public BatchMeasureTargetResultsTxn() : this(null) { }
        public BatchMeasureTargetResultsTxn(System.Collections.Generic.IEnumerable<TargetResult> targetResults)
        {
            Guid = Guid.NewGuid();
            if (targetResults != null)
                TargetResults.AddRange(targetResults);
        }
        public double ElapsedTime
        {
            get { return _elapsedtime; }
            set { _elapsedtime = value; }
        }
    }
}
