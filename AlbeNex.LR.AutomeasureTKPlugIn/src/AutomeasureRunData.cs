/*
 * Holds the runtime record of one Automeasure run: private copies of the plan and run settings,
 * the measured targets in arrival order, environment sensor history, per-target video frames, and
 * self-test and linearity results. A run moves from Ready to Running to Finished through Start and
 * Stop, and measurements and environment data are accepted only while Running. Each added
 * measurement is fed into per-target statistics and to every scale-bar tracker. RebuildStatistics
 * regenerates both from the plan and the stored measurements after construction, copy, reset and
 * load. Changes are relayed to the UI through the On* events, and the whole record round-trips
 * through the XML serialization context.
 */
using AlbeNex.LR.AutomeasureTKPlugIn.Util;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;
using System;
using Random = System.Random;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    /// <summary>
    /// This is the data and settings for an Automeasure "Run".
    /// </summary>
    internal class AutomeasureRunData : ICloneable, IXmlSerializable, IXmlSerializableBase
    {
        /// <summary>
        /// Starting datetime for this run. This is not set until the run has actually 'Started'
        /// </summary>
        public DateTime StartTime { get; private set; }

        /// <summary>
        /// Ending datetime for this run. This is not set until the run has actually 'Stopped'
        /// </summary>
        public DateTime StopTime { get; private set; }

        /// <summary>
        /// The Operator for this run.
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        /// The LTD firmware version for this run.
        /// </summary>
        public string FirmwareVersion { get; set; }

        /// <summary>
        /// The host system for this run.
        /// </summary>
        public string LRHostName { get; set; }

        /// <summary>
        /// The toolkit version for this run.
        /// </summary>
        public string ToolkitVersion { get; set; }

        /// <summary>
        /// The MeasurementPlan for this run.
        /// </summary>
        public MeasurementPlan MeasurementPlan { get; private set; }

        /// <summary>
        /// The RunSettings for this run.
        /// </summary>
        public AutomeasureRunSettings RunSettings { get; private set; }

        /// <summary>
        /// Environment sensor data for this run.
        /// </summary>
        public EnvironmentData Environment { get; private set; }

        /// <summary>
        /// The list of measurements in the order that they will be performed for this plan.
        /// </summary>
        List<MeasuredTarget> _measurements { get; set; }

        /// <summary>
        /// A table of measurement statistics, indexed by Guids for each target.
        /// </summary>
        Dictionary<Guid, MeasuredTargetStatistics> _stats { get; set; }

        /// <summary>
        /// Null means no self-test result is known; the constructor and Reset set it back to null.
        /// </summary>
        public bool? SelfTestPassed { get; set; }

        public string SelfTestResultsDetail { get; set; }

        public bool LinearizationPerformed { get; set; }

        /// <summary>
        /// NaN means no linearity value has been recorded; the constructor and Reset set it to NaN,
        /// and it is the default when the XML element is absent.
        /// </summary>
        public double LinearityAtStart { get; set; }

        /// <summary>
        /// A convenience Random number generator.  This can sometimes be helpful for synthesising test data.
        /// </summary>
        Random _randomizer = new Random();

        #region OnX events relayed to UI

        /// <summary>
        /// Raised by AddVideoImage, including when an existing frame for the target is replaced.
        /// </summary>
        public event EventHandler OnVideoFrameAdded;
        /// <summary>
        /// Raised by AddMeasurement and also by AddEnvironment, so listeners cannot tell the two
        /// apart from this event alone.
        /// </summary>
        public event EventHandler OnMeasurementAdded;
        /// <summary>
        /// Relayed from the scale-bar trackers for both their added and their updated
        /// notifications.
        /// </summary>
        public event EventHandler<TEventArgs<MeasuredScaleBarData>> OnScaleBarMeasurementAdded;
        public event EventHandler OnStartRun;
        public event EventHandler OnStopRun;
        public event EventHandler OnReset;
        /// <summary>
        /// Raised at the end of CopyFrom and XmlDeserialize, after statistics have been rebuilt.
        /// </summary>
        public event EventHandler OnLoaded;
        #endregion

        /// <summary>
        /// Constructs AutomeasureRunData from an existing AutomeasureMeasurementPlan and AutomeasureRunSettings.
        /// The class stores copies of the AutomeasureMeasurementPlan and AutomeasureRunSettings.   They may be altered
        /// after the construction of this class and in general, their state will not affect the run time data.
        /// </summary>
        /// <param name="mp">The associated AutomeasureMeasurementPlan.</param>
        /// <param name="rs">The associated AutomeasureRunSettings</param>
        public AutomeasureRunData(MeasurementPlan mp, AutomeasureRunSettings rs)
        {
            if (mp == null) MError.Throw("InvalidArgument");
            if (rs == null) MError.Throw("InvalidArgument");
            // The run works on clones, so later edits to the caller's plan or settings do not
            // change the statistics keys or scale-bar trackers built below.
            MeasurementPlan = (MeasurementPlan)mp.Clone();
            RunSettings = (AutomeasureRunSettings)rs.Clone();
            Environment = new EnvironmentData();
            _measurements = new List<MeasuredTarget>();
            _stats = new Dictionary<Guid, MeasuredTargetStatistics>();
            // Must exist before RebuildStatistics runs, because it walks the current scale-bar
            // list to unhook events before clearing it.
            _scaleBarData = new List<MeasuredScaleBarData>();
            // Creates one statistics entry per plan target and one tracker per scale-bar
            // assignment; with no measurements yet, nothing is replayed.
            RebuildStatistics();
            _targetVideoImages = new Dictionary<Guid, Image>();
            SelfTestPassed = null;
            SelfTestResultsDetail = Properties.Resources.NotPerformed;
            LinearizationPerformed = false;
            LinearityAtStart = double.NaN;
        }

        /// <summary>
        /// Chains to the main constructor with an empty plan and settings so every collection
        /// exists, then CopyFrom overwrites them with the source's state.
        /// </summary>
        public AutomeasureRunData(AutomeasureRunData from) : this(new MeasurementPlan(), new AutomeasureRunSettings())
        {
            CopyFrom(from);
        }
        /// <summary>
        /// Returns the number of measurements in this run data.  Includes all measurements whether they
        /// are associated with the MeasurementPlan or not.
        /// </summary>
        public int MeasurementCount => _measurements.Count;

        /// <summary>
        /// Returns the Measurement at the specified index 0.. MeasurementCount-1
        /// </summary>
        /// <param name="index">The index</param>
        /// <returns>The corresponding measurement</returns>
        public MeasuredTarget MeasurementAt(int index)
        {
            // Out-of-range indexes give null instead of throwing.
            if (index >= MeasurementCount || index < 0) return null;
            return _measurements[index];
        }

        /// <summary>
        /// Takes the current state of the 'from' AutomeasureRunData and copies the dynamic runtime properties.
        /// It ***does not*** copy the associated AutomeasureMeasurementPlan or AutomeasureRunSettings
        /// </summary>
        /// <param name="from"></param>
        public void CopyFrom(AutomeasureRunData from)
        {
            StartTime = from.StartTime;
            StopTime = from.StopTime;
            Operator = from.Operator;
            LRHostName = from.LRHostName;
            FirmwareVersion = from.FirmwareVersion;
            ToolkitVersion = from.ToolkitVersion;
            // The plan and settings contents are copied into this instance's own objects through
            // their CopyFrom methods.
            MeasurementPlan.CopyFrom(from.MeasurementPlan);
            RunSettings.CopyFrom(from.RunSettings);
            // A fresh list is built from Clone() of each source measurement, so the two runs do
            // not share one list.
            _measurements = new List<MeasuredTarget>();
            foreach (var m in from._measurements)
            {
                _measurements.Add(
                    (MeasuredTarget)m.Clone()
                );
            }
            Environment.CopyFrom(from.Environment);
            // Statistics are not copied. The dictionary is emptied here, and RebuildStatistics
            // below recomputes it from the cloned measurements and the copied plan.
            _stats = new Dictionary<Guid, MeasuredTargetStatistics>();
            // Carries over the cached noise setting, including null, which means the registry has
            // not been read yet.
            _randomNoiseForTestingWithHostsim = from._randomNoiseForTestingWithHostsim;
            SelfTestPassed = from.SelfTestPassed;
            SelfTestResultsDetail = from.SelfTestResultsDetail;
            LinearizationPerformed = from.LinearizationPerformed;
            LinearityAtStart = from.LinearityAtStart;
            // Runs after the plan and measurements are in place, because it keys statistics by
            // plan target Guids and replays the measurements.
            RebuildStatistics();
            _targetVideoImages = new Dictionary<Guid, Image>();
            foreach (var kv in from._targetVideoImages)
            {
                // Frames are stored as Image.Clone copies rather than as references to the source
                // run's images.
                _targetVideoImages.Add(kv.Key, (Image)kv.Value.Clone());
            }
            OnLoaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Moves Ready to Running. A run can start only once: after Stop, the set StopTime blocks a
        /// restart until Reset clears it.
        /// </summary>
        public void Start()
        {
            if (Running)
                MError.Throw("Already running");
            if (StopTime != DateTime.MinValue)
                MError.Throw("Cannot restart");
            // DateTime.MinValue marks both times as unset, and Running, Ready and Finished are
            // derived from it.
            StartTime = DateTime.Now;
            OnStartRun?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Moves Running to Finished; calling it before Start or a second time throws.
        /// </summary>
        public void Stop()
        {
            if (!Running)
                MError.Throw("Not running");
            StopTime = DateTime.Now;
            OnStopRun?.Invoke(this,EventArgs.Empty);
        }

        /// <summary>
        /// Cached registry switch used by CheckAddTestNoise: null until first read, then fixed for
        /// the life of this instance.
        /// </summary>
        bool? _randomNoiseForTestingWithHostsim;

        /// <summary>
        /// Requires Running. The nominal Guid must be a plan target, because the Dictionary indexer
        /// throws KeyNotFoundException otherwise. Noise is applied before storing, so the list,
        /// statistics and trackers all see the same values.
        /// </summary>
        public void AddMeasurement (MeasuredTarget measurement)
        {
            if (!Running)
                MError.Throw("Cannot add measurements unless Automeasure is running");

            CheckAddTestNoise(measurement);

            _measurements.Add(measurement);
            _stats[measurement.Nominal.Guid].AddMeasurement(measurement);
            // Every tracker is handed every measurement in stored order; RebuildStatistics replays
            // them the same way.
            foreach (var sbd in _scaleBarData)
                sbd.OnMeasurement(measurement);
            OnMeasurementAdded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reads the registry switch at most once per instance. When it is true, Az, El and Range
        /// are replaced in place by NextGaussian draws around their current values, with 0.000050
        /// as the spread argument.
        /// </summary>
        private void CheckAddTestNoise(MeasuredTarget measurement)
        {
            if (_randomNoiseForTestingWithHostsim == null)
            {
                _randomNoiseForTestingWithHostsim = LRRegistry.GetRegValueBool("Automeasure2AddRandomNoiseForTesting", false);
            }
            if (_randomNoiseForTestingWithHostsim==true)
            {
                measurement.AERQ.Az = _randomizer.NextGaussian(measurement.AERQ.Az, 0.000050);
                measurement.AERQ.El = _randomizer.NextGaussian(measurement.AERQ.El, 0.000050);
                measurement.AERQ.Range = _randomizer.NextGaussian(measurement.AERQ.Range, 0.000050);
            }
        }


        /// <summary>
        /// Keyed by target Guid, holding one frame per target; a later frame replaces an earlier
        /// one.
        /// </summary>
        Dictionary<Guid,Image> _targetVideoImages { get; set; }

        /// <summary>
        /// Has no Running check, so frames are accepted in any run state.
        /// </summary>
        public void AddVideoImage(Guid targetGuid, Image videoFrame)
        {
            _targetVideoImages[targetGuid] = videoFrame;
            OnVideoFrameAdded?.Invoke(this, EventArgs.Empty);
        }

        public bool HasVideoImageFor(Guid targetGuid)
        {
            return _targetVideoImages.ContainsKey(targetGuid);
        }

        /// <summary>
        /// Returns null when no frame has been stored for the Guid.
        /// </summary>
        public System.Drawing.Image VideoImageFor(Guid targetGuid)
        {
            if (HasVideoImageFor(targetGuid) == false) return null;
            return _targetVideoImages[targetGuid];
        }

        /// <summary>
        /// Requires Running, and raises OnMeasurementAdded rather than a separate environment
        /// event.
        /// </summary>
        public void AddEnvironment(ITxnClrEnvironmentGeneric environment)
        {
            if (!Running)
                MError.Throw("Cannot add environment data unless Automeasure is running");

            Environment.Add(environment);
            OnMeasurementAdded?.Invoke(this, EventArgs.Empty);
        }



        /// <summary>
        /// Throws KeyNotFoundException when the target's Guid is not in the current plan; the field
        /// lookup is left to MeasuredTargetStatistics.
        /// </summary>
        public AMStat StatisticsFor(MeasurementPlanTarget target, StatisticsField field)
        {
            return _stats[target.Guid][field];
        }

        /// <summary>
        /// Old trackers are unhooked first so discarded objects no longer raise
        /// OnScaleBarMeasurementAdded. Example: a plan with targets A and B, one scale-bar
        /// assignment and three stored measurements of A gives two statistics entries and one
        /// tracker, then three AddMeasurement calls on A's statistics and three OnMeasurement calls
        /// on the tracker.
        /// </summary>
        private void RebuildStatistics()
        {
            //removing existing events from scale bar data
            foreach (MeasuredScaleBarData item in _scaleBarData)
            {
                item.OnScaleBarDataAdded -= Sbd_OnScaleBarDataAdded;
                item.OnScaleBarDataUpdated -= Sbd_OnScaleBarDataUpdated;
            }
            _stats.Clear();
            _scaleBarData.Clear();
            foreach (MeasurementPlanTarget targ in MeasurementPlan)
            {
                _stats.Add(targ.Guid, new MeasuredTargetStatistics());
            }
            foreach (ScaleBarAssignment sba in MeasurementPlan.ScaleBarAssignments)
            {
                MeasuredScaleBarData sbor = new MeasuredScaleBarData(sba);
                sbor.OnScaleBarDataAdded += Sbd_OnScaleBarDataAdded;
                sbor.OnScaleBarDataUpdated += Sbd_OnScaleBarDataUpdated;
                _scaleBarData.Add(sbor);
            }
            // Replays the same calls AddMeasurement makes, in stored order and without adding
            // noise again. A measurement whose nominal Guid is not in the plan throws here.
            foreach (MeasuredTarget meas in _measurements)
            {
                _stats[meas.Nominal.Guid].AddMeasurement(meas);
                foreach (MeasuredScaleBarData sbor in _scaleBarData)
                {
                    sbor.OnMeasurement(meas);
                }
            }
        }
        public int ScaleBarDataCount => _scaleBarData.Count;
        public MeasuredScaleBarData ScaleBarDataAt(int index)
        {
            // Out-of-range indexes return null.
            if (index >= ScaleBarDataCount || index < 0) return null;
            return _scaleBarData[index];
        }
        List<MeasuredScaleBarData> _scaleBarData { get; set; }
        /// <summary>
        /// Linear search using ==; returns the first matching tracker, or null if none matches.
        /// </summary>
        public MeasuredScaleBarData ScaleBarDataFor(ScaleBarAssignment sba)
        {
            foreach (MeasuredScaleBarData sbod in _scaleBarData)
            {
                if (sba == sbod.ScaleBarAssignment)
                    return sbod;
            }
            return null;
        }

        private void Sbd_OnScaleBarDataUpdated(object sender, EventArgs e)
        {
            // The as cast yields null if the sender is not a MeasuredScaleBarData, and that null
            // is passed on in the event args.
            var retVal = sender as MeasuredScaleBarData;
            OnScaleBarMeasurementAdded?.Invoke(this, new TEventArgs<MeasuredScaleBarData>(retVal));

        }

        /// <summary>
        /// Same relay as the update handler, so subscribers get one event for both cases.
        /// </summary>
        private void Sbd_OnScaleBarDataAdded(object sender, EventArgs e)
        {
            var retVal = sender as MeasuredScaleBarData;
            OnScaleBarMeasurementAdded?.Invoke(this, new TEventArgs<MeasuredScaleBarData>(retVal));

        }
        #region Convenient methods
        public bool Running
            => StartTime != DateTime.MinValue 
            && StopTime  == DateTime.MinValue;
        /// <summary>
        /// True while StartTime is unset, that is before Start or after Reset.
        /// </summary>
        public bool Ready
            => StartTime == DateTime.MinValue;
        
        /// <summary>
        /// Depends only on StopTime, so a loaded record with a stop time counts as finished.
        /// </summary>
        public bool Finished
            => StopTime != DateTime.MinValue;

        /// <summary>
        /// Finished runs give StopTime minus StartTime, and a running one gives the time elapsed so
        /// far: started 90 seconds ago gives 00:01:30. A run never started gives zero.
        /// </summary>
        public TimeSpan RunDuration
        {
            get
            {
                if (!Running)
                {
                    if (StartTime!=DateTime.MinValue && StopTime!=DateTime.MinValue)
                        return StopTime - StartTime;
                    return TimeSpan.Zero;
                }
                if (StartTime != DateTime.MinValue)
                    return DateTime.Now - StartTime;
                // Running already implies a set StartTime, so this branch is not reached in
                // practice.
                return TimeSpan.Zero; //the impossible ultimate
            }

        }
        #endregion
        /// <summary>
        /// Returns to Ready. Null arguments become an empty plan and settings, and the existing
        /// objects are refilled through CopyFrom rather than replaced. Statistics are rebuilt after
        /// the new plan is in place, so their keys match its targets.
        /// </summary>
        public void Reset(MeasurementPlan mp, AutomeasureRunSettings rs)
        {
            StartTime = StopTime = DateTime.MinValue;
            MeasurementPlan.CopyFrom(mp ?? new MeasurementPlan());
            RunSettings.CopyFrom(rs ?? new AutomeasureRunSettings());
            _measurements.Clear();
            Environment.Reset();
            RebuildStatistics();
            SelfTestPassed = null;
            LinearizationPerformed = false;
            LinearityAtStart = double.NaN;
            _targetVideoImages.Clear();
            OnReset?.Invoke(this, EventArgs.Empty);
        }

        #region ICloneable,IXmlSerializable,IXmlSerializableBase
        public object Clone()
        {
            // Goes through the copy constructor, which raises OnLoaded on the new instance before
            // any handler can be attached.
            return new AutomeasureRunData(this);
        }

        public int XmlSerializeVersion => 1;
        public string XmlSerializeName => "AutomeasureRunData";

        public void XmlSerialize(SerializationContext context)
        {
            // Registers this instance in the context under this key before nested members are
            // serialized.
            context["AutomeasureRunData"] = this;
            context.XmlSerializePreamble(this);
            context.XmlSerializeValue("StartTime", StartTime);

            // While running, the current time is written as StopTime, so the saved record reads as
            // a run ending at save time; the live StopTime is left unchanged.
            if (Running)
            {
                context.XmlSerializeValue("StopTime", DateTime.Now);
            }
            else
            {
                context.XmlSerializeValue("StopTime", StopTime);
            }
            context.XmlSerializeValue("Operator", Operator);
            context.XmlSerializeValue("LRHostName", LRHostName);
            context.XmlSerializeValue("FirmwareVersion", FirmwareVersion);
            context.XmlSerializeValue("ToolkitVersion", ToolkitVersion);
            context.XmlSerializeValue("SelfTestPassed", SelfTestPassed);
            context.XmlSerializeValue("SelfTestResultsDetail", SelfTestResultsDetail);
            context.XmlSerializeValue("LinearizationPerformed", LinearizationPerformed);
            context.XmlSerializeValue("LinearityAtStart", LinearityAtStart);
            // Element order must match the read order in XmlDeserialize: settings, plan,
            // measurements, environment, then images.
            RunSettings.XmlSerialize(context);
            MeasurementPlan.XmlSerialize(context);
            
            context.XmlSerializeCollection("ActualMeasurements", _measurements);
            Environment.XmlSerialize(context);
            context.XmlSerializeImageDictionary("TargetVideoImages", _targetVideoImages);
            context.XmlSerializeConclusion();
        }

        public void XmlDeserialize(SerializationContext context)
        {
            context.XmlDeserializePreamble(this);
            var reader = context.Reader;
            StartTime = context.XmlDeserializeValue("StartTime", DateTime.MinValue);
            StopTime = context.XmlDeserializeValue("StopTime", DateTime.MinValue);
            // A loaded record with a start but no stop would otherwise be Running and accept new
            // measurements; setting StopTime to StartTime makes it Finished with a zero
            // RunDuration.
            if (Running) StopTime = StartTime; //hack hack
            Operator = context.XmlDeserializeValue("Operator", "");
            LRHostName = context.XmlDeserializeValue("LRHostName", "");
            FirmwareVersion = context.XmlDeserializeValue("FirmwareVersion", "");
            ToolkitVersion = context.XmlDeserializeValue("ToolkitVersion", "");
            SelfTestPassed = context.XmlDeserializeValue("SelfTestPassed", (bool?)(null));
            SelfTestResultsDetail = context.XmlDeserializeValue("SelfTestResultsDetail", Properties.Resources.NotPerformed);
            LinearizationPerformed = context.XmlDeserializeValue("LinearizationPerformed", false);
            LinearityAtStart = context.XmlDeserializeValue("LinearityAtStart", double.NaN);
            // Advances the reader one node before the nested settings are read.
            reader.Read();
            RunSettings.XmlDeserialize(context);
            MeasurementPlan.XmlDeserialize(context);
            // Puts the freshly read plan into the context before the measurements are read, so it
            // is there during the steps that follow.
            context["MeasurementPlan"] = MeasurementPlan;
            context.XmlDeserializeCollection("ActualMeasurements", _measurements);
            // Cleared first because the environment element is optional; when it is absent, the
            // run keeps an empty environment.
            Environment.Reset();
            if (reader.NodeType == XmlNodeType.Element && reader.Name == Environment.XmlSerializeName)
            {
                Environment.XmlDeserialize(context);
            }
            context.XmlDeserializeImageDictionary("TargetVideoImages", _targetVideoImages);
            //deserialize the target statistics
            //this code used to read target statistics from the logfile
            //that's obsolete behaviour so I am just skipping it silently
            //if they exist
            context.XmlDeserializeSkipElement("TargetStatistics");
            context.XmlDeserializeConclusion();
            // Statistics and scale-bar trackers are recomputed from the loaded plan and
            // measurements rather than read from the file.
            RebuildStatistics();
            OnLoaded?.Invoke(this, EventArgs.Empty);
        }
        #endregion
    }
}
