/*
 * Keeps one set of signal-processing settings, with defaults, for the simulator. One SetValues
 * overload loads them from a configuration with one of two layouts, and the other overload takes
 * them from a TxnClrSigProc. GetValues writes them back into a TxnClrSigProc. The VLO mode word
 * holds flag bits and four 3-bit signal selectors at bits 0, 4, 8 and 12. The transaction methods
 * encode and decode those selectors, and they also remap the signal sources between the two
 * numbering schemes.
 */
using System;
using System.Globalization;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm5;
using AlbeNex.LR.Core5;

namespace Simulator5
{
    class SigProcessing
    {
        private uint _decimation = 96;
        private uint _stacking = 100;
        private int[] _starts = new int[] { 0, 108 };
        private int[] _lengths = new int[] { 100, 100 };
        private uint _debug = 64;
        private double[] _mixFreq = new double[] { 1.2, 1.2, 2.6 };
        private VLOModes _vloMode = VLOModes.STACK1_FROM_SIG1 | VLOModes.STACK2_FROM_SIG2 | VLOModes.STACKV1_FROM_REF | VLOModes.STACKV2_FROM_REF | VLOModes.CalculateVLO;
        private int[] _loSource = new int[3];
        private uint _fftSize = 1024;
        private int[] _loSide = { -1, -1 };
        private uint _numToAvg;
        private uint _opParms;
        private uint[] _trigger = { 27504, 19992, 2496, 19992 };

        private WindowType _windowType;
        private Interpolation _interp;
        private uint _doppler;

        /// <summary>
        /// MixFreq gives the first signal's mixing frequency, and RefMixFreq gives the reference
        /// frequency stored in element 2.
        /// </summary>
        public double MixFreq { get { return _mixFreq[0]; } }
        public double RefMixFreq { get { return _mixFreq[2]; } }
        /// <summary>
        /// Reports the first source plus one, so the default of 0 reads as 1.
        /// </summary>
        public int LOSource { get { return _loSource[0] + 1; } }

        /// <summary>
        /// Single-signal-processing configs use an empty section and different key names, while
        /// other configs read from "DSP Parameters". The whole body is inside a catch-all. An
        /// exception, such as Substring(2) on a value shorter than two characters, stops the
        /// parsing there, and fields assigned before that point keep their new values.
        /// </summary>
        public void SetValues(CfgGeneric  cfg)
        {
            try
            {
                ConfigType cfgType = cfg.ConfigType;
                string section = "DSP Parameters";
                if (cfgType == ConfigType.SINGLE_SIGNAL_PROCESSING) section = "";

                uint u;
                var mode = "VLOMode";
                if (cfgType == ConfigType.SINGLE_SIGNAL_PROCESSING) mode = "VLO_mode";

                // The first two characters are skipped before hex parsing, so a value written as
                // 0x1F yields 31.
                if (uint.TryParse(cfg[section, mode].Substring(2), NumberStyles.HexNumber, 
                    CultureInfo.InvariantCulture, out u))
                {
                    _vloMode = (VLOModes)u;
                }

                if (cfgType == ConfigType.SINGLE_SIGNAL_PROCESSING)
                {
                    // Splitting on an empty separator array splits on whitespace. The three tokens
                    // fill the first signal, second signal and reference frequencies in that
                    // order. A token that fails to parse sets its element to 0.
                    var s = cfg[section, "Mixing_frequencies"].Split(new char[] { });
                    double.TryParse(s[0], NumberStyles.Float | NumberStyles.AllowThousands,
                        CultureInfo.InvariantCulture, out _mixFreq[0]);
                    double.TryParse(s[1], NumberStyles.Float | NumberStyles.AllowThousands,
                        CultureInfo.InvariantCulture, out _mixFreq[1]);
                    double.TryParse(s[2], NumberStyles.Float | NumberStyles.AllowThousands,
                        CultureInfo.InvariantCulture, out _mixFreq[2]);
                    s = cfg[section, "A_D_sources"].Split(new char[] { });
                    int.TryParse(s[0], out _loSource[0]);
                    int.TryParse(s[1], out _loSource[1]);
                    int.TryParse(s[2], out _loSource[2]);
                }

                // On a failed parse, TryParse writes 0 into the field, replacing the default of
                // 96.
                uint.TryParse(cfg[section, "Decimation"], out _decimation);
                uint.TryParse(cfg[section, "Debug"].Substring(2), NumberStyles.HexNumber, 
                    CultureInfo.InvariantCulture, out _debug);

                if (cfgType == ConfigType.SINGLE_SIGNAL_PROCESSING)
                {
                    uint.TryParse(cfg[section, "FFT_size"], out _fftSize);

                    uint mm;
                    // The window type is assigned only on a successful parse, so a bad value
                    // leaves it unchanged.
                    if (uint.TryParse(cfg[section, "Window_Type"], out mm))
                        _windowType = (WindowType)mm;

                    uint.TryParse(cfg[section, "OpParms"].Substring(2), NumberStyles.HexNumber, 
                        CultureInfo.InvariantCulture, out _opParms);
                }
                else
                {
                    // Other config layouts read interpolation, window type, Doppler and stacking
                    // from their own key names instead.
                    uint nn;
                    if (uint.TryParse(cfg[section, "Interpolation"], out nn))
                        _interp = (Interpolation)nn;
                    if (uint.TryParse(cfg[section, "WindowType"], out nn))
                        _windowType = (WindowType)nn;

                    uint.TryParse(cfg[section, "DopplerCorrection"], out _doppler);
                    uint.TryParse(cfg[section, "StackNum"], out _stacking);
                }
            }
            catch { }
        }

        /// <summary>
        /// Each flag is explicitly set or cleared to match the transaction. Other bits of the mode
        /// word are then rewritten field by field below.
        /// </summary>
        public void SetValues(TxnClrSigProc txn)
        {
            if (txn.CalculateVLO) _vloMode |= VLOModes.CalculateVLO;
            else _vloMode &= ~VLOModes.CalculateVLO;

            if (txn.DoAlternateLO) _vloMode |= VLOModes.DoAlternateLO;
            else _vloMode &= ~VLOModes.DoAlternateLO;

            if (txn.CalculateAltVLO) _vloMode |= VLOModes.CalculateAltVLO;
            else _vloMode &= ~VLOModes.CalculateAltVLO;

            _mixFreq[2] = txn.RefMixingFreq;
            _mixFreq[0] = txn.Sig1MixingFreq;
            _mixFreq[1] = txn.Sig2MixingFreq;
            // Each selector field is cleared before it is ORed. The enum value plus one becomes a
            // one-hot bit, with 0, 1 and 2 stored as 1, 2 and 4. For example, PrimaryRef 2 becomes
            // 3, which is mapped to 4 and then shifted by 8, giving 0x400.
            _vloMode &= (VLOModes)(~0x7);
            _vloMode |= (VLOModes)(((int)txn.PrimarySignal + 1 == 3) ? 4 : (int)txn.PrimarySignal + 1);
            _vloMode &= (VLOModes)(~0x700);
            _vloMode |= (VLOModes)((((int)txn.PrimaryRef + 1 == 3) ? 4 : (int)txn.PrimaryRef + 1) << 8);
            _vloMode &= (VLOModes)(~0x70);
            _vloMode |= (VLOModes)((((int)txn.AltSignal + 1 == 3) ? 4 : (int)txn.AltSignal + 1) << 4);
            _vloMode &= (VLOModes)(~0x7000);
            _vloMode |= (VLOModes)((((int)txn.AltRef + 1 == 3) ? 4 : (int)txn.AltRef + 1) << 12);

            // Sources above 2 are stored one higher, so stored value 3 is skipped. A source of 3
            // is kept as 4, and GetValues subtracts the one back off.
            _loSource[0] = ((int)txn.Sig1Source > 2) ? (int)txn.Sig1Source + 1 : (int)txn.Sig1Source;
            _loSource[1] = ((int)txn.Sig2Source > 2) ? (int)txn.Sig2Source + 1 : (int)txn.Sig2Source;
            _loSource[2] = ((int)txn.RefSource > 2) ? (int)txn.RefSource + 1 : (int)txn.RefSource;

            _decimation = txn.Decimation;
            // Averaging comes only from the transaction, because neither config layout sets it.
            _numToAvg = txn.Averaging;
            _fftSize = txn.FFTSize;
            _interp = txn.Interpolation;
            _windowType = txn.WindowType;
            _stacking = txn.Stacking;
            // Doppler is stored as 0 or 1 here, but a config value can be any unsigned number.
            // GetValues treats any nonzero value as true.
            _doppler = (uint)(txn.Doppler ? 1 : 0);
            _debug = txn.Debug;
            _opParms = txn.OpParms;
        }

        public void GetValues(TxnClrSigProc txn)
        {
            txn.CalculateVLO = ((_vloMode & VLOModes.CalculateVLO) == VLOModes.CalculateVLO);
            txn.DoAlternateLO = ((_vloMode & VLOModes.DoAlternateLO) == VLOModes.DoAlternateLO);
            txn.CalculateAltVLO = ((_vloMode & VLOModes.CalculateAltVLO) == VLOModes.CalculateAltVLO);
            txn.RefMixingFreq = _mixFreq[2];
            txn.Sig1MixingFreq = _mixFreq[0];
            txn.Sig2MixingFreq = _mixFreq[1];
            // The expression (field & 7) >> 1 inverts the one-hot encoding, mapping 1, 2 and 4
            // back to 0, 1 and 2. For example, 0x400 shifted right by 8 is 4, and 4 >> 1 gives 2.
            // Other bit patterns in a field, such as those loaded from a config, decode by the
            // same arithmetic.
            txn.PrimarySignal = (SignalType)(((int)_vloMode & 7) >> 1);
            txn.PrimaryRef = (SignalType)((((int)_vloMode >> 8) & 7) >> 1);
            txn.AltSignal = (SignalType)((((int)_vloMode >> 4) & 7) >> 1);
            txn.AltRef = (SignalType)((((int)_vloMode >> 12) & 7) >> 1);
            // Stored sources above 3 are lowered by one, which undoes the shift applied in
            // SetValues.
            txn.Sig1Source = (SignalSource)(_loSource[0] > 3 ? _loSource[0] - 1 : _loSource[0]);
            txn.Sig2Source = (SignalSource)(_loSource[1] > 3 ? _loSource[1] - 1 : _loSource[1]);
            txn.RefSource = (SignalSource)(_loSource[2] > 3 ? _loSource[2] - 1 : _loSource[2]);
            txn.Decimation = _decimation;
            txn.Averaging = _numToAvg;
            txn.FFTSize = _fftSize;
            txn.Interpolation = _interp;
            txn.WindowType = _windowType;
            txn.Stacking = _stacking;
            txn.Doppler = _doppler != 0;
            txn.Debug = _debug;
            txn.OpParms = _opParms;
        }
    }
}
