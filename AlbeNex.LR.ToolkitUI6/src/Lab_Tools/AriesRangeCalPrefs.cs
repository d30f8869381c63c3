/*
 * Holds the tuning settings for an automated range calibration run and keeps them in the current
 * user's registry key. The constructor fixes an AutoMeasureMode, and only Engineering mode reads
 * stored values, through the typed GetRegValue helpers. Each helper falls back to a default and
 * writes that default back when the entry is absent or of an unexpected type. In Calibration and
 * Verification modes, three getters return fixed values instead of the stored fields. SaveToReg
 * writes the fields back in a format that LoadFromReg can parse again.
 */
using System;
using System.Globalization;

using Microsoft.Win32;

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    class AriesRangeCalPrefs
    {
        bool _focusAll = false;
        bool _motorOff = false;
        bool _linearize = false;

        /// <summary>
        /// Picks whether HomeOffset, MacroStep and MaxIterations report their fields or fixed
        /// per-mode values; it is set once in the constructor and never changed afterwards.
        /// </summary>
        AutoMeasureMode _mode = AutoMeasureMode.Engineering;

        #region Fields
        /// <summary>
        /// Read when the object is built. In Engineering mode this value becomes the fallback
        /// passed to GetRegValueStr, so it is what gets written when the registry entry is missing
        /// or empty.
        /// </summary>
        string _ariesIPAddr = System.Configuration.ConfigurationManager.AppSettings["AriesIPAddress"] ?? "192.168.0.1";
        double _errorThreshold = 5.0;
        double _rangeStdThreshold = 0.0001;


        double _maxDistance = 4.0;
        double _homeOffset = 0.04;
        double _macroStep = 0.5;
        double _microStep = 100.0;
        int _microCount = 10;
        int _dwellMacro = 2;
        int _dwellMicro = 1;
        int _measurementCount = 10;
        int _maxIterations = 1000;
        double _deadPath = 1024.0;
        int _stopWait = 10000;

        bool _resetRailOnStop = true;
        #endregion
        #region Con
        /// <summary>
        /// Only Engineering mode loads from the registry, so Calibration and Verification instances
        /// run on the field initializers plus the fixed getter overrides.
        /// </summary>
        public AriesRangeCalPrefs(AutoMeasureMode mode)
        {
            _mode = mode;
            if (mode == AutoMeasureMode.Engineering)
                LoadFromReg();
        }
        #endregion
        #region Public Properties

        #region Range Cal Properties

        public string AriesIPAddress
        {
            get { return _ariesIPAddr; }
            set { _ariesIPAddr = value; }
        }
        public double ErrorThreshold
        {
            get { return _errorThreshold; }
            set { _errorThreshold = value; }
        }
        public double RangeStdThreshold
        {
            get { return _rangeStdThreshold; }
            set { _rangeStdThreshold = value; }
        }



        public double MaxDistance
        {
            get { return _maxDistance; }
            set { _maxDistance = value; }
        }
        /// <summary>
        /// The setter always stores into the field, but in Calibration or Verification mode the
        /// getter ignores it. For example, after setting 0.2 in Calibration mode, HomeOffset still
        /// reads 0.1, while SaveToReg would write 0.2.
        /// </summary>
        public double HomeOffset
        {
            get
            {
                switch (_mode)
                {
                    case AutoMeasureMode.Calibration:
                        return 0.1;
                    case AutoMeasureMode.Verification:
                        return 0.04;
                    case AutoMeasureMode.Engineering:
                    default:
                        return _homeOffset;
                }
            }
            set { _homeOffset = value; }
        }
        /// <summary>
        /// Same pattern as HomeOffset: MacroStep reports 0.35 in Calibration mode and 0.5 in
        /// Verification mode, whatever was assigned, and only Engineering mode returns the stored
        /// field.
        /// </summary>
        public double MacroStep
        {
            get
            {
                switch (_mode)
                {
                    case AutoMeasureMode.Calibration:
                        return 0.35;
                    case AutoMeasureMode.Verification:
                        return 0.5;
                    case AutoMeasureMode.Engineering:
                    default:
                        return _macroStep;
                }
            }

            set { _macroStep = value; }
        }
        public double MicroStep
        {
            get { return _microStep; }
            set { _microStep = value; }
        }
        public int MicroCount
        {
            get { return _microCount; }
            set { _microCount = value; }
        }
        public int DwellMacro
        {
            get { return _dwellMacro; }
            set { _dwellMacro = value; }
        }
        public int DwellMicro
        {
            get { return _dwellMicro; }
            set { _dwellMicro = value; }
        }
        public int MeasurementCount
        {
            get { return _measurementCount; }
            set { _measurementCount = value; }
        }
        /// <summary>
        /// In Calibration mode this yields 2 and in Verification mode 1, regardless of the field.
        /// The Engineering default of 1000 comes from the field or the registry.
        /// </summary>
        public int MaxIterations
        {
            get
            {
                switch (_mode)
                {
                    case AutoMeasureMode.Calibration:
                        return 2;
                    case AutoMeasureMode.Verification:
                        return 1;
                    case AutoMeasureMode.Engineering:
                    default:
                        return _maxIterations;
                }
            }
            set { _maxIterations = value; }
        }
        public double DeadPath
        {
            get { return _deadPath; }
            set { _deadPath = value; }
        }

        public bool FocusAll
        {
            get { return _focusAll; }
            set { _focusAll = value; }
        }

        public bool MotorOff
        {
            get { return _motorOff; }
            set { _motorOff = value; }
        }

        public bool Linearize
        {
            get { return _linearize; }
            set { _linearize = value; }
        }

        public int StopWait
        {
            get { return _stopWait; }
            set { _stopWait = value; }
        }

        public bool ResetRailOnStop
        {
            get { return _resetRailOnStop; }
            set { _resetRailOnStop = value; }
        }
        #endregion
        #endregion

        #region Public Methods
        /// <summary>
        /// Writes the raw fields rather than the mode-adjusted property values. Unlike the loading
        /// path, these writes do not go through SafeSetValue, so an exception from SetValue reaches
        /// the caller.
        /// </summary>
        internal void SaveToReg()
        {
            RegistryKey rk = Registry.CurrentUser.CreateSubKey(@"Software\AlbeNex\LR");

            if (rk != null)
            {
                // File Prefs 
                rk.SetValue("AriesIPAddress", _ariesIPAddr);
                // Doubles use the round-trip "R" format with the invariant culture, so
                // LoadFromReg's invariant parse restores the same value whatever the user's
                // locale, e.g. 0.0001 is stored as "0.0001" and never with a comma.
                rk.SetValue("AriesErrorThreshold", _errorThreshold.ToString("R",CultureInfo.InvariantCulture));
                rk.SetValue("AriesRangeStdThreshold", _rangeStdThreshold.ToString("R", CultureInfo.InvariantCulture));

                // Auto Radius Prefs
                rk.SetValue("AriesMaxDistance", _maxDistance.ToString("R", CultureInfo.InvariantCulture));
                rk.SetValue("AriesHomeOffset", _homeOffset.ToString("R", CultureInfo.InvariantCulture));
                rk.SetValue("AriesMacroStep", _macroStep.ToString("R", CultureInfo.InvariantCulture));
                rk.SetValue("AriesMicroStep", _microStep.ToString("R", CultureInfo.InvariantCulture));
                // Integers use the current culture's ToString, and booleans are stored as "True"
                // or "False", which Int32.TryParse and Boolean.TryParse read back.
                rk.SetValue("AriesDwellMacro", _dwellMacro.ToString());
                rk.SetValue("AriesDwellMicro", _dwellMicro.ToString());
                rk.SetValue("AriesMeasurementCount", _measurementCount.ToString());
                rk.SetValue("AriesMaxIterations", _maxIterations.ToString());
                rk.SetValue("AriesDeadPath", _deadPath.ToString("R", CultureInfo.InvariantCulture));
                rk.SetValue("AriesStopWait", _stopWait.ToString());
                rk.SetValue("AriesFocusAll", _focusAll.ToString());
                rk.SetValue("AriesMotorOff", _motorOff.ToString());
                rk.SetValue("AriesLinearize", _linearize.ToString());
                rk.SetValue("AriesRailResetOnStop", _resetRailOnStop.ToString());




                rk.Close();
            }
        }
        #endregion
        #region Private Methods
        private void LoadFromReg()
        {
            // CreateSubKey opens the key or creates it if absent. This ensures the helpers below
            // have a key to write missing defaults into on first run.
            RegistryKey rk = Registry.CurrentUser.CreateSubKey(@"Software\AlbeNex\LR");

            if (rk != null)
            {
                // The literal fallbacks here repeat the field initializers, so a missing entry
                // gives the same value as a fresh object. For the address, the current field,
                // taken from app configuration, is used as the fallback instead.
                _ariesIPAddr = GetRegValueStr(rk,"AriesIPAddress", _ariesIPAddr);
                _errorThreshold = GetRegValueDouble(rk, "AriesErrorThreshold", 5.0);
                _rangeStdThreshold = GetRegValueDouble(rk, "AriesRangeStdThreshold", 0.0001);
                _maxDistance = GetRegValueDouble(rk, "AriesMaxDistance", 4.0);
                _homeOffset = GetRegValueDouble(rk, "AriesHomeOffset", 0.04);
                _macroStep = GetRegValueDouble(rk, "AriesMacroStep", 0.5);
                _microStep = GetRegValueDouble(rk, "AriesMicroStep", 100.0);
                _dwellMacro = GetRegValueInt(rk, "AriesDwellMacro", 2);
                _dwellMicro = GetRegValueInt(rk, "AriesDwellMicro", 1);
                _measurementCount = GetRegValueInt(rk, "AriesMeasurementCount", 10);
                _maxIterations = GetRegValueInt(rk, "AriesMaxIterations", 1000);
                _deadPath = GetRegValueDouble(rk, "AriesDeadPath", 1024.0);

                _stopWait = GetRegValueInt(rk, "AriesStopWait", 10000);
                _focusAll = GetRegValueBool(rk, "AriesFocusAll",false );
                _motorOff = GetRegValueBool(rk, "AriesMotorOff", false);
                _linearize = GetRegValueBool(rk, "AriesLinearize", false);

                _resetRailOnStop = GetRegValueBool(rk, "AriesRailResetOnStop", true);


                rk.Close();
            }
        }
        /// <summary>
        /// A string entry that fails to parse, such as "yes", returns the default but is left as it
        /// is in the registry. Only a missing or non-string entry is overwritten with the default.
        /// </summary>
        private bool GetRegValueBool(RegistryKey rk, string strName, bool bDefault)
        {
            object o = rk.GetValue(strName);

            if (o != null && o is string)
            {
                bool nResult;

                if (Boolean.TryParse((string)o, out nResult))
                    return nResult;
            }
            else
            {
                // If missing save the default value.
                SafeSetValue(rk, strName, bDefault.ToString());
            }

            return bDefault;
        }
        /// <summary>
        /// Accepts either a string entry or a DWORD entry, which the registry returns as an int. An
        /// unparsable string gives the default without rewriting it, while a missing entry or any
        /// other type, such as binary data, is replaced by the default as text.
        /// </summary>
        private int GetRegValueInt(RegistryKey rk, string strName, int nDefault)
        {
            object o = rk.GetValue(strName);

            if (o != null && o is string)
            {
                int nResult;

                if (Int32.TryParse((string)o, out nResult))
                    return nResult;
            }
            else if (o != null && o is int)
            {
                return (int)o;
            }
            else
            {
                // If missing save the default value.
                SafeSetValue(rk, strName, nDefault.ToString());
            }

            return nDefault;
        }

        /// <summary>
        /// For a non-string value, "as string" yields null and reading Length throws. The empty
        /// catch leaves nLen at 0, so that case falls through to the default.
        /// </summary>
        private string GetRegValueStr(RegistryKey rk, string strName, string strDefault)
        {
            object o = rk.GetValue(strName);
            int nLen = 0;

            try
            {
                if (o != null)
                    nLen = (o as string).Length;
            }
            catch (Exception)
            {
            }

            // An empty string counts as missing, so an entry holding "" is rewritten with the
            // default and the default is returned.
            if (o != null && o is string && nLen > 0)
            {
                return (string)o;
            }
            else
            {
                // If missing save the default value.
                SafeSetValue(rk, strName, strDefault);
            }

            return strDefault;
        }
        /// <summary>
        /// Parsing uses NumberStyles.Float with the invariant culture, so "0.35" gives 0.35, while
        /// "0,35" fails and returns the default without touching the stored entry.
        /// </summary>
        private double GetRegValueDouble(RegistryKey rk, string strName, double rDefault)
        {
            object o = rk.GetValue(strName);

            if (o != null && o is string)
            {
                double r;

                if (Double.TryParse((string)o, NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out r))
                    return r;
            }
            else
            {
                SafeSetValue(rk, strName, rDefault.ToString("R", CultureInfo.InvariantCulture));
            }

            return rDefault;
        }
        /// <summary>
        /// A failed write is passed to MError.Dismiss and swallowed, so loading continues and the
        /// caller still gets the default value, even when that default could not be stored.
        /// </summary>
        private void SafeSetValue(RegistryKey rk, string nm, string val)
        {
            try
            {
                rk.SetValue(nm, val);
            }
            catch (System.Exception ex)
            {
                // Most probably permissions problem.,
                AlbeNex.LR.Common.MError.Dismiss(ex); // just ignore if we fail.
            }
        }
        #endregion
    }
}
