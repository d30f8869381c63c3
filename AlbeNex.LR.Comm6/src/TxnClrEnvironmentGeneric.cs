using System;
using System.Collections.Generic;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;



#if COMM5
namespace AlbeNex.LR.Comm5
#else
namespace AlbeNex.LR.Comm6
#endif
{
    /// <summary>
    /// Sparse set of environment readings keyed by sensor; a missing key means no reading, and NaN
    /// is never stored.
    /// </summary>
    internal class TxnClrEnvironmentGeneric : Txn, ITxnClrEnvironmentGeneric, ITxnClrEnvironmentMV300, ITxnClrExtProbes
    {
        #region Constructor

        public TxnClrEnvironmentGeneric()
        {
        }

        /// <summary>
        /// Array index is taken as the sensor enum value, so NaN entries stay absent. A null
        /// hygroclipValid removes the flag, because storing NaN removes a key.
        /// </summary>
        public TxnClrEnvironmentGeneric(ITxnClrEnvironment from, ITxnClrExtProbes fromProbes, bool? hygroclipValid)
        {
            double[] fromArr = from.GetEnvironmentDataArray();
            for (int pos = 0; pos < fromArr.Length; pos++)
            {
                SetEnvironmentValue((ClrEnvironment)pos, fromArr[pos]);
            }
            CopyExtProbesFrom(fromProbes);
            if (hygroclipValid == true)
            {
                SetEnvironmentValue(ClrEnvironment.ENV_HYGROCLIP_VALID, 1);
            }
            else if (hygroclipValid == false)
            {
                SetEnvironmentValue(ClrEnvironment.ENV_HYGROCLIP_VALID, 0);
            }
            else
            {
                SetEnvironmentValue(ClrEnvironment.ENV_HYGROCLIP_VALID, double.NaN);
            }
        }

        public TxnClrEnvironmentGeneric(ITxnClrEnvironmentGeneric from)
        {
            foreach (ClrEnvironment envType in from.Sensors)
            {
                SetEnvironmentValue(envType, from.GetEnvironmentValue(envType));
            }
        }
        #endregion

        #region ITxnClrEnvironmentMV300 Members

        /// <summary>
        /// Any non-zero stored value reads as true.
        /// </summary>
        public bool? HygroClipValid
        {
            get
            {
                if (_vals.ContainsKey(ClrEnvironment.ENV_HYGROCLIP_VALID))
                {
                    return (_vals[ClrEnvironment.ENV_HYGROCLIP_VALID] != 0);
                }
                return null;
            }
            set
            {
                if (value == null)
                {
                    _vals.Remove(ClrEnvironment.ENV_HYGROCLIP_VALID);
                }
                else
                {
                    if (value == true)
                    {
                        _vals[ClrEnvironment.ENV_HYGROCLIP_VALID] = 1;
                    }
                    else
                    {
                        _vals[ClrEnvironment.ENV_HYGROCLIP_VALID] = 0;
                    }
                }
            }
        }
        public double AirPressure
        {
            get
            {
                return GetEnvironmentValue(ClrEnvironment.ENV_BAROMETRIC_PRESSURE);
            }
            set
            {
                // These setters bypass SetEnvironmentValue, so assigning NaN stores it instead of
                // removing the key.
                _vals[ClrEnvironment.ENV_BAROMETRIC_PRESSURE] = value;
            }
        }
        public double TemperatureAir
        {
            get
            {
                return GetEnvironmentValue(ClrEnvironment.ENV_TEMPERATURE_AIR);
            }
            set
            {
                _vals[ClrEnvironment.ENV_TEMPERATURE_AIR] = value;
            }
        }
        public double TemperatureHead
        {
            get
            {
                return GetEnvironmentValue((ClrEnvironment.ENV_TEMPERATURE_HEAD));
            }
            set
            {
                _vals[ClrEnvironment.ENV_TEMPERATURE_HEAD] = value;
            }
        }
        public double TemperatureLOOven
        {
            get
            {
                return GetEnvironmentValue(ClrEnvironment.ENV_TEMPERATURE_DISPLACEMENT_MOD);
            }
            set
            {
                _vals[ClrEnvironment.ENV_TEMPERATURE_DISPLACEMENT_MOD] = value;
            }
        }
        public double Humidity
        {
            get
            {
                return GetEnvironmentValue(ClrEnvironment.ENV_HUM_SENSOR);
            }
            set
            {
                _vals[ClrEnvironment.ENV_HUM_SENSOR] = value;
            }
        }
        public double InclinationPitch
        {
            get
            {
                return GetEnvironmentValue(ClrEnvironment.ENV_INCLINATION_PITCH);
            }
            set
            {
                _vals[ClrEnvironment.ENV_INCLINATION_PITCH] = value;
            }
        }
        public double InclinationRoll
        {
            get
            {
                return GetEnvironmentValue(ClrEnvironment.ENV_INCLINATION_ROLL);
            }
            set
            {
                _vals[ClrEnvironment.ENV_INCLINATION_ROLL] = value;
            }
        }
        public double TemperatureOuterOven
        {
            get
            {
                return GetEnvironmentValue(ClrEnvironment.ENV_TEMPERATURE_SERVO);
            }
            set
            {
                _vals[ClrEnvironment.ENV_TEMPERATURE_SERVO] = value;
            }
        }
        public double IRLaserPD
        {
            get
            {
                return GetEnvironmentValue(ClrEnvironment.ENV_IR_PD);
            }
            set
            {
                _vals[ClrEnvironment.ENV_IR_PD] = value;
            }
        }
        public double FiberLaserCurrent
        {
            get
            {
                return GetEnvironmentValue(ClrEnvironment.ENV_FIBER_CURRENT);
            }
            set
            {
                _vals[ClrEnvironment.ENV_FIBER_CURRENT] = value;
            }
        }
        public double IRLaserCurrent
        {
            get
            {
                return GetEnvironmentValue(ClrEnvironment.ENV_IR_CURRENT);
            }
            set
            {
                _vals[ClrEnvironment.ENV_IR_CURRENT] = value;
            }
        }
        public double IRLaserTEC
        {
            get
            {
                return GetEnvironmentValue(ClrEnvironment.ENV_IR_TEMPERATURE);
            }
            set
            {
                _vals[ClrEnvironment.ENV_IR_TEMPERATURE] = value;
            }
        }
        public double InnerOvenTEC
        {
            get
            {
                return GetEnvironmentValue(ClrEnvironment.ENV_OVEN_TEMPERATURE);
            }
            set
            {
                _vals[ClrEnvironment.ENV_OVEN_TEMPERATURE] = value;
            }
        }
        public double OuterOvenTEC
        {
            get
            {
                return GetEnvironmentValue(ClrEnvironment.ENV_OVEN_OUTER_TEMPERATURE);
            }
            set
            {
                _vals[ClrEnvironment.ENV_OVEN_OUTER_TEMPERATURE] = value;
            }
        }
        public double FiberLaserPD
        {
            get
            {
                return GetEnvironmentValue(ClrEnvironment.ENV_FIBER_PD);
            }
            set
            {
                _vals[ClrEnvironment.ENV_FIBER_PD] = value;
            }
        }
        #endregion

        #region ITxnClrEnvironmentGeneric Members

        /// <summary>
        /// Fixed layout covering enum values 0 to 14; sensors outside that range are not included,
        /// and absent sensors become NaN.
        /// </summary>
        public double[] GetEnvironmentDataArray()
        {
            double[] envs = new double[15];
            for (int i = 0; i < 15; i++)
            {
                if (_vals.ContainsKey((ClrEnvironment)i))
                {
                    envs[i] = _vals[(ClrEnvironment)i];
                }
                else
                {
                    envs[i] = double.NaN;
                }
            }
            return envs;
        }

        public double GetEnvironmentValue(ClrEnvironment sensor)
        {
            if (_vals.ContainsKey(sensor))
            {
                return _vals[sensor];
            }
            return double.NaN;
        }

        public DateTime GetEnvironmentTimeValue(ClrEnvironment sensor)
        {
            // Only sensors whose unit is DATE are converted; any other sensor, or a missing value,
            // gives DateTime.MinValue.
            if (EnvironmentEnumHelper.GetUnits(sensor) != ClrEnvironmentUnit.DATE)
            {
                return DateTime.MinValue;
            }
            if (_vals.ContainsKey(sensor))
            {
                return EnvironmentEnumHelper.DoubleToDateTime(_vals[sensor]);
            }
            return DateTime.MinValue;
        }

        public void SetEnvironmentValue(ClrEnvironment sensor, double value)
        {
            // NaN is how callers clear a reading.
            if (double.IsNaN(value))
            {
                _vals.Remove(sensor);
            }
            else
            {
                _vals[sensor] = value;
            }
        }

        public void SetEnvironmentValue(ClrEnvironment sensor, DateTime dt)
        {
            // Non-date sensors are silently ignored.
            if (EnvironmentEnumHelper.GetUnits(sensor) != ClrEnvironmentUnit.DATE)
            {
                return;
            }
            _vals[sensor] = EnvironmentEnumHelper.DateTimeToDouble(dt);
        }

        public Dictionary<ClrEnvironment, double> GetEnvironmentDict()
        {
            return new Dictionary<ClrEnvironment, double>(_vals);
        }

        public void Clear()
        {
            _vals.Clear();
        }

        public ClrEnvironment[] Sensors
        {
            get 
            {
                ClrEnvironment[] sensors = new ClrEnvironment[_vals.Count];
                _vals.Keys.CopyTo(sensors, 0);
                return sensors;
            }
        }
        #endregion

        #region ITxnClrExtProbes members

        public double ExtProbeValue(int nWhich)
        {
            // Only probes 0 to 7 exist, mapped onto consecutive enum values from
            // ENV_EXTPROBE_RANGE_MIN.
            if (nWhich < 0 || nWhich > 7)
                return double.NaN;
            return GetEnvironmentValue(ClrEnvironment.ENV_EXTPROBE_RANGE_MIN + nWhich);
        }
        #endregion

        #region Constants

        private const int c_nBinarySize = 4;

        #endregion

        #region Member Variables

        private Dictionary<ClrEnvironment, double> _vals = new Dictionary<ClrEnvironment, double>();

        #endregion

        #region Txn Overrides
        /// <summary>
        /// All readings travel in the auxiliary block, so the main data is empty.
        /// </summary>
        internal override void PackMainData(IBytePacker bp)
        {
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
        }

        internal override int AuxDataSize
        {
            // Each reading takes a 4-byte enum plus an 8-byte double, so 3 readings need 36 bytes.
            get { return _vals.Count * (sizeof(double) + sizeof(int)); }
        }

        internal override void PackAuxData(IBytePacker bp)
        {
            base.PackAuxData(bp);

            foreach (KeyValuePair<ClrEnvironment, double> kvp in _vals)
            {
                bp.PackEnum((int)(kvp.Key));
                bp.PackDouble(kvp.Value);
            }
        }

        internal override void UnpackAuxData(IByteUnpacker bu, int nAuxSize)
        {
            Clear();
            // A trailing partial record is dropped by the integer division, for example 40 bytes
            // gives 3 records. Received NaN values are not stored.
            int nCount = nAuxSize / (sizeof(int) + sizeof(double));
            for (int i = 0; i < nCount; i++)
            {
                ClrEnvironment sensor = (ClrEnvironment)(bu.UnpackEnum());
                double value = bu.UnpackDouble();
                SetEnvironmentValue(sensor, value);
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Copies data corresponding to ExtProbe0 - ExtProbe7 from fromProbes into this.
        /// Does not copy the remainder of this class (in TxnClrEnvironmentGeneric) based on fromProbes.
        /// </summary>
        /// <param name="fromProbes">Probe subclass to copy from</param>
        internal void CopyExtProbesFrom(ITxnClrEnvironmentGeneric fromProbes)
        {
            if (fromProbes != null)
            {
                // The cast selects the ITxnClrExtProbes overload, avoiding recursion into this
                // method.
                CopyExtProbesFrom((ITxnClrExtProbes)fromProbes);

                SetEnvironmentValue(ClrEnvironment.ENV_EXTPROBETYPE, fromProbes.GetEnvironmentValue(ClrEnvironment.ENV_EXTPROBETYPE));
            }
        }

        /// <summary>
        /// Copies data corresponding to ExtProbe0 - ExtProbe7 from fromProbes into this.
        /// </summary>
        internal void CopyExtProbesFrom(ITxnClrExtProbes fromProbes)
        {
            if (fromProbes != null)
            {
                for (ClrEnvironment envMetric = ClrEnvironment.ENV_EXTPROBE_RANGE_MIN; envMetric <= ClrEnvironment.ENV_EXTPROBE_RANGE_MAX; envMetric++)
                {
                    // Absent probes on the source come back as NaN and therefore clear the value
                    // here.
                    SetEnvironmentValue(envMetric, fromProbes.ExtProbeValue(envMetric - ClrEnvironment.ENV_EXTPROBE_RANGE_MIN));
                }
            }
        }

        /// <summary>
        /// Copies data corresponding to PreviousLinearityTime, PreviousLinearityTimeError, and PlaneCorrectionInclination
        /// from fromEnv into this.
        /// </summary>
        /// <param name="fromEnv">Env (super) class to copy from (NOT probe subclass)</param>
        internal void CopyLinearityFrom(ITxnClrEnvironmentGeneric fromEnv)
        {
            if (fromEnv != null)
            {
                // Absent source values clear the matching values here rather than keeping the old
                // ones.
                SetEnvironmentValue(ClrEnvironment.ENV_PLANE_CORR_INCL, fromEnv.GetEnvironmentValue(ClrEnvironment.ENV_PLANE_CORR_INCL));
                SetEnvironmentValue(ClrEnvironment.ENV_PREV_LIN_TIME, fromEnv.GetEnvironmentValue(ClrEnvironment.ENV_PREV_LIN_TIME));
                SetEnvironmentValue(ClrEnvironment.ENV_PREV_LIN_TIME_ERR, fromEnv.GetEnvironmentValue(ClrEnvironment.ENV_PREV_LIN_TIME_ERR));
            }
        }
        #endregion
    }
}
