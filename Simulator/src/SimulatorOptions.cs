/*
 * Holds the simulator's adjustable behaviour: how tooling-ball checks fail and with which code,
 * the linearization value and deviation limit with a switch to force failure, the update rate, a
 * no-delay flag, identity data and OS properties. Setters for the numeric values reject
 * out-of-range input and keep the prior value. The copy constructor copies every field of another
 * instance, and OSPropertiesXML renders the property list each time it is read.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;

namespace Simulator
{
    internal class SimulatorOptions
    {
        public enum ToolingBallFailureRate
        {
            Never,
            Alternate,
            Always
        }

        public enum UpdateRate
        {
            /// <summary>
            /// The DefaultValue on each member is its period in milliseconds, with -1 meaning no
            /// updates.
            /// </summary>
            [DefaultValue(-1)]
            Off,

            /// <summary>
            /// Description holds the display text for each rate; Off has none.
            /// </summary>
            [Description("1 Second")]
            [DefaultValue(1000)]
            Second1,

            [Description("5 Second")]
            [DefaultValue(5000)]
            Second5,

            [Description("30 Second")]
            [DefaultValue(30000)]
            Second30, //Default
        }

        private ToolingBallFailureRate _toolingBallFailRate;
        public ToolingBallFailureRate ToolingBallFailRate
        {
            get { return _toolingBallFailRate; }
            set { _toolingBallFailRate = value; }
        }

        /// <summary>
        /// Starts at 14, inside the accepted 1..49 range, so the setter's guard holds from
        /// construction on.
        /// </summary>
        private int _toolingBallFailCode = 14;
        public int ToolingBallFailCode
        {
            get { return _toolingBallFailCode; }
            set
            {
                // Values outside 1..49 are ignored and the previous code is kept.
                if (value > 0 && value < 50) _toolingBallFailCode = value; 
            }
        }

        private bool _forceLinearizationValue;
        public bool ForceLinearizationValue
        {
            get { return _forceLinearizationValue; }
            set { _forceLinearizationValue = value; }
        }

        /// <summary>
        /// 0.002 is the starting value; it stays positive because the setter refuses zero and
        /// negatives.
        /// </summary>
        private double _linearizationValue = 0.002;
        public double LinearizationValue
        {
            get { return _linearizationValue; }
            set
            {
                // Non-positive values are silently ignored.
                if (value > 0) _linearizationValue = value; 
            }
        }

        private double _maxDeviation = 0.02;
        public double MaxLinDeviation
        {
            get { return _maxDeviation; }
            // As with LinearizationValue, zero or negative input leaves the current limit
            // unchanged, e.g. setting -0.5 keeps 0.02.
            set
            {
                if (value > 0) _maxDeviation = value;
            }
        }

        private bool _forceLinearizationRoutineToFail;
        public bool ForceLinearizationRoutineToFail
        {
            get { return _forceLinearizationRoutineToFail; }
            set { _forceLinearizationRoutineToFail = value; }
        }

        /// <summary>
        /// A new instance starts at Second30, whose DefaultValue attribute is 30000 ms.
        /// </summary>
        private UpdateRate _updateRateMSEC = UpdateRate.Second30;
        public UpdateRate UpdateRateMSEC
        {
            get { return _updateRateMSEC; }
            set { _updateRateMSEC = value; }
        }

        private bool _nodelay;
        public bool NoDelay
        {
            get { return _nodelay; }
            set { _nodelay = value; }
        }
        /// <summary>
        /// Get-only, but the list itself can still be edited; OSPropertiesXML reflects any changes.
        /// </summary>
        public List<Tuple<string, string>> OSProperties { get; } = new List<Tuple<string, string>>()
        {
            new Tuple<string, string>("SystemName","HostSim"),
            new Tuple<string, string>("Release","1.0.0.0"),
            new Tuple<string, string>("Version", "2017/10/26-12:00:00EST"),
            new Tuple<string, string>("Machine","PC")
        };

        /// <summary>
        /// The getter hands out this array itself, so changing its bytes through the property
        /// changes the stored ID.
        /// </summary>
        private byte[] _scannerUniqueId = new byte[] { 1, 2, 3, 4, 5, 6 };
        public byte[] LRUniqueID
        {
            get { return _scannerUniqueId; }
            set { _scannerUniqueId = value; }
        }

        private DateTime _firmwareBuildDate;
        public DateTime FirmwareBuildDate
        {
            get { return _firmwareBuildDate; }
            set { _firmwareBuildDate = value; }
        }

        /// <summary>
        /// Built fresh on each read from OSProperties; with the default list the result is an OS
        /// element wrapping four child elements, each on its own line.
        /// </summary>
        public string OSPropertiesXML
        {
            get 
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("<OS>\n");

                foreach (var prop in OSProperties)
                {
                    // Names and values are written as they are, with no XML escaping.
                    sb.Append("<" + prop.Item1 + ">" + prop.Item2 + "</" + prop.Item1 + ">\n");
                } 
                sb.Append("</OS>\n");
                return sb.ToString(); 
            }
        }

        public SimulatorOptions()
        {

        }

        /// <summary>
        /// Copy constructor
        /// </summary>        
        public SimulatorOptions(SimulatorOptions options)
        {
            _toolingBallFailRate = options.ToolingBallFailRate;
            _toolingBallFailCode = options.ToolingBallFailCode;
            _forceLinearizationValue = options.ForceLinearizationValue;
            _linearizationValue = options.LinearizationValue;
            _maxDeviation = options.MaxLinDeviation;
            _forceLinearizationRoutineToFail = options.ForceLinearizationRoutineToFail;
            _updateRateMSEC = options.UpdateRateMSEC;
            _nodelay = options.NoDelay;
            // The new list is emptied of its four defaults before the source entries are added, so
            // it ends up with exactly the source's entries in the same order; the Tuple objects
            // are shared, and Tuple values cannot be changed.
            OSProperties.Clear();
            OSProperties.AddRange(options.OSProperties);
            // The ID array is assigned, not cloned, so both instances point to one array and byte
            // edits in either show in the other.
            _scannerUniqueId = options.LRUniqueID;
            _firmwareBuildDate = options.FirmwareBuildDate;
        }
    }
}
