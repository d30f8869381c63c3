/*
 * Holds signal-processing settings and moves them between three forms. SetValues(CfgGeneric) reads
 * a configuration file, SetValues(TxnClrSigProc) takes an incoming message, and GetValues fills an
 * outgoing message. The mode value packs flag bits and four 3-bit signal selectors at bit offsets
 * 0, 4, 8 and 12. Source indexes are stored shifted so that message codes above 2 move up by one.
 * Field initializers supply defaults until a config or message arrives. GetValues reports whatever
 * the most recent SetValues left behind.
 */
using System;
using System.Globalization;
using AlbeNex.LR.Core;

using core = AlbeNex.LR.Core;
using comm = AlbeNex.LR.Comm;
using comm6 = AlbeNex.LR.Comm6;
using core6 = AlbeNex.LR.Core6;

namespace Simulator6
{
    internal class SigProcessing
    {
        /// <summary>
        /// Slot 0 holds the signal-1 mixing frequency and slot 2 the reference one, matching how
        /// SetValues and GetValues map the message fields.
        /// </summary>
        public double MixFreq
        {
            get
            {
                return _mixFreq[0];
            }
        }

        public double RefMixFreq
        {
            get
            {
                return _mixFreq[2];
            }
        }

        /// <summary>
        /// Returns the first signal's stored source plus one, so the initial 0 reads as 1.
        /// </summary>
        public int LOSource
        {
            get
            {
                return _loSource[0] + 1;
            }
        }

        /// <summary>
        /// DSP66 configs are read from "DSP Settings" with underscored key names; other types use
        /// "DSP Parameters". The catch swallows any exception, such as a missing key or a value too
        /// short for Substring. Reading stops at that point, and values already read are kept.
        /// </summary>
        public void SetValues(core6.CfgGeneric cfg)
        {
            try
            {
                core.ConfigType type = cfg.ConfigType;
                string section = "DSP Parameters";
                if (type == ConfigType.ICFG_DSP66)
                    section = "DSP Settings";

                uint value;

                string stemp = "VLOMode";
                if (type == ConfigType.ICFG_DSP66)
                    stemp = "VLO_mode";
                // The first two characters are dropped and the rest is parsed as hex. For example,
                // "0x00A5" becomes "00A5", which is 165. The mode is replaced only when the parse
                // succeeds.
                if (UInt32.TryParse(cfg[section, stemp].Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                    _vloMode = (VLOModes)value;

                if (type == ConfigType.ICFG_DSP66)
                {
                    // Split() with no arguments splits on whitespace. Fewer than three parts
                    // throws, which ends the whole read. A part that does not parse sets its slot
                    // to 0.
                    string[] mfs = cfg[section, "Mixing_frequencies"].Split();
                    double.TryParse(mfs[0], NumberStyles.Float, CultureInfo.InvariantCulture, out _mixFreq[0]);
                    double.TryParse(mfs[1], NumberStyles.Float, CultureInfo.InvariantCulture, out _mixFreq[1]);
                    double.TryParse(mfs[2], NumberStyles.Float, CultureInfo.InvariantCulture, out _mixFreq[2]);

                    // These are stored as they appear in the file, without the shift that
                    // SetValues(TxnClrSigProc) applies to message codes.
                    string[] srcs = cfg[section, "A_D_sources"].Split();
                    Int32.TryParse(srcs[0], out _loSource[0]);
                    Int32.TryParse(srcs[1], out _loSource[1]);
                    Int32.TryParse(srcs[2], out _loSource[2]);
                }

                // A failed parse sets the field to 0 rather than keeping the default of 96. The
                // same holds for every unguarded TryParse here.
                uint.TryParse(cfg[section, "Decimation"], out _decimation);

                uint.TryParse(cfg[section, "Debug"].Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out _debug);

                // DSP66 configs supply FFT size, window type and OpParms. Other configs supply
                // interpolation, window type, Doppler and stacking. Neither path sets the
                // averaging count.
                if (type == ConfigType.ICFG_DSP66)
                {
                    uint.TryParse(cfg[section, "FFT_size"], out _fftSize);

                    if (uint.TryParse(cfg[section, "Window_Type"], out value))
                        _windowType = (WindowType)value;

                    uint.TryParse(cfg[section, "OpParms"].Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out _opParms);
                }
                else
                {
                    if (uint.TryParse(cfg[section, "Interpolation"], out value))
                        _interp = (Interpolation)value;

                    if (uint.TryParse(cfg[section, "WindowType"], out value))
                        _windowType = (WindowType)value;

                    uint.TryParse(cfg[section, "DopplerCorrection"], out _doppler);

                    uint.TryParse(cfg[section, "StackNum"], out _stacking);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each of the three calculation flags is set or cleared to match the message exactly. The
        /// four signal selectors are cleared and then set from the message.
        /// </summary>
        public void SetValues(comm6.TxnClrSigProc txn)
        {
            if (txn.CalculateVLO)
                _vloMode |= VLOModes.CalculateVLO;
            else
                _vloMode &= ~VLOModes.CalculateVLO;

            if (txn.DoAlternateLO)
                _vloMode |= VLOModes.DoAlternateLO;
            else
                _vloMode &= ~VLOModes.DoAlternateLO;

            if (txn.CalculateAltVLO)
                _vloMode |= VLOModes.CalculateAltVLO;
            else
                _vloMode &= ~VLOModes.CalculateAltVLO;

            // The reference frequency goes into slot 2 and the two signals into slots 0 and 1, the
            // layout that MixFreq and RefMixFreq read.
            _mixFreq[2] = (double)txn.RefMixingFreq;
            _mixFreq[0] = (double)txn.Sig1MixingFreq;
            _mixFreq[1] = (double)txn.Sig2MixingFreq;

            // override LO_2W with PLL_SIG
            _vloMode &= ~(VLOModes)(7 | 7 << 4 | 7 << 8 | 7 << 12);
            // The mask above is 0x7777, which clears the four 3-bit selector fields and keeps
            // every other bit. Each selector is then written as its enum value plus one: primary
            // signal in bits 0-2, alt signal in bits 4-6, primary reference in bits 8-10 and alt
            // reference in bits 12-14.
            _vloMode |= (VLOModes)((int)txn.PrimarySignal + 1 == (int)VLOModes.LO_2W ? (int)VLOModes.PLL_SIG : (int)txn.PrimarySignal + 1);
            _vloMode |= (VLOModes)(((int)txn.PrimaryRef + 1 == (int)VLOModes.LO_2W ? (int)VLOModes.PLL_SIG : (int)txn.PrimaryRef + 1) << 8);
            _vloMode |= (VLOModes)(((int)txn.AltSignal + 1 == (int)VLOModes.LO_2W ? (int)VLOModes.PLL_SIG : (int)txn.AltSignal + 1) << 4);
            _vloMode |= (VLOModes)(((int)txn.AltRef + 1 == (int)VLOModes.LO_2W ? (int)VLOModes.PLL_SIG : (int)txn.AltRef + 1) << 12);

            // Source codes above 2 are stored one higher, so 3 becomes 4 while 0 to 2 stay the
            // same. GetValues undoes this by subtracting one from stored values above 3.
            _loSource[0] = (int)txn.Sig1Source > 2 ? (int)txn.Sig1Source + 1 : (int)txn.Sig1Source;
            _loSource[1] = (int)txn.Sig2Source > 2 ? (int)txn.Sig2Source + 1 : (int)txn.Sig2Source;
            _loSource[2] = (int)txn.RefSource > 2 ? (int)txn.RefSource + 1 : (int)txn.RefSource;

            // The averaging count is set only here, since the config path never reads it.
            _decimation = txn.Decimation;
            _numToAvg = txn.Averaging;
            _fftSize = txn.FFTSize;
            _interp = txn.Interpolation;
            _windowType = txn.WindowType;
            _stacking = txn.Stacking;
            // The message's bool is stored as 1 or 0. GetValues treats any nonzero value as true.
            _doppler = (uint)(txn.Doppler ? 1 : 0);
            _debug = txn.Debug;
            _opParms = txn.OpParms;
        }

        /// <summary>
        /// Fills the message from the current fields, undoing the source shift and unpacking the
        /// flag bits and selector fields.
        /// </summary>
        public void GetValues(comm6.TxnClrSigProc txn)
        {
            txn.CalculateVLO = (_vloMode & VLOModes.CalculateVLO) == VLOModes.CalculateVLO;
            txn.DoAlternateLO = (_vloMode & VLOModes.DoAlternateLO) == VLOModes.DoAlternateLO;
            txn.CalculateAltVLO = (_vloMode & VLOModes.CalculateAltVLO) == VLOModes.CalculateAltVLO;

            txn.RefMixingFreq = (float)_mixFreq[2];
            txn.Sig1MixingFreq = (float)_mixFreq[0];
            txn.Sig2MixingFreq = (float)_mixFreq[1];

            // Each selector is its 3-bit field shifted right by one, so fields 2 and 3 both give 1
            // and fields 4 and 5 both give 2. The primary reference comes from bits 8-10 and the
            // alt signal from bits 4-6.
            txn.PrimarySignal = (SignalType)(((int)_vloMode & 7) >> 1);
            txn.PrimaryRef = (SignalType)(((int)_vloMode >> 8 & 7) >> 1);
            txn.AltSignal = (SignalType)(((int)_vloMode >> 4 & 7) >> 1);
            txn.AltRef = (SignalType)(((int)_vloMode >> 12 & 7) >> 1);

            // Stored 4 gives code 3. Stored values 0 to 3 pass through unchanged, including a 3
            // read from a config.
            txn.Sig1Source = (SignalSource)(_loSource[0] > 3 ? _loSource[0] - 1 : _loSource[0]);
            txn.Sig2Source = (SignalSource)(_loSource[1] > 3 ? _loSource[1] - 1 : _loSource[1]);
            txn.RefSource = (SignalSource)(_loSource[2] > 3 ? _loSource[2] - 1 : _loSource[2]);

            txn.Decimation = _decimation;
            txn.Averaging = _numToAvg;

            txn.FFTSize = _fftSize;
            txn.Interpolation = _interp;
            txn.WindowType = _windowType;
            txn.Stacking = _stacking;
            txn.Doppler = _doppler == 0 ? false : true;

            txn.Debug = _debug;
            txn.OpParms = _opParms;
        }

        /// <summary>
        /// Starts at 0 and changes only through SetValues(TxnClrSigProc).
        /// </summary>
        private uint _numToAvg;
        private uint _opParms;
        private WindowType _windowType;
        private Interpolation _interp;
        private uint _doppler;

        /// <summary>
        /// These defaults hold until a config or message overwrites them. A failed unguarded config
        /// parse replaces them with 0.
        /// </summary>
        private uint _decimation = 96;
        private uint _stacking = 100;
        private int[] _starts = { 0, 108 };
        private int[] _lengths = { 100, 100 };
        private uint _debug = 1 << 6;

        /// <summary>
        /// Before any settings arrive, both signals mix at 1.2 and the reference at 2.6, and these
        /// are the values MixFreq and RefMixFreq return.
        /// </summary>
        private double[] _mixFreq = new double[] { 1.2, 1.2, 2.6 };
        private VLOModes _vloMode = VLOModes.STACK1_FROM_SIG1 | VLOModes.STACK2_FROM_SIG2 | VLOModes.STACKV1_FROM_REF | VLOModes.STACKV2_FROM_REF | VLOModes.CalculateVLO;
        /// <summary>
        /// All sources start at 0. GetValues reports them as 0, and LOSource reads 1.
        /// </summary>
        private int[] _loSource = new int[] { 0, 0, 0 };

        private uint _fftSize = 1024;
        private int[] _loSide = { -1, -1 };
        private uint[] _trigger = { 27504, 19992, 2496, 19992 };
    }
}
