using System;
using System.Collections.Generic;
using System.Linq;

using AlbeNex.LR;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Comm;

namespace AlbeNex.LR.Controller
{
    /// <summary>
    /// All triage checks will throw anything they encounter into the aggregate message and return whether they mark the current lot "Good" or "Bad"
    /// The end product of utilizing this is IsGood, which tells you if all of the checks you fed to this particular performed correctly
    /// </summary>
    internal class TriageParameters
    {
        private static readonly ILog _log = LogManager.GetLogger();

        private bool _registryOverride = false;    //regusedok added registryoverride to bring back the behavior of the existing triage parameter

        /// <summary>
        /// Connectivity, Temperature, Elevation, MinimumRange, MaximumRange, Linearization are designed to pick up all of our data conditions
        /// </summary>
        public static TriageCheckType CheckAll
        {
            get
            {
                // Each flag here has an action in InitializeTests, which PerformChecks requires
                // for every set flag.
                return TriageCheckType.Hygroclip | TriageCheckType.Temperature | TriageCheckType.Elevation | TriageCheckType.MinimumRange | TriageCheckType.MaximumRange | TriageCheckType.Linearization | TriageCheckType.FilterStatus;
            }
        }

        private Dictionary<TriageCheckType, Action> _triageActionMap = new Dictionary<TriageCheckType, Action>();
        private Queue<string> _aggregateMsg = new Queue<string>();   //has to be a queue because the function that checks with the user runs off the top msg
        /// <summary>
        /// Public constructor
        /// </summary>
        /// <param name="controller">CLR instance</param>
        /// <param name="checks">The checks you are performing on the CLR</param>
        /// <param name="tgtPos">Target positions. If positions are being ordered up and it is necessary to do a triage parameter check _before_ program parameters are fed down, parameters should be fed here. Null if you want the first Position in the program to be checked.</param>
        /// <param name="tgtType">Specific target being measured. |By default, elevation is checked, but when using a box target, additional checking is performed which checks the full construct of the target?</param>
        public TriageParameters(IClrController controller, TargetType tgtType, TriageCheckType checks, List<AzElRange> tgtPos, object extra_parameter=null)
        {
            IsGood = true; //By default, we are returned "Good". If any check fails, it returns "Bad", and we will generate a dialog

            //CHECK CONNECTIVITY
            this.Controller = controller;
            // A disconnected controller leaves IsGood true. No checks, no messages and no prompt
            // follow.
            if (!this.Controller.Session.Connection.Connected)
            {
                _log.InfoFormat("The controller is not connected. Measurement checks skipped.");
                return; //no checks to perform
            }
            // The registry override is read only after the connection test, so it stays false on
            // the disconnected path.
            _registryOverride = IsAPDIS ? LRRegistry.GetRegValueBool("TriageParamsOverrideV2", false) //regusedok
                                        : LRRegistry.GetRegValueBool("TriageParamsOverride", true);     //regusedok

            TheTargetType = tgtType;
            Checks = checks;
            // The direct cast throws InvalidCastException if the session is not an ISessionMV300.
            // A null MostRecentPosition is caught by the null test below.
            TargetPositions = tgtPos ?? new List<AzElRange>() { ((ISessionMV300)Controller.Session).MostRecentPosition };  //if not given anything else to work with, just check the current position
            // Null entries skip every check and leave IsGood true. An empty list still runs the
            // checks, and the position-based ones then pass because there is nothing to test.
            if( TargetPositions.Any(item => item == null) )
            {
                _log.InfoFormat("The target position collection has at least one invalid entry. Measurement checks skipped.");
                return; //no valid positions
            }

            InitializeThresholds(extra_parameter);
            InitializeTests();

            PerformChecks();
        }

        private void PerformChecks()
        {
            _aggregateMsg.Clear();
            foreach (TriageCheckType t in Enum.GetValues(typeof(TriageCheckType)))
            {
                if (t != TriageCheckType.None && Checks.HasFlag(t))
                {
                    // Every flag set in Checks other than None needs an entry in _triageActionMap,
                    // or the indexer throws KeyNotFoundException. Checks run in ascending enum
                    // value order, not in map insertion order, and the message queue follows that
                    // order.
                    _triageActionMap[t]?.Invoke();
                }
            }

            //if we are NOT checking the measurement parameters or we are suppressing the triage dialog, the conditions are all "Good" (set to true)
            if (_registryOverride || !MeasurementCheckON || Session.SuppressCheckerDialog)
            {
                IsGood = true;
            }

            // In Automation mode no prompt is shown and a failure stays Bad.
            if (UserInteractionMode == UserInteractionMode.Automation ||
                IsGood)
            {
                return;
            }

            // A session without the internal interface gets no dialog, so a failure stays Bad.
            ISessionMV300Internal ses = Session as ISessionMV300Internal;
            if (ses == null)
            {
                return;
            }

            // The user's answer in the dialog becomes the result, so a user can accept a failed
            // triage and go on.
            IsGood = ses.FireTriageParameterErrorForm(new TriageParameterErrorEventArgs(_aggregateMsg, UserLevel));
        }

        public bool IsGood { get; private set; }

        #region CHECKS
        //
        //CHECK: Hygroclip is plugged in and connected
        //
        private void CHECK_Hygroclip()
        {
            if (!Session.IsHygroClipConnected)
            {
                IsGood = false;
                _aggregateMsg.Enqueue(GetandLogError(TriageCheckType.Hygroclip, Session.IsHygroClipConnected));
            }
        }
        
        //
        //CHECK: Temperature is between range determined by specifications (5-40C)
        //
        private void CHECK_Temperature()
        {
            if (AirTemperature < CLR_MIN_TEMP || AirTemperature > CLR_MAX_TEMP)
            {
                IsGood = false;
                _aggregateMsg.Enqueue(GetandLogError(TriageCheckType.Temperature, AirTemperature));
            }
        }

        //
        //CHECK: CLR is totally linearized
        //
        private void CHECK_Linearity()
        {
            if (Controller.Session.LinearityInThreshold == false)
            {
                IsGood = false;
                _aggregateMsg.Enqueue(GetandLogError(TriageCheckType.Linearization, Controller.Session.LinearityInThreshold));
            }
        }

        //CHECK: the path that the CLR will trace to measure K does not encroach upon the elevation limit of +/-45 above the horizon ("no-man's land")
        // Should be called before orienting doesn't do anything to user
        // Examines any elevation past 45 or less than 45 degrees (with respect to the horizon) 
        // (can't1 use 0) to see if it encroaches upon no-man's land
        private void CHECK_Elevation()
        {
            foreach (AzElRange pos in TargetPositions)          
            {
                if (SUBCHECK_ElNominal(pos.El) == false) //First just the nominal
                {
                    return;
                }
                if (SUBCHECK_ElBox(pos) == false)       //if it passes nominal, check the whole box
                {
                    return;
                }
            }
        }

        private bool SUBCHECK_ElNominal(double ElToCheck)
        {
            // Only the nominal elevation is folded this way. Box extents in SUBCHECK_ElBox are
            // compared as raw El.
            double degreeElevation = GetBaseAngle(ElToCheck);

            if (Math.Abs(degreeElevation) > CLR_ELEVATION_LIMIT)
            {
                IsGood = false;
                _aggregateMsg.Enqueue(GetandLogError(TriageCheckType.Elevation, degreeElevation));
            }

            // A false result makes CHECK_Elevation stop at this position without testing the rest.
            return Math.Abs(degreeElevation) <= CLR_ELEVATION_LIMIT; //none of the supported targets can fail a subchecK without also throwing for the overall Elevation check. Return value to early-out if Elevation is bad
        }

        private bool SUBCHECK_ElBox(AzElRange pos)
        {
            if( TheTargetType == TargetType.BOXES_TARGET    ||
                TheTargetType == TargetType.CHECK_BAR       ||
                TheTargetType == TargetType.CAL_BAR)
            {
                // Zero is treated the same as a missing dimension.
                if( BoxDimension == null || BoxDimension == 0 )
                {
                    // Returning false here stops CHECK_Elevation for the remaining positions, but
                    // IsGood is not touched and no message is added.
                    return false; //if we aren't given the Box Dimensions, that means we are managed
                }
                List<AzElRange> Extents = ComputeBoxExtents(pos, (Double)BoxDimension, TriageCheckType.Elevation);
                if( Extents == null )
                {
                    return false;
                }

                foreach ( AzElRange extent in Extents )
                {
                    if (Math.Abs(extent.El) > CLR_ELEVATION_LIMIT)
                    {
                        IsGood = false;
                        string custom_msg = string.Format("- Scan area exceeds elevation limit ({0:0.0}{1})", DisplayFormat.FormatAngleToString(DisplayFormat.AngularUnitsToUserUnits(extent.El)), DisplayFormat.AngularUnitsSuffix);
                        _aggregateMsg.Enqueue(GetandLogError(TriageCheckType.Custom, extent.El, custom_msg));
                        // Only the first extent past the limit is reported.
                        break;
                    }
                }

                if (Extents.Any(extent => Math.Abs(extent.El) > CLR_ELEVATION_LIMIT))
                {
                    return false;
                }
            }
            return true;
        }


        //CHECK: The range that the CLR is at is greater than or equal to the ScannerBasedMinRange
        private void CHECK_MinRange()
        {
            foreach( AzElRange pos in TargetPositions)
            {
                if ( pos.Range < CLR_MIN_RANGE )
                {
                    IsGood = false;

                    _aggregateMsg.Enqueue(GetandLogError(TriageCheckType.MinimumRange, pos.Range));
                    break;
                }
            }
        }

        //CHECK: The range that the CLR is at is less than or equal to the maximum range
        private void CHECK_MaxRange()
        {
            foreach (AzElRange pos in TargetPositions)
            {
                if (pos.Range > CLR_MAX_RANGE)
                {
                    IsGood = false;

                    _aggregateMsg.Enqueue(GetandLogError(TriageCheckType.MaximumRange, pos.Range)); 
                }
            }
        }
        private void CHECK_FilterStatus() //Note: Queries the scanner firmware for error state
        {
            string fwMessage = string.Empty;
            // Sessions without the internal interface yield Unknown, which passes. Only Disconnect
            // fails, and only while FilterStatusDisconnectOverride is absent or false.
            AdviseStatusState status = (Session as ISessionMV300Internal)?.GetFilterStatus(out fwMessage) ?? AdviseStatusState.Unknown;
            if (status == AdviseStatusState.Disconnect &&
                !LRRegistry.GetRegValueBool("FilterStatusDisconnectOverride", false))       //regusedok
            {
                IsGood = false;
                // The firmware message is the whole text. If it is empty, GetandLogError
                // substitutes its unknown-type text.
                _aggregateMsg.Enqueue(GetandLogError(TriageCheckType.FilterStatus, status, fwMessage));
            }
        }
        #endregion CHECKS

        #region AUXILIARY PRIVATE METHODS
        IClrController Controller { get; set; }
        ISession Session { get { return Controller.Session; } }
        bool IsAPDIS { get { return Session is ISession ? ScannerTypeHelper.IsG4Plus(Session.ScannerType) : false; } }
        DisplayFormat DisplayFormat { get { return Controller.Session.Prefs.DisplayFormat; } }


#pragma warning disable CA1822 // Mark members as static
        /// <summary>
        /// The minimum range is 0.5 for G4Plus scanners and 1 for all others.
        /// </summary>
        double ScannerBasedMinRange { get { return ScannerTypeHelper.IsG4Plus(Session.ScannerType) ? 0.5d : 1d; } }
#pragma warning restore CA1822 // Mark members as static

        UserInteractionMode UserInteractionMode { get { return ((ISessionMV300)this.Controller.Session).UserInteractionMode; } }

        List<AzElRange> TargetPositions { get; set; }
        double? ShinyTBDiameter { get; set; }
        double? BoxDimension { get; set; }

        TargetType TheTargetType { get; set; }

        /// <summary>
        /// With no environment reading the temperature is 0. That is below CLR_MIN_TEMP, so the
        /// Temperature check fails.
        /// </summary>
        double AirTemperature { get { return Session.MostRecentEnvironment != null ? Session.MostRecentEnvironment.TemperatureAir : 0; } }

        TriageCheckType Checks { get; set; }

        UserLevel UserLevel { get { return Session.CurrentUserLevel; } }

        bool MeasurementCheckON { get { return Session.Prefs.MeasurementParameterCheck; } }

        private double CLR_MAX_TEMP { get { return 40; } }
        private double CLR_MIN_TEMP { get { return 5; } }
        private double CLR_MAX_RANGE { get; set; }
        private double CLR_MIN_RANGE { get; set; }
        private double CLR_ELEVATION_LIMIT { get; set; }

        private void InitializeThresholds(object extra_parameter=null)
        {
            // 45.5° in radians, about 0.7941. Angles are compared as absolute values, so the band
            // is symmetric about the horizon.
            CLR_ELEVATION_LIMIT = MathExt.DEG_TO_RAD * 45.5; //Hard limit of 45.5deg
            CLR_MIN_RANGE = ScannerBasedMinRange;
            CLR_MAX_RANGE = 30d;
            // Unlisted scanner types keep the default maximum of 30 and are only logged.
            switch (Session.ScannerType)
            {
                case ScannerType.MMR_RANGER_R1:
                case ScannerType.MMR_MPR_II:
                case ScannerType.MX_G3_APDIS:
                    {
                        CLR_MAX_RANGE = 30d;
                        break;
                    }
                    
                case ScannerType.MMR_RANGER_R2:
                case ScannerType.MMP:
                case ScannerType.MX_G4_APDIS:
                    {
                        CLR_MAX_RANGE = 50d;
                        break;
                    }
                    
                default:
                    {
                        _log.InfoFormat("Unsupported scanner type {0} in Session.", Session.ScannerType.ToString());
                        break;
                    }
            }

            switch (TheTargetType)
            {
                case TargetType.SMALL_BALL:
                    {
                        // extra_parameter must be a boxed double. Unboxing any other type, even an
                        // int, throws InvalidCastException.
                        if (extra_parameter != null) { ShinyTBDiameter = (double)extra_parameter; }
                        // The minimum range grows with the ball diameter and is clamped between
                        // ScannerBasedMinRange and CLR_MAX_RANGE. For example, 0.0127 / 0.00635 =
                        // 2 gives a minimum of 2. A run of 40 is capped at the maximum range, and
                        // a missing diameter gives 0, so the scanner minimum applies.
                        double run = (ShinyTBDiameter ?? 0) / 0.00635;
                        if (run > CLR_MAX_RANGE) { run = CLR_MAX_RANGE; }
                        CLR_MIN_RANGE = run > ScannerBasedMinRange ? run : ScannerBasedMinRange;
                        break;
                    }
                case TargetType.CAL_BAR:
                case TargetType.BOXES_TARGET:
                case TargetType.CHECK_BAR:
                    {
                        if (extra_parameter != null) { BoxDimension = (double)extra_parameter; }
                        break;
                    }
            }
        }

        private void InitializeTests()
        {

            // Dictionary.Add throws on a duplicate key, so this must run only once per instance.
            // The constructor is the only caller.
            _triageActionMap.Add(TriageCheckType.Hygroclip, CHECK_Hygroclip);
            _triageActionMap.Add(TriageCheckType.Temperature, CHECK_Temperature);
            _triageActionMap.Add(TriageCheckType.Linearization, CHECK_Linearity);
            _triageActionMap.Add(TriageCheckType.Elevation, CHECK_Elevation);
            _triageActionMap.Add(TriageCheckType.MaximumRange, CHECK_MaxRange);
            _triageActionMap.Add(TriageCheckType.MinimumRange, CHECK_MinRange);
            _triageActionMap.Add(TriageCheckType.FilterStatus, CHECK_FilterStatus);
        }

        /// <summary>
        /// valueType must unbox to the type its case casts to: bool for Hygroclip and
        /// Linearization, double for the temperature, elevation and range cases.
        /// </summary>
        private string GetandLogError(TriageCheckType type, object valueType, string customMessage = null)
        {
            string messageLogged = string.Empty;
            string messageConcat = string.Empty;
            switch (type)
            {
                case TriageCheckType.Hygroclip:
                    {
                        messageLogged = "The hygroclip is not connected.";
                        messageConcat = String.Format("- Hygroclip ({0}Connected) ", (bool)valueType ? "" : "Not ");
                        break;
                    }
                case TriageCheckType.Temperature:
                    {
                        messageLogged = string.Format("The air temperature ({0:0.0}{1}) did not fall between the range defined by the specifications of {2:0.0}{3} through {4:0.0}{5}.", DisplayFormat.FormatTemperatureToString(DisplayFormat.TemperatureUnitsToUserUnits((double)valueType)), DisplayFormat.TemperatureUnitsSuffix, DisplayFormat.FormatTemperatureToString(DisplayFormat.TemperatureUnitsToUserUnits(CLR_MIN_TEMP)), DisplayFormat.TemperatureUnitsSuffix, DisplayFormat.FormatTemperatureToString(DisplayFormat.TemperatureUnitsToUserUnits(CLR_MAX_TEMP)), DisplayFormat.TemperatureUnitsSuffix);
                        messageConcat = string.Format("- Temperature ({0:0.0}{1})", DisplayFormat.FormatTemperatureToString(DisplayFormat.TemperatureUnitsToUserUnits((double)valueType)), DisplayFormat.TemperatureUnitsSuffix);
                        break;
                    }
                case TriageCheckType.Elevation:
                    {
                        messageLogged = string.Format("The current elevation ({0:0.0}{1}) did not fall between +/-{2:0.0}{3} with respect to the CLR position.", DisplayFormat.FormatAngleToString(DisplayFormat.AngularUnitsToUserUnits((double)valueType)), DisplayFormat.AngularUnitsSuffix, DisplayFormat.FormatAngleToString(DisplayFormat.AngularUnitsToUserUnits(MathExt.HalfPI / 2)), DisplayFormat.AngularUnitsSuffix);
                        messageConcat = string.Format("- Elevation ({0:0.0}{1})", DisplayFormat.FormatAngleToString(DisplayFormat.AngularUnitsToUserUnits((double)valueType)), DisplayFormat.AngularUnitsSuffix);
                        break;
                    }
                case TriageCheckType.MinimumRange:
                    {
                        messageLogged = string.Format("The current range ({0:0.0}{1}) is lower than the minimum range specifications of {2:0.0}{3}.", DisplayFormat.FormatLinearToString(DisplayFormat.LinearUnitsToUserUnits((double)valueType)), DisplayFormat.LinearUnitsSuffix, DisplayFormat.FormatLinearToString(DisplayFormat.LinearUnitsToUserUnits(CLR_MIN_RANGE)), DisplayFormat.LinearUnitsSuffix);
                        messageConcat = string.Format("- Range ({0:0.0}{1})", DisplayFormat.FormatLinearToString(DisplayFormat.LinearUnitsToUserUnits((double)valueType)), DisplayFormat.LinearUnitsSuffix);
                        break;
                    }
                case TriageCheckType.MaximumRange:
                    {
                        messageLogged = string.Format("The current range ({0:0.0}{1}) exceeded the maximum range specifications of {2:0.0}{3}.", DisplayFormat.FormatLinearToString(DisplayFormat.LinearUnitsToUserUnits((double)valueType)), DisplayFormat.LinearUnitsSuffix, DisplayFormat.FormatLinearToString(DisplayFormat.LinearUnitsToUserUnits(CLR_MAX_RANGE)), DisplayFormat.LinearUnitsSuffix);
                        messageConcat = string.Format("- Range ({0:0.0}{1})", DisplayFormat.FormatLinearToString(DisplayFormat.LinearUnitsToUserUnits((double)valueType)), DisplayFormat.LinearUnitsSuffix);
                        break;
                    }
                case TriageCheckType.Linearization:
                    {
                        messageLogged = "Linearization has not been performed.";
                        messageConcat = String.Format("- Linearization ({0}Done) ", (bool)valueType ? "" : "Not ");
                        break;
                    }
                case TriageCheckType.FilterStatus:
                    {
                        messageLogged = customMessage;
                        messageConcat = customMessage;
                        break;
                    }
                case TriageCheckType.Custom:
                    {
                        // This text is never empty, so a Custom call with a null customMessage
                        // logs it but returns an empty queue entry.
                        messageLogged = string.Format("Custom triage error:");
                        if (customMessage != null)
                        {
                            messageLogged += customMessage;
                            messageConcat = customMessage;
                        }
                        break;
                    }

            }

            // Reached for types with no case, and for FilterStatus when the firmware message is
            // empty.
            if(messageLogged.Length == 0)
            {
                // no valid text generated. Throw a default string to prevent a system crash
                messageLogged = "Unknown TriageCheckType entered: " + type.ToString();
                messageConcat = messageLogged;
            }

            _log.ErrorFormat(messageLogged);

            (Session as ISessionMV300Internal)?.FireOnAutomationError(new AutomationErrorEventArgs(AutomationErrorEventArgs.AutomationErrorSeverity.Highest, messageLogged));
            return messageConcat;
        }

       
        /// <summary>
        /// Computes the elevation limits in which the box will be measured   
        /// No-Mans Land Extremities are based off of the Center +/- half the given segment
        /// </summary>
        /// <param name="pos">Azimuth, Elevation, Range in Euclidean.</param>
        /// <param name="segmentLen">Segment Measurement Length</param>
        /// <param name="type">Required to figure out which items actually need to be looked at</param>
        /// <returns>Azimuth, Elevation, Range in Euclidean where El is the extent of the box.</returns>
        private List<AzElRange> ComputeBoxExtents(AzElRange pos, Double segmentLen, TriageCheckType type)
        {
            List<AzElRange> Extents = new List<AzElRange>();

            // Half the box seen from the range, e.g. a box of 1 at range 2 gives atan2(0.5, 2) ≈
            // 14.04°. A nominal El of 35° then gives extents of about 49.04° and 20.96°, and the
            // first is past 45.5°.
            Double Limit = Math.Atan2(segmentLen/2, pos.Range);

            if (Limit == Double.NaN)
            {
                return null;
            }

            if (type == TriageCheckType.Elevation)
            {
                Extents.Add(new AlbeNex.LR.MathLib.AzElRange(pos.Az, pos.El + Math.Abs(Limit), pos.Range));
                Extents.Add(new AlbeNex.LR.MathLib.AzElRange(pos.Az, pos.El - Math.Abs(Limit), pos.Range));
            }
            return Extents;
        }

        private double GetBaseAngle(double angle)
        {
        
            // Wraps into (-π, π], then folds anything past ±90° to its mirror about the vertical.
            // For example, 370° becomes 10°, 135° becomes 45° and -170° becomes -10°. Exactly 180°
            // wraps back to 180° and then folds to 0.
            while(angle >= MathExt.PI)
            {
                angle -= MathExt.TWO_PI;
            }
            while(angle <= -MathExt.PI)
            {
                angle += MathExt.TWO_PI;
            }

            double test = Math.Abs(angle);
            if ( test > MathExt.HalfPI)
            {
                angle = Math.Sign(angle) * (MathExt.PI - test);
            }

            return angle;
        }

#endregion
    }
}
