/*
 * Holds a set of DSP parameters with built-in defaults. These are filled either from a
 * configuration file by SetValues(CfgGeneric) or from a TxnClrSigProc by SetValues(TxnClrSigProc),
 * and GetValues copies them back into a TxnClrSigProc. The VLO mode word packs several flags and
 * four 4-bit stack-source codes. The LO source codes skip the value 3. Both encodings are undone
 * in GetValues.
 */
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using System.Globalization;

namespace Simulator6
{
	class SigProcessing
	{
		uint _decimation = 96;
		public uint Stacking { get => _stacking; }
		uint _stacking = 100;
		int[] _starts = { 0, 108 };
		int[] _lengths = { 100, 100 };
		uint _debug = 0x40;

		double[] _mixFreq = { 1.2, 1.2, 2.6 };
		public double MixFreq { get => _mixFreq[0]; }
		public double RefMixFreq { get => _mixFreq[2]; }
		VLOModes _vloMode = VLOModes.STACK1_FROM_SIG1 | VLOModes.STACK2_FROM_SIG2 | VLOModes.STACKV1_FROM_REF | VLOModes.STACKV2_FROM_REF | VLOModes.CalculateVLO;
		int[] _loSource = new int[3];

		uint _numToAvg;
		uint _fftSize = 1024;
		uint _opParms;
		int[] _loSide = { -1, -1 };
		AlbeNex.LR.Core.WindowType _windowType;
		AlbeNex.LR.Core.Interpolation _interp;
		uint _doppler;
		uint[] _trigger = { 0x6B70, 0x4E18, 0x09C0, 0x4E18 };
		/// <summary>
		/// Reports the first LO source plus one, so a stored 0 is reported as 1.
		/// </summary>
		public int LOSource { get => _loSource[0] + 1; }

		/// <summary>
		/// Section and key names depend on whether the config is WyoAizu. The whole read sits in a
		/// try block that ignores errors, so a missing key or short field stops the remaining
		/// reads, and every field not yet read keeps its earlier value.
		/// </summary>
		public void SetValues(CfgGeneric cfg)
		{
			try
			{
				ConfigType cfgType = cfg.ConfigType;

				string section = "DSP Parameters";
				if (cfgType == ConfigType.WyoAizu)
				{
					section = "DSP Settings";
				}
				uint u;
				string key = "VLOMode";
				if (cfgType == ConfigType.WyoAizu)
				{
					key = "VLO_mode";
				}
				// The first two characters are dropped before the value is parsed as hex, so
				// "0x1F" gives 0x1F. If parsing fails, the previous mode is kept.
				if (uint.TryParse(cfg[section, key].Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out u))
				{
					_vloMode = (VLOModes)u;
				}
				
				if (cfgType == ConfigType.WyoAizu)
				{
					string[] parts;
					parts = cfg[section, "Mixing_frequencies"].Split();
					// These parse with the invariant culture. A line with fewer than three
					// parts throws and stops the rest of the read.
					double.TryParse(parts[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out _mixFreq[0]);
					double.TryParse(parts[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out _mixFreq[1]);
					double.TryParse(parts[2], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out _mixFreq[2]);
					parts = cfg[section, "A_D_sources"].Split();
					int.TryParse(parts[0], out _loSource[0]);
					int.TryParse(parts[1], out _loSource[1]);
					int.TryParse(parts[2], out _loSource[2]);
				}
				uint.TryParse(cfg[section, "Decimation"], out _decimation);
				uint.TryParse(cfg[section, "Debug"].Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out _debug);
				if (cfgType == ConfigType.WyoAizu)
				{
					uint.TryParse(cfg[section, "FFT_size"], out _fftSize);
					if (uint.TryParse(cfg[section, "Window_Type"], out u))
					{
						_windowType = (AlbeNex.LR.Core.WindowType)u;
					}
					uint.TryParse(cfg[section, "OpParms"].Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out _opParms);
				}
				else
				{
					if (uint.TryParse(cfg[section, "Interpolation"], out u))
					{
						_interp = (AlbeNex.LR.Core.Interpolation)u;
					}
					if (uint.TryParse(cfg[section, "WindowType"], out u))
					{
						_windowType = (AlbeNex.LR.Core.WindowType)u;
					}
					// Both keys are read only for non-WyoAizu configs, so a WyoAizu load leaves
					// Doppler and Stacking unchanged.
					uint.TryParse(cfg[section, "DopplerCorrection"], out _doppler);
					uint.TryParse(cfg[section, "StackNum"], out _stacking);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Each of the three boolean flags is set or cleared explicitly, so a flag from the
		/// previous state never carries over.
		/// </summary>
		public void SetValues(TxnClrSigProc txn)
		{
			if (txn.CalculateVLO)
			{
				_vloMode |= VLOModes.CalculateVLO;
			}
			else
			{
				_vloMode &= ~VLOModes.CalculateVLO;
			}

			if (txn.DoAlternateLO)
			{
				_vloMode |= VLOModes.DoAlternateLO;
			}
			else
			{
				_vloMode &= ~VLOModes.DoAlternateLO;
			}

			if (txn.CalculateAltVLO)
			{
				_vloMode |= VLOModes.CalculateAltVLO;
			}
			else
			{
				_vloMode &= ~VLOModes.CalculateAltVLO;
			}

			_mixFreq[2] = txn.RefMixingFreq;
			_mixFreq[0] = txn.Sig1MixingFreq;
			_mixFreq[1] = txn.Sig2MixingFreq;

			// Each stack's source uses one four-bit group: primary signal in bits 0-3, alternate
			// signal in 4-7, primary ref in 8-11, alternate ref in 12-15. The code is the type
			// plus one, e.g. PrimaryRef 1 gives 2<<8 = 0x200. Type 2 maps to a _FROM_DOPP flag
			// instead. The four groups are cleared first, so earlier codes do not stay set.
			_vloMode &= ~(VLOModes)0xFFFF;
			_vloMode |= ((int)txn.PrimarySignal + 1 == 3) ? VLOModes.STACK1_FROM_DOPP :
								 (VLOModes)((int)txn.PrimarySignal + 1);
			_vloMode |= ((int)txn.PrimaryRef + 1 == 3) ? VLOModes.STACKV1_FROM_DOPP :
								 (VLOModes)(((int)txn.PrimaryRef + 1) << 8);
			_vloMode |= ((int)txn.AltSignal + 1 == 3) ? VLOModes.STACK2_FROM_DOPP :
								 (VLOModes)(((int)txn.AltSignal + 1) << 4);
			_vloMode |= ((int)txn.AltRef + 1 == 3) ? VLOModes.STACKV2_FROM_DOPP :
								 (VLOModes)(((int)txn.AltRef + 1) << 12);

			// Source codes above 2 are stored one higher, so 3 becomes 4 and the stored value 3 is
			// never produced. GetValues subtracts one from stored codes above 3 to undo this.
			_loSource[0] = ((int)txn.Sig1Source > 2) ? (int)txn.Sig1Source + 1 : (int)txn.Sig1Source;
			_loSource[1] = ((int)txn.Sig2Source > 2) ? (int)txn.Sig2Source + 1 : (int)txn.Sig2Source;
			_loSource[2] = ((int)txn.RefSource > 2) ? (int)txn.RefSource + 1 : (int)txn.RefSource;

			_decimation = txn.Decimation;
			_numToAvg = txn.Averaging;
			_fftSize = txn.FFTSize;
			_interp = txn.Interpolation;
			_windowType = txn.WindowType;
			_stacking = txn.Stacking;
			_doppler = (uint)(txn.Doppler ? 1 : 0);
			_debug = txn.Debug;
			_opParms = txn.OpParms;
		}

		public void GetValues(TxnClrSigProc txn)
		{
			txn.CalculateVLO = (_vloMode & VLOModes.CalculateVLO) != 0;
			txn.DoAlternateLO = (_vloMode & VLOModes.DoAlternateLO) != 0;
			txn.CalculateAltVLO = (_vloMode & VLOModes.CalculateAltVLO) != 0;

			txn.RefMixingFreq = _mixFreq[2];
			txn.Sig1MixingFreq = _mixFreq[0];
			txn.Sig2MixingFreq = _mixFreq[1];

			// Each 4-bit group holds the signal type plus one, and masking with 0x07 then shifting
			// right by one recovers the type. For example, type 1 is stored as 2, and (2 & 7) >> 1
			// = 1.
			txn.PrimarySignal = (SignalType)(((int)_vloMode & 0x07) >> 1);
			txn.PrimaryRef = (SignalType)((((int)_vloMode >> 8) & 0x07) >> 1);
			txn.AltSignal = (SignalType)((((int)_vloMode >> 4) & 0x07) >> 1);
			txn.AltRef = (SignalType)((((int)_vloMode >> 12) & 0x07) >> 1);

			txn.Sig1Source = (SignalSource)((_loSource[0] > 3) ? _loSource[0] - 1 : _loSource[0]);
			txn.Sig2Source = (SignalSource)((_loSource[1] > 3) ? _loSource[1] - 1 : _loSource[1]);
			txn.RefSource = (SignalSource)((_loSource[2] > 3) ? _loSource[2] - 1 : _loSource[2]);

			txn.Decimation = _decimation;
			// _numToAvg is set only by SetValues(TxnClrSigProc). The config-file read never
			// touches it.
			txn.Averaging = _numToAvg;
			txn.FFTSize = _fftSize;
			txn.Interpolation = _interp;
			txn.WindowType = _windowType;
			txn.Stacking = _stacking;
			txn.Doppler = (_doppler != 0);
			txn.Debug = _debug;
			txn.OpParms = _opParms;
		}
	}
}
