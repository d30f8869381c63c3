/*
 * Holds one set of automeasure run options: the stopping rule, iteration and duration limits,
 * target repeats, self test and linearization flags, and pause and timing values. Reset fills
 * every option with a default, while ResetAdvancedOnly restores only the flags and timings and
 * keeps the stopping rule, limits and repeats. CopyFrom, the copy constructor and Clone all share
 * one property list. XmlSerialize and XmlDeserialize must use the same element names in the same
 * order, and XmlSerializeReport writes a readable subset as Setting elements.
 */
using System;
using System.Xml;

using AlbeNex.LR.Common;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    /// <summary>
    /// Encapsulation of the run settings
    /// </summary>
    internal class AutomeasureRunSettings : ICloneable, IXmlSerializable, IXmlReportSerializable
    {
        public AutomeasureRunSettings()
        {
            Reset();
        }

        /// <summary>
        /// Copies rather than calling Reset, so every property comes from other; passing null fails
        /// at the first property read in CopyFrom.
        /// </summary>
        public AutomeasureRunSettings(AutomeasureRunSettings other)
        {
            CopyFrom( other );
        }

        /// <summary>
        /// Assigns each of the fourteen properties. A property added to the class must also be
        /// added here, or Clone and the copy constructor leave it at its type default.
        /// </summary>
        public void CopyFrom(AutomeasureRunSettings other)
        {
            StoppingCondition = other.StoppingCondition;
            RunDuration = other.RunDuration;
            RunIterations = other.RunIterations;
            TargetRepeats = other.TargetRepeats;
            PerformLinearizationAtStart = other.PerformLinearizationAtStart;
            PerformSelfTestAtStart = other.PerformSelfTestAtStart;
            PerformSelfTestEachIteration = other.PerformSelfTestEachIteration;
            StartMeasurementAtLastSuccessfulLocation = other.StartMeasurementAtLastSuccessfulLocation;
            ContinueOnFailedMeasurement = other.ContinueOnFailedMeasurement;
            EnvironmentRetrievalFrequency = other.EnvironmentRetrievalFrequency;
            FrameGrabPauseTime = other.FrameGrabPauseTime;
            PauseEachIteration = other.PauseEachIteration;
            PauseEachIterationTime = other.PauseEachIterationTime;
            SelfTestTime = other.SelfTestTime;
        }

        /// <summary>
        /// By default the run stops after one iteration and each target is measured once.
        /// RunDuration is still set to one hour, although the report only shows it under
        /// ElapsedTime. The remaining options are then reset.
        /// </summary>
        public void Reset()
        {
            StoppingCondition = StoppingCondition.TotalIterations;
            RunIterations = 1;
            RunDuration = new System.TimeSpan( 1, 0, 0 );
            TargetRepeats = 1;
            ResetAdvancedOnly();
        }

        /// <summary>
        /// Changes only the advanced options and leaves StoppingCondition, RunIterations,
        /// RunDuration and TargetRepeats as they are. The defaults are: no linearization or self
        /// tests, resume at the last successful location, continue after a failure, read the
        /// environment every 15 seconds (0.25 minutes), pause 550 ms for frame grabs, and use no
        /// iteration pause or self test time.
        /// </summary>
        public void ResetAdvancedOnly()
        {
            PerformLinearizationAtStart = false;
            PerformSelfTestAtStart = false;
            PerformSelfTestEachIteration = false;
            StartMeasurementAtLastSuccessfulLocation = true;
            ContinueOnFailedMeasurement = true;
            EnvironmentRetrievalFrequency = System.TimeSpan.FromMinutes(0.25);
            FrameGrabPauseTime = System.TimeSpan.FromMilliseconds( 550 );
            PauseEachIteration = false;
            PauseEachIterationTime = TimeSpan.Zero;
            SelfTestTime = System.TimeSpan.Zero;
        }

        /// <summary>
        /// Returns an independent copy through the copy constructor; callers must cast the result
        /// back to AutomeasureRunSettings.
        /// </summary>
        public object Clone()
        {
            return new AutomeasureRunSettings( this ); 
        }

        public StoppingCondition StoppingCondition { get; set; }
        public TimeSpan RunDuration { get; set; }
        public int RunIterations { get; set; }
        public int TargetRepeats { get; set; }
        public bool PerformLinearizationAtStart { get; set; }
        public bool PerformSelfTestAtStart { get; set; }
        public bool PerformSelfTestEachIteration { get; set; }
        public bool StartMeasurementAtLastSuccessfulLocation { get; set; }
        public bool ContinueOnFailedMeasurement { get; set; }
        public TimeSpan EnvironmentRetrievalFrequency { get; set; }
        public TimeSpan FrameGrabPauseTime { get; set; }
        public bool PauseEachIteration { get; set; }
        public TimeSpan PauseEachIterationTime { get; set; }
        public TimeSpan SelfTestTime { get; set; }

        #region IXmlSerializable Members

        /// <summary>
        /// Version and element name passed to the serialization context through the preamble calls.
        /// </summary>
        public int XmlSerializeVersion { get { return 1; } }
        public string XmlSerializeName { get { return "AutomeasureRunSettings"; } }

        /// <summary>
        /// Writes the options as named values between the preamble and the conclusion.
        /// XmlDeserialize reads them back by the same names, so the two methods must stay in step;
        /// on both sides the element for TargetRepeats is named TargetRepeat.
        /// </summary>
        public void XmlSerialize( SerializationContext context )
        {
            context.XmlSerializePreamble( this );
            context.XmlSerializeValue<StoppingCondition>("StoppingCondition", StoppingCondition);
            context.XmlSerializeValue<TimeSpan>("RunDuration", RunDuration);
            context.XmlSerializeValue<int>("RunIterations", RunIterations);
            context.XmlSerializeValue<int>("TargetRepeat", TargetRepeats );
            context.XmlSerializeValue<bool>("PerformLinearizationAtStart", PerformLinearizationAtStart );
            context.XmlSerializeValue<bool>("PerformSelfTestAtStart", PerformSelfTestAtStart );
            context.XmlSerializeValue<bool>("PerformSelfTestEachIteration", PerformSelfTestEachIteration);
            context.XmlSerializeValue<bool>("StartMeasurementAtLastSuccessfulLocation", StartMeasurementAtLastSuccessfulLocation);
            context.XmlSerializeValue<bool>("ContinueOnFailedMeasurement", ContinueOnFailedMeasurement);
            context.XmlSerializeValue<TimeSpan>( "EnvironmentRetrievalFrequency", EnvironmentRetrievalFrequency );
            context.XmlSerializeValue<TimeSpan>( "FrameGrabPauseTime", FrameGrabPauseTime );
            context.XmlSerializeValue<bool>( "PauseEachIteration", PauseEachIteration );
            context.XmlSerializeValue<TimeSpan>( "PauseEachIterationTime", PauseEachIterationTime );
            context.XmlSerializeValue<TimeSpan>("SelfTestTime", SelfTestTime);
            context.XmlSerializeConclusion();
        }

        /// <summary>
        /// Each read passes its own fallback value, given here rather than taken from Reset: for
        /// example, 4 for TargetRepeat, one minute for EnvironmentRetrievalFrequency and 250 ms for
        /// FrameGrabPauseTime.
        /// </summary>
        public void XmlDeserialize( SerializationContext context )
        {
            context.XmlDeserializePreamble(this);
            StoppingCondition = context.XmlDeserializeValue<StoppingCondition>("StoppingCondition", StoppingCondition.TotalIterations);
            RunDuration = context.XmlDeserializeValue<TimeSpan>("RunDuration", TimeSpan.FromHours(1));
            RunIterations = context.XmlDeserializeValue<int>("RunIterations", 1);
            TargetRepeats = context.XmlDeserializeValue<int>("TargetRepeat", 4);
            PerformLinearizationAtStart = context.XmlDeserializeValue<bool>("PerformLinearizationAtStart", false);
            PerformSelfTestAtStart = context.XmlDeserializeValue<bool>("PerformSelfTestAtStart", false);
            PerformSelfTestEachIteration = context.XmlDeserializeValue<bool>("PerformSelfTestEachIteration", false);
            StartMeasurementAtLastSuccessfulLocation = context.XmlDeserializeValue<bool>("StartMeasurementAtLastSuccessfulLocation", true);
            ContinueOnFailedMeasurement = context.XmlDeserializeValue<bool>("ContinueOnFailedMeasurement", true);
            EnvironmentRetrievalFrequency = context.XmlDeserializeValue<TimeSpan>( "EnvironmentRetrievalFrequency", TimeSpan.FromMinutes( 1 ) );
            FrameGrabPauseTime = context.XmlDeserializeValue<TimeSpan>( "FrameGrabPauseTime", TimeSpan.FromMilliseconds( 250 ));
            PauseEachIteration = context.XmlDeserializeValue<bool>( "PauseEachIteration", false );
            PauseEachIterationTime = context.XmlDeserializeValue<TimeSpan>( "PauseEachIterationTime", TimeSpan.Zero );
            SelfTestTime = context.XmlDeserializeValue<TimeSpan>("SelfTestTime", TimeSpan.Zero);
            context.XmlDeserializeConclusion();
        }

        #endregion

        #region IXmlReportSerializable Members

        /// <summary>
        /// Writes a human-readable summary. The first Setting element describes the stopping rule,
        /// chosen by StoppingCondition, and fixed entries follow for repeats, self tests,
        /// linearization, start location, failure handling and environment retrieval.
        /// </summary>
        public void XmlSerializeReport(ReportSerializationContext context)
        {
            context.XmlReportSerializePreamble(this);
            System.Xml.XmlWriter w = context.Writer;
            // A StoppingCondition outside these three cases writes no stopping entry at all.
            switch (StoppingCondition)
            {
                case StoppingCondition.ElapsedTime:
                    // TimeSpan formats with its default pattern, so one hour reads as Stop after
                    // 01:00:00.
                    WriteSetting(w, "Stopping Condition", String.Format("Stop after {0}", RunDuration));
                break;
                case StoppingCondition.TotalIterations:
                    WriteSetting(w, "Stopping Condition", String.Format("Stop after {0} iteration(s)", RunIterations));
                break;
                case StoppingCondition.UserHalt:
                    WriteSetting(w, "Stopping Condition", "Stop on user halt");
                break;
            }
            // Pluralizes by count: 1 gives 1 time, and 4 gives 4 times.
            WriteSetting(w, "Repeat each target:", String.Format("{0} time{1}", TargetRepeats, TargetRepeats == 1 ? "" : "s"));
            WriteSetting(w, "Perform self test at start:", PerformSelfTestAtStart.ToString());
            WriteSetting(w, "Perform self test on each iteration:", PerformSelfTestEachIteration.ToString());
            WriteSetting(w, "Perform linearization at start:", PerformLinearizationAtStart.ToString());

            // The flags above print as True or False; these two are mapped to words instead.
            WriteSetting(w, "Start Measurements At:", StartMeasurementAtLastSuccessfulLocation ? "Last Successful Location" : "Nominal");
            WriteSetting(w, "If a measurement fails:", ContinueOnFailedMeasurement ? "Continue" : "Stop");
            WriteSetting(w, "Retrieve environment:", EnvironmentRetrievalFrequency.ToString());

            context.XmlReportSerializeConclusion();
        }

        /// <summary>
        /// Writes one Setting element whose Name attribute holds the label and whose text holds the
        /// value.
        /// </summary>
        private void WriteSetting( System.Xml.XmlWriter xw, string name, string value )
        {
            xw.WriteStartElement( "Setting" );
            xw.WriteAttributeString( "Name", name );
            xw.WriteValue( value );
            xw.WriteEndElement();
        }

        #endregion

    }
}
