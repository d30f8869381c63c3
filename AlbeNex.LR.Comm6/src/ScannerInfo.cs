/*
 * Exposes typed scanner facts read from an IScannerFeatures object by backslash-separated keys.
 * Is...Available properties test whether a key appears among the feature names. Value getters pass
 * a default (Unknown, -1, 0, "0" or an empty string) that is used when the key is absent. When no
 * features object was given, most getters return that default directly, but FirmwareVersion,
 * HomeResultCode and the firmware-based checks read the object without that guard. The ScannerType
 * and HostName setters write back through IScannerFeaturesInternal.
 */
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using System;
using System.Linq;
using AlbeNex.LR.Comm6.Properties;
using AlbeNex.LR.Common;
using AlbeNex.LR.Licensing;


namespace AlbeNex.LR.Comm6
{
	internal class ScannerInfo
	{
		public ScannerInfo(IScannerFeatures scannerFeatures)
		{
			_scannerFeatures = scannerFeatures;
		}

		#region camera model

		public bool IsCameraModelAvailable
		{
			get { return CheckForItem("Camera\\Model"); }
		}

		public CameraModel CameraModel
		{
			get
			{
				// An absent key and a null features object both give CameraModel.Unknown;
				// IsCameraModelAvailable is what tells whether the key exists.
				if (_scannerFeatures != null)
					return _scannerFeatures.GetFeatureValueEnum<CameraModel>("Camera\\Model", CameraModel.Unknown);
				else
					return CameraModel.Unknown;
			}
		}

	#endregion

		#region Camera Location/Orientation

		public bool IsCameraLocationAvailable
		{
			get { return CheckForItem("Camera\\Location"); }
		}

		public CameraLocation CameraLocation
		{
			get
			{
				if (_scannerFeatures != null)
					return _scannerFeatures.GetFeatureValueEnum<CameraLocation>("Camera\\Location", CameraLocation.Unknown);
				else
					return CameraLocation.Unknown;
			}
		}
		#endregion

		#region environment support
		
		public bool IsEnvironmentVersionAvailable
		{
			get { return CheckForItem("Environment\\Version"); }
		}

		public int EnvironmentVersion
		{
			get
			{
				// -1 stands for an absent key or a missing features object.
				if (_scannerFeatures != null)
					return _scannerFeatures.GetFeatureValue<int>("Environment\\Version", -1);
				else
					return -1;
			}
		}
		#endregion

		#region RgCpld Version

        public uint RgCpldVersion
        {
            get
            {
                if (_scannerFeatures != null)
                    return _scannerFeatures.GetFeatureValue<uint>("Hardware\\RgCpldVersion", 0);
                else
                    return 0;
            }
        }

		public string RgCpldVersionStr
		{
			get
			{
				if (CheckForItem("Hardware\\RgCpldVersion"))
				{
                    //
                    // RgCpld version is a corruption of McCpld version, display the hex
                    // equivlant to the decimal MC value.
                    //
                    uint mc = (_scannerFeatures == null) ? 0 : _scannerFeatures.GetFeatureValue<uint>("Hardware\\RgCpldVersion", 0);
					// Formatted as uppercase hex with a 0x prefix, e.g. a stored 37 gives "0x25".
					return string.Format("0x{0:X}", mc);	
				}
                else
                {
                    return Resources.UnknownVersion;
                }
			}
		}

		#endregion

		#region MC Version

		public uint McCpldVersion
        {
            get
            {
                if (_scannerFeatures != null)
                    return _scannerFeatures.GetFeatureValue<uint>("Hardware\\McCpldVersion", 0);
                else
                    return 0;
            }
        }

		public string McCpldVersionStr
		{
			get
			{
				if (CheckForItem("Hardware\\McCpldVersion"))
				{
					uint mc = (_scannerFeatures == null) ? 0 : _scannerFeatures.GetFeatureValue<uint>("Hardware\\McCpldVersion", 0);
					// Integer division splits the number into major and minor parts: 37 gives
					// "3.7", 105 gives "10.5", 5 gives "0.5".
					return string.Format("{0}.{1}", mc/10, mc%10);	
				}
				else
				{
					return Resources.UnknownVersion;
				}
			}
		}
		#endregion

        #region Advise Status Info
		public string LastSelfTestTime
		{
			get
			{
				// Times come back as strings, "0" when absent; the temperature getters below
				// default to 0.0 instead.
				if (_scannerFeatures != null)
					return _scannerFeatures.GetFeatureValue<string>("AdviseStatusInfo\\LastSelfTestTime", "0");
				else
					return "0";
			}
		}

		public double LastSelfTestTemp
		{
			get
			{
				if (_scannerFeatures != null)
					return _scannerFeatures.GetFeatureValue<double>("AdviseStatusInfo\\LastSelfTestTemp", 0.0);
				else
					return 0.0;
			}
		}

		public string LastFlipTestTime
		{
			get
			{
				if (_scannerFeatures != null)
					return _scannerFeatures.GetFeatureValue<string>("AdviseStatusInfo\\LastFlipTestTime", "0");
				else
					return "0";
			}
		}

		public double LastFlipTestTemp
		{
			get
			{
				if (_scannerFeatures != null)
					return _scannerFeatures.GetFeatureValue<double>("AdviseStatusInfo\\LastFlipTestTemp", 0.0);
				else
					return 0.0;
			}
		}

		public string LastCalibrationTime
		{
			get
			{
				if (_scannerFeatures != null)
					return _scannerFeatures.GetFeatureValue<string>("AdviseStatusInfo\\LastCalibrationTime", "0");
				else
					return "0";
			}
		}

		public double LastCalibrationTemp
		{
			get
			{
				if (_scannerFeatures != null)
					return _scannerFeatures.GetFeatureValue<double>("AdviseStatusInfo\\LastCalibrationTemp", 0.0);
				else
					return 0.0;
			}
		}
		#endregion Advise Status Info

		#region Hardware Features

		public bool IsHardwareFeaturesAvailable
		{
			get { return CheckForItem("Hardware\\HardwareFeatures"); }
		}

		/// <summary>
		/// True if tracker has been laser tested and considered as capable of high speed scanning.
		/// </summary>
		public bool IsHighSpeedInstalled
		{
			get
			{
				// True for any G4Plus scanner type regardless of flags; otherwise the
				// HighSpeedTest bit of the HardwareFeatures mask decides, and a missing key reads
				// as 0, giving false.
				return (ScannerTypeHelper.IsG4Plus(this.ScannerType)) ||
				   (_scannerFeatures != null && (_scannerFeatures.GetFeatureValue<uint>("Hardware\\HardwareFeatures", 0) & (uint)HardwareFeatures.HighSpeedTest) != 0);
			}
		}

        /// <summary>
        /// True if tracker/probe is a G4Plus and has been enhanced for high speed 
        /// </summary>
        public bool IsG4PlusEnhanced
        {
            get
            {
                // Unlike IsHighSpeedInstalled, this needs both a G4Plus type and the HighSpeedTest
                // bit.
                return ScannerTypeHelper.IsG4Plus(this.ScannerType) &&
                    (_scannerFeatures != null && (_scannerFeatures.GetFeatureValue<uint>("Hardware\\HardwareFeatures", 0) & (uint)HardwareFeatures.HighSpeedTest) != 0);
            }
        }
		#endregion

		public bool IsGaugingEngineAvailable
		{
			get
			{
				// Searches FeatureNames, not the AllFeatureNames list CheckForItem uses, for an
				// exact "GaugingEngine"; FirstOrDefault yields null when nothing matches.
				return _scannerFeatures != null && _scannerFeatures.FeatureNames.FirstOrDefault(s => s == "GaugingEngine") != null;
			}
		}

        public bool IsGEPartialScanProgressAvailable
        {
            get
            {
                bool unknown;
                // The checker's out flag is discarded and only its boolean result is returned.
                return FirmwareSupportChecker.IsGERequestPartialScanProgressAvailable(_scannerFeatures.FirmwareVersion, out unknown);
            }
        }

		#region Accessors

		public IScannerFeatures Features
		{ get { return _scannerFeatures; } }

		public ScannerType ScannerType
		{
			get
			{
				if (_scannerFeatures != null)
					return (ScannerType)_scannerFeatures.GetFeatureValue<int>("ScannerType", (int)ScannerType.Unknown);
				else
					return ScannerType.Unknown;
			}

			set
			{
				// Writes only when the value differs from what the getter reports; the cast
				// requires the features object to implement IScannerFeaturesInternal, otherwise it
				// throws InvalidCastException.
				if (ScannerType != value)
					((IScannerFeaturesInternal)_scannerFeatures).SetFeatureValue<int>("FirmwareVersion\\ScannerType", (int)value);
			}
		}

		public FirmwareVersion FirmwareVersion
		{
			get { return _scannerFeatures.FirmwareVersion; }
		}

		public bool IsHostNameKnown
		{
			get { return CheckForItem("HostName"); }
		}

		public string HostName
		{
			get
			{
				if (_scannerFeatures != null)
					return _scannerFeatures.GetFeatureValue<string>("HostName", "");
				else
					return "";
			}

			set
			{
				// With no features object the assignment is ignored.
				if (_scannerFeatures != null)
					((IScannerFeaturesInternal)_scannerFeatures).SetFeatureValue<string>("HostName", value);
			}
		}

		public bool IsScanningEngineAvailable
		{ get
			{
				try
				{
					if (_scannerFeatures == null)
						return false;

					// Read once before the switch because several cases share it.
					bool isHighSpeed = this.IsHighSpeedInstalled;

					bool res = false;
					switch(ScannerType)
					{
					case ScannerType.ScanArm1 : 
					// ScanArm1 falls through to ScanArm2: either type qualifies through high-speed
					// installation or through the AR2 scanning-engine license.
					case ScannerType.ScanArm2 : res = isHighSpeed || LRLicensing.CheckLicense(LRLicensing.FeatureId.AR2_ScanningEngine); break;
					// These types qualify only through high speed; every other type, including
					// Unknown, gets false.
					case ScannerType.ScanArm4 : case ScannerType.PolarIR1 : case ScannerType.Pipeoscope1 : case ScannerType.Pipeoscope2 : res = isHighSpeed; break;
					default: res = false; break;
					}
					return res;
				}
				catch (Exception e)
				{
					// Any exception raised in the try block is dismissed, and the property then
					// returns false.
					MError.Dismiss(e);
				}

				return false;
			}
		}

		public HomeResultCode HomeResultCode
		{
			// The stored uint is cast straight to HomeResultCode; an absent key gives
			// NotApplicable.
			get { return (HomeResultCode)_scannerFeatures.GetFeatureValue<uint>("HomeResult\\ResultCode", (uint)HomeResultCode.NotApplicable); }
		}

		#endregion Accessors

		#region private methods

		private bool CheckForItem(string item)
		{
			if (_scannerFeatures == null)
				return false;

			// string.Equals(string) is an ordinal, case-sensitive comparison, so only an exact
			// name counts; the loop returns on the first hit.
			foreach (string feature in _scannerFeatures.AllFeatureNames)
			{
				if (item.Equals(feature))
				{
					return true;
				}
			}
			return false;
		}

		#endregion private methods

		#region SFE 367 - network video setup

		public bool IsMCMDatabaseAvailable
		{
			get { return AlbeNex.LR.Core.FirmwareSupportChecker.IsMCMDatabaseAvailable(_scannerFeatures.FirmwareVersion); }
		}

		public bool IsAccelerometerPresent
		{
			get { return AlbeNex.LR.Core.FirmwareSupportChecker.IsAccelerometerPresent(_scannerFeatures.FirmwareVersion); }
		}

        public bool IsNetworkVideo
        {
            // Compares using FirmwareVersion's >= operator against a version built from
            // Pipeoscope1 and 10.0.0, so how differing scanner types compare depends on that
            // operator.
            get { return _scannerFeatures.FirmwareVersion >= new AlbeNex.LR.Core.FirmwareVersion(ScannerType.Pipeoscope1, 10, 0, 0, FirmwareReleaseType.Unknown); } 
        }
		#endregion

		/// <summary>
		/// Set only in the constructor and may be null.
		/// </summary>
		private IScannerFeatures _scannerFeatures;
	}
}
