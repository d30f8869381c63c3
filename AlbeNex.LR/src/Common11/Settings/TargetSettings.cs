/*
 * Exposes per-target measurement settings as typed properties on small view classes, one per
 * configuration node, each built from an IConfigRoot handed straight to SettingsViewBase. Each
 * property reads through HelperGet and writes through HelperSet with a key string identical to the
 * property name. The descriptor attribute on each property carries its configuration path,
 * default, storage type, description, unit, a bracketed range or braced choice list, and two user
 * levels. Enum-valued settings are stored as their names in strings and mapped back to enum values
 * in the getter, with a fixed fallback when the stored text does not match. The classes share no
 * state with one another and need no call order beyond construction.
 */
using System;
using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.Common11.Settings
{
    /// <summary>
    /// Provides an advanced settings interface for the matte sphere target.
    /// </summary>
    [ConfigNodeDescriptor(
        "Application/Targets/Matte Sphere",
        "Advanced settings for the Matte Sphere target")]
    class SettingsViewTargetMatteSphere : SettingsViewBase
    {
        /// <summary>
        /// The class holds no fields of its own, so every value below lives behind the root given
        /// to the base class and is reached only through the base helpers.
        /// </summary>
        public SettingsViewTargetMatteSphere(IConfigRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// Scan pattern when measuring a matte sphere
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Matte Sphere/Scan Pattern",
            "Star",
            typeof(String),
            "Scan pattern when measuring a matte sphere",
            UnitType.None,
            "{Star|W}",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public MatteSphereTargetScanPattern ScanPattern
        {
            // The enum is stored as text, so the getter maps it back with an exact, case-sensitive
            // string comparison. Only "Star" yields Star. Any other stored text, including "W",
            // "star" or null, falls through to W.
            get
            {
                if (HelperGet<String>("ScanPattern") == "Star")
                    return MatteSphereTargetScanPattern.Star;
                else
                    return MatteSphereTargetScanPattern.W;
            }
            // The enum name is stored, so Star is written as "Star", which the getter matches
            // exactly. Any other member is written under its own name and reads back as W.
            set
            {
                HelperSet<String>(value.ToString(), "ScanPattern");
            }
        }

        /// <summary>
        /// The braced list names the two allowed text values. The default "Elevation" is the same
        /// literal the getter compares against, so a fresh entry reads as Elevation.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Matte Sphere/W-Scan Direction",
            "Elevation",
            typeof(String),
            "Direction of W-Scan",
            UnitType.None,
            "{Elevation|Azimuth}",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public MatteSphereTargetWscanDirection WscanDirection
        {
            get
            {
                // Only the exact text "Elevation" maps to Elevation. Null, empty or differently
                // cased text reads as Azimuth, which is not the descriptor's default.
                if (HelperGet<String>("WscanDirection") == "Elevation")
                    return MatteSphereTargetWscanDirection.Elevation;
                else
                    return MatteSphereTargetWscanDirection.Azimuth;
            }
            set
            {
                // Storing value.ToString() writes the member name, for example "Azimuth", keeping
                // the text in the set the getter recognises.
                HelperSet<String>(value.ToString(), "WscanDirection");
            }
        }

        /// <summary>
        /// The value is a unitless multiplier on the sphere diameter. With the default 0.75, a
        /// sphere of diameter 10 gives a scan size of 7.5 in the same length unit. The bracketed
        /// range allows 0.1 to 2.0 times the diameter.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Matte Sphere/Box Dimension Ratio",
            0.75,
            typeof(Double),
            "Ratio of the scan size relative to the sphere diameter",
            UnitType.None,
            "[0.1,2.0]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public double BoxDimensionRatio
        {
            get
            {
                // The value comes back exactly as stored. Nothing here clamps it to the descriptor
                // range, so any limit has to be enforced where the descriptor is read.
                return HelperGet<Double>("BoxDimensionRatio");
            }
            set
            {
                HelperSet<Double>(value, "BoxDimensionRatio");
            }
        }

        /// <summary>
        /// The default of 9 lines lies inside the inclusive range of 1 to 100 given in the bracket
        /// string.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Matte Sphere/Number of Scan Lines",
            9,
            typeof(Int32),
            "Number of scan lines",
            UnitType.None,
            "[1,100]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public int NumberOfScanLines
        {
            get
            {
                // The integer comes back as stored, with no range check in this accessor.
                return HelperGet<Int32>("NumberOfScanLines");
            }
            set
            {
                HelperSet<Int32>(value, "NumberOfScanLines");
            }
        }

        /// <summary>
        /// The count is approximate and per line. With the defaults, 9 lines of about 190 points
        /// give roughly 1710 points per sphere scan. The range allows 10 to 5000 points per line.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Matte Sphere/Number of Scan Points",
            190,
            typeof(Int32),
            "Approximate number of scan points per scan line",
            UnitType.None,
            "[10,5000]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public int NumberOfScanPoints
        {
            get
            {
                // The stored integer is returned unchanged. The approximation mentioned in the
                // descriptor is left to whatever consumes this value.
                return HelperGet<Int32>("NumberOfScanPoints");
            }
            set
            {
                HelperSet<Int32>(value, "NumberOfScanPoints");
            }
        }

        /// <summary>
        /// The same quality threshold entry, with default 75.0, unit Decibel and range 0 to 255, is
        /// declared separately in each target class under that target's own path.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Matte Sphere/Scan Quality Threshold",
            75.0,
            typeof(Double),
            "Quality threshold for scan points",
            UnitType.Decibel,
            "[0,255]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public double ScanQualityThreshold
        {
            get
            {
                // The double comes back as stored. The range 0 to 255 is carried only by the
                // descriptor.
                return HelperGet<Double>("ScanQualityThreshold");
            }
            set
            {
                HelperSet<Double>(value, "ScanQualityThreshold");
            }
        }

        /// <summary>
        /// The default 0.00005 equals 50e-6, twice the lower bound 25e-6 and a fifth of the upper
        /// bound 250e-6. This range is far narrower than the 0.000001 to 0.01 used for the scan
        /// point spacing of the other targets.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Matte Sphere/Point Spacing",
            0.00005,
            typeof(Double),
            "Point Spacing",
            UnitType.Linear,
            "[25e-6,250e-6]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public double PointSpacing
        {
            get
            {
                // The value is returned unchanged in the linear unit declared by the descriptor.
                return HelperGet<Double>("PointSpacing");
            }
            set
            {
                HelperSet<Double>(value, "PointSpacing");
            }
        }

    }

    /// <summary>
    /// Provides an advanced settings interface for the polygon target.
    /// </summary>
    [ConfigNodeDescriptor(
        "Application/Targets/Polygon",
        "Advanced settings for the Polygon target")]
    class SettingsViewTargetPolygon : SettingsViewBase
    {
        /// <summary>
        /// Like the other views, this one only forwards the root to the base class and keeps no
        /// state of its own.
        /// </summary>
        public SettingsViewTargetPolygon(IConfigRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// The clearance entry, with default 0.005 and range 0.000010 to 0.10, has the same default
        /// and range as the rectangle and slot clearance entries.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Polygon/Clearance Zone",
            0.005,
            typeof(Double),
            "Clearance zone to scan around the polygon",
            UnitType.Linear,
            "[0.000010,0.10]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public double ClearanceZone
        {
            get
            {
                return HelperGet<Double>("ClearanceZone");
            }
            set
            {
                HelperSet<Double>(value, "ClearanceZone");
            }
        }

        /// <summary>
        /// The path ends in "Number of Scan Lines", while the property and the helper key are
        /// ScansPerSide. These are independent strings, so renaming one does not carry over to the
        /// other. The minimum of 3 is higher than the rectangle's 2 and the slot's 1.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Polygon/Number of Scan Lines",
            4,
            typeof(Int32),
            "Number of scan lines",
            UnitType.None,
            "[3,100]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public int ScansPerSide
        {
            get
            {
                // The integer key "ScansPerSide" is used by both accessors, so both must change
                // together if the key is renamed.
                return HelperGet<Int32>("ScansPerSide");
            }
            set
            {
                HelperSet<Int32>(value, "ScansPerSide");
            }
        }

        /// <summary>
        /// The default 0.0001 is 100 times the lower bound 0.000001 and a hundredth of the upper
        /// bound 0.01. The rectangle, slot and stud entries use the same default and range.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Polygon/Scan Point Spacing",
            0.0001,
            typeof(Double),
            "Point spacing used when scanning a polygon",
            UnitType.Linear,
            "[0.000001,0.01]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public double ScanPointSpacing
        {
            get
            {
                // The spacing is returned as stored, with no conversion between the linear unit
                // and other units.
                return HelperGet<Double>("ScanPointSpacing");
            }
            set
            {
                HelperSet<Double>(value, "ScanPointSpacing");
            }
        }

        /// <summary>
        /// This is the polygon's own threshold entry, with the same default 75.0, Decibel unit and
        /// 0 to 255 range as the other targets.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Polygon/Scan Quality Threshold",
            75.0,
            typeof(Double),
            "Quality threshold for scan points",
            UnitType.Decibel,
            "[0,255]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public double ScanQualityThreshold
        {
            get
            {
                // The threshold is returned unchanged, as in every other target class in this
                // file.
                return HelperGet<Double>("ScanQualityThreshold");
            }
            set
            {
                HelperSet<Double>(value, "ScanQualityThreshold");
            }
        }

    }

    /// <summary>
    /// Provides an advanced settings interface for the rectangle target.
    /// </summary>
    [ConfigNodeDescriptor(
        "Application/Targets/Rectangle",
        "Advanced settings for the Rectangle target")]
    class SettingsViewTargetRectangle : SettingsViewBase
    {
        /// <summary>
        /// The constructor forwards the root to the base class. Values live behind that root and
        /// not in this object.
        /// </summary>
        public SettingsViewTargetRectangle(IConfigRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// The default 0.005 and range 0.000010 to 0.10 match the polygon and slot clearance
        /// entries.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Rectangle/Clearance Zone",
            0.005,
            typeof(Double),
            "Clearance zone to scan around the rectangle",
            UnitType.Linear,
            "[0.000010,0.10]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public double ClearanceZone
        {
            get
            {
                return HelperGet<Double>("ClearanceZone");
            }
            set
            {
                HelperSet<Double>(value, "ClearanceZone");
            }
        }

        /// <summary>
        /// Here the path, "Scan Passes Per Side", and the key, "ScanPassesPerSide", agree. The
        /// minimum of 2 passes per side differs from the polygon's 3 and the slot side minimum of
        /// 0.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Rectangle/Scan Passes Per Side",
            4,
            typeof(Int32),
            "Scan lines per side",
            UnitType.None,
            "[2,100]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public int ScanPassesPerSide
        {
            get
            {
                // The integer is returned as stored. The 2 to 100 limit lives only in the
                // descriptor.
                return HelperGet<Int32>("ScanPassesPerSide");
            }
            set
            {
                HelperSet<Int32>(value, "ScanPassesPerSide");
            }
        }

        /// <summary>
        /// The default 0.0001 sits inside the range 0.000001 to 0.01, the same as the polygon, slot
        /// and stud spacing entries.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Rectangle/Scan Point Spacing",
            0.0001,
            typeof(Double),
            "Point spacing used when scanning a rectangle",
            UnitType.Linear,
            "[0.000001,0.01]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public double ScanPointSpacing
        {
            get
            {
                // The spacing is returned unchanged in the declared linear unit.
                return HelperGet<Double>("ScanPointSpacing");
            }
            set
            {
                HelperSet<Double>(value, "ScanPointSpacing");
            }
        }

        /// <summary>
        /// This is the rectangle's own quality threshold, with default 75.0 in a 0 to 255 Decibel
        /// range.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Rectangle/Scan Quality Threshold",
            75.0,
            typeof(Double),
            "Quality threshold for scan points",
            UnitType.Decibel,
            "[0,255]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public double ScanQualityThreshold
        {
            get
            {
                // The double is read back with no clamping or conversion.
                return HelperGet<Double>("ScanQualityThreshold");
            }
            set
            {
                HelperSet<Double>(value, "ScanQualityThreshold");
            }
        }
    }

    /// <summary>
    /// Provides a grouping node for target settings.
    /// </summary>
    [ConfigNodeDescriptor(
        "Application/Targets",
        "Settings for measurement targets")]
    class SettingsViewTargets : SettingsViewBase
    {
        /// <summary>
        /// The node path "Application/Targets" is the prefix of every other node path in this file.
        /// This view adds the settings that apply to all targets rather than to one shape.
        /// </summary>
        public SettingsViewTargets(IConfigRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// The braced list names the five member names the setter can write. The default text
        /// "Balanced" matches the getter's fallback, so an unset or unreadable entry and the
        /// default agree.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Default Measurement Mode",
            "Balanced",
            typeof(String),
            "Default measurement mode",
            UnitType.None,
            "{FastFeature|OptimizedFeature|FastScan|OptimizedScan|Balanced}",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public MeasurementModeType DefaultMeasurementMode
        {
            get 
            {
                // The mode is stored as text and parsed back into the enum here.
                String modeType = HelperGet<String>("DefaultMeasurementMode");
                Object resultMode = MeasurementModeType.Balanced;
                // The non-generic Enum.TryParse overload used here is case-sensitive, and it also
                // accepts numeric text. "OptimizedScan" parses to that member, "balanced" fails,
                // and "3" succeeds as the enum value 3 whether or not a member has that value.
                if (Enum.TryParse(typeof(MeasurementModeType), modeType, out resultMode))
                {
                    return (MeasurementModeType)resultMode;
                }
                // Any text that does not parse, such as null, empty or wrongly cased text, reads
                // as Balanced.
                return MeasurementModeType.Balanced;
            }
            set 
            {
                // The member name is written, for example "FastScan", which TryParse reads
                // straight back to the same member.
                HelperSet<String>(value.ToString(), "DefaultMeasurementMode");
            }
        }

        /// <summary>
        /// Unlike most entries, which use Normal for both user levels, the first user level here is
        /// Developer. The empty range string reflects that a bool has no range.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Save Dated GE Scan Logs",
            false,
            typeof(bool),
            "Keep a separate, dated LastGeScan/LastGeScanRaw log per scan instead of overwriting them each time",
            UnitType.None,
            "",
            UserLevel.Developer,
            UserLevel.Normal,
            "")]
        public bool SaveDatedGeScanLogs
        {
            get
            {
                // The flag is returned as stored. Its default, false, comes from the descriptor.
                return HelperGet<bool>("SaveDatedGeScanLogs");
            }
            set
            {
                HelperSet<bool>(value, "SaveDatedGeScanLogs");
            }
        }

        /// <summary>
        /// The descriptor's default text is "Robust", and the first user level is Service, which
        /// differs from the Normal used by most entries.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Advanced Filter Mode",
            "Robust",
            typeof(String),
            "Selects the scan-point filtering pipeline: the original AdvancedFilter, or the newer Robust filter",
            UnitType.None,
            "{Original|Robust}",
            UserLevel.Service,
            UserLevel.Normal,
            "")]
        public AdvancedFilterMode AdvancedFilterMode
        {
            get
            {
                // The filter mode is kept as text and parsed on every read.
                String modeType = HelperGet<String>("AdvancedFilterMode");
                // AdvancedFilterMode names both this property and its enum type. Where member
                // access, typeof or a cast needs a type, C# resolves the name to the enum.
                Object resultMode = AdvancedFilterMode.Original;
                // The parse is case-sensitive and accepts numeric text, so "Robust" maps to Robust
                // while "robust" fails and falls through.
                if (Enum.TryParse(typeof(AdvancedFilterMode), modeType, out resultMode))
                {
                    return (AdvancedFilterMode)resultMode;
                }
                // The fallback is Original, not the descriptor's default Robust. Unreadable or
                // missing text reads as Original, while an entry holding the default text "Robust"
                // reads as Robust.
                return AdvancedFilterMode.Original;
            }
            set
            {
                // The member name is written, so Original and Robust round-trip through the
                // case-sensitive parse above.
                HelperSet<String>(value.ToString(), "AdvancedFilterMode");
            }
        }
    }

    /// <summary>
    /// Provides an advanced settings interface for the slot target.
    /// </summary>
    [ConfigNodeDescriptor(
        "Application/Targets/Slot",
        "Advanced settings for the Slot target")]
    class SettingsViewTargetSlot : SettingsViewBase
    {
        /// <summary>
        /// The constructor forwards the root to the base class, and this view keeps no state of its
        /// own.
        /// </summary>
        public SettingsViewTargetSlot(IConfigRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// The slot clearance entry has the same default, 0.005, and the same range, 0.000010 to
        /// 0.10, as the polygon and rectangle entries.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Slot/Clearance Zone",
            0.005,
            typeof(Double),
            "Clearance zone to scan around the slot",
            UnitType.Linear,
            "[0.000010,0.10]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public double ClearanceZone
        {
            get
            {
                return HelperGet<Double>("ClearanceZone");
            }
            set
            {
                HelperSet<Double>(value, "ClearanceZone");
            }
        }

        /// <summary>
        /// Arcs need at least 1 pass under this range, with a default of 4.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Slot/Scan Passes Per Arc",
            4,
            typeof(Int32),
            "Scan lines per arc",
            UnitType.None,
            "[1,100]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public int ScanPassesPerArc
        {
            get
            {
                // The integer is returned as stored, with no lower-bound check in the accessor.
                return HelperGet<Int32>("ScanPassesPerArc");
            }
            set
            {
                HelperSet<Int32>(value, "ScanPassesPerArc");
            }
        }

        /// <summary>
        /// Zero is both the default and the lower bound here, so by default no passes are set for
        /// the slot's sides. This differs from the rectangle, whose side minimum is 2.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Slot/Scan Passes Per Side",
            0,
            typeof(Int32),
            "Scan lines per side",
            UnitType.None,
            "[0,100]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public int ScanPassesPerSide
        {
            get
            {
                // A stored 0 comes back as 0. Code consuming this value must allow a slot with no
                // side passes.
                return HelperGet<Int32>("ScanPassesPerSide");
            }
            set
            {
                HelperSet<Int32>(value, "ScanPassesPerSide");
            }
        }

        /// <summary>
        /// The default 0.0001 and range 0.000001 to 0.01 match the other targets' point spacing
        /// entries.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Slot/Scan Point Spacing",
            0.0001,
            typeof(Double),
            "Point spacing used when scanning a slot",
            UnitType.Linear,
            "[0.000001,0.01]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public double ScanPointSpacing
        {
            get
            {
                // The spacing is returned unchanged.
                return HelperGet<Double>("ScanPointSpacing");
            }
            set
            {
                HelperSet<Double>(value, "ScanPointSpacing");
            }
        }

        /// <summary>
        /// This is the slot's own threshold entry, with default 75.0 and range 0 to 255 in the
        /// Decibel unit.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Slot/Scan Quality Threshold",
            75.0,
            typeof(Double),
            "Quality threshold for scan points",
            UnitType.Decibel,
            "[0,255]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public double ScanQualityThreshold
        {
            get
            {
                // The threshold is read back as stored.
                return HelperGet<Double>("ScanQualityThreshold");
            }
            set
            {
                HelperSet<Double>(value, "ScanQualityThreshold");
            }
        }
    }

    /// <summary>
    /// Provides a simple settings interface for controlling snapshot settings for GE targets.
    /// </summary>
    [ConfigNodeDescriptor(
        "Application/Targets/Snapshots",
        "Settings for capturing video snapshots per GE target")]
    class SettingsViewTargetSnapshots : SettingsViewBase
    {
        /// <summary>
        /// The constructor only forwards the root. The three snapshot settings below are stored
        /// behind it.
        /// </summary>
        public SettingsViewTargetSnapshots(IConfigRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// The default false means no snapshot is taken unless this is enabled. The empty range
        /// string fits a Boolean.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Snapshots/Capture Snapshot Per Feature",
            false,
            typeof(Boolean),
            "Capture a video snapshot at the beginning of each GE target scan",
            UnitType.None,
            "",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public bool CaptureSnapshotPerFeature
        {
            // The getter and setter are written on one line each but follow the same keyed helper
            // pattern as the other properties.
            get { return HelperGet<Boolean>("CaptureSnapshotPerFeature"); }
            set { HelperSet<Boolean>(value, "CaptureSnapshotPerFeature"); }
        }

        /// <summary>
        /// Per the description, 1.0 keeps the whole image and 0.5 crops it by half. The lower bound
        /// 0.01 keeps the factor above zero.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Snapshots/Crop Factor",
            1.0,
            typeof(Double),
            "Crop factor applied to each GE snapshot image (1.0 = no crop, 0.5 = 50% crop, etc)",
            UnitType.None,
            "[0.01,1.0]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public double CropFactor
        {
            // The factor is returned as stored. Whatever applies the crop is responsible for using
            // it within 0.01 to 1.0.
            get { return HelperGet<Double>("CropFactor"); }
            set { HelperSet<Double>(value, "CropFactor"); }
        }

        /// <summary>
        /// The value is in seconds even though the unit is declared as None. The default 0.25 lies
        /// inside the range 0 to 1.0, so a pause of at most one second is allowed.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Snapshots/Pre-Snapshot Settle Time",
            0.25,
            typeof(Double),
            "Time in seconds to pause before capturing each GE snapshot",
            UnitType.None,
            "[0,1.0]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public double PreSnapshotSettleTime
        {
            // The pause length is returned unchanged, in seconds.
            get { return HelperGet<Double>("PreSnapshotSettleTime"); }
            set { HelperSet<Double>(value, "PreSnapshotSettleTime"); }
        }
    }

    /// <summary>
    /// Provides an advanced settings interface for the stud target.
    /// </summary>
    [ConfigNodeDescriptor(
        "Application/Targets/Stud",
        "Advanced settings for the stud target")]
    class SettingsViewTargetStud : SettingsViewBase
    {
        /// <summary>
        /// The constructor forwards the root to the base class and keeps no state in the stud view
        /// itself.
        /// </summary>
        public SettingsViewTargetStud(IConfigRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// The default false leaves the cylinder axis free during fitting.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Stud/Fix Axis",
            false,
            typeof(Boolean),
            "Fix the cylinder axis during fitting",
            UnitType.None,
            "",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public bool FixAxis
        {
            get
            {
                // The flag is read as stored, with false as the descriptor default.
                return HelperGet<Boolean>("FixAxis");
            }
            set
            {
                HelperSet<Boolean>(value, "FixAxis");
            }
        }

        /// <summary>
        /// The default false leaves the cylinder radius free during fitting, independently of the
        /// axis flag.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Stud/Fix Radius",
            false,
            typeof(Boolean),
            "Fix the cylinder radius during fitting",
            UnitType.None,
            "",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public bool FixRadius
        {
            get
            {
                // The flag is returned as stored.
                return HelperGet<Boolean>("FixRadius");
            }
            set
            {
                HelperSet<Boolean>(value, "FixRadius");
            }
        }

        /// <summary>
        /// The default 0.0001 and range 0.000001 to 0.01 match the other targets' spacing entries.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Stud/Scan Point Spacing",
            0.0001,
            typeof(Double),
            "Point spacing used when scanning a stud",
            UnitType.Linear,
            "[0.000001,0.01]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public double ScanPointSpacing
        {
            get
            {
                // The spacing is returned unchanged.
                return HelperGet<Double>("ScanPointSpacing");
            }
            set
            {
                HelperSet<Double>(value, "ScanPointSpacing");
            }
        }

        /// <summary>
        /// The default 0.0005 is five times the default point spacing of 0.0001, and both share the
        /// range 0.000001 to 0.01.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Stud/Scan Line Spacing",
            0.0005,
            typeof(Double),
            "Point spacing used when scanning a stud",
            UnitType.Linear,
            "[0.000001,0.01]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public double ScanLineSpacing
        {
            get
            {
                // The line spacing is read under its own key, separate from the point spacing key.
                return HelperGet<Double>("ScanLineSpacing");
            }
            set
            {
                HelperSet<Double>(value, "ScanLineSpacing");
            }
        }

        /// <summary>
        /// This is the stud's own threshold entry, with default 75.0 and a 0 to 255 Decibel range.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Stud/Scan Quality Threshold",
            75.0,
            typeof(Double),
            "Quality threshold for scan points",
            UnitType.Decibel,
            "[0,255]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public double ScanQualityThreshold
        {
            get
            {
                // The threshold is returned as stored.
                return HelperGet<Double>("ScanQualityThreshold");
            }
            set
            {
                HelperSet<Double>(value, "ScanQualityThreshold");
            }
        }

        /// <summary>
        /// The default radius tolerance of 0.005 is five times the default plane tolerance of
        /// 0.001. Both share the range 0.000001 to 1.0.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Stud/Radius Tolerance",
            0.005,
            typeof(Double),
            "The tolerance of the radius of the cylinder",
            UnitType.Linear,
            "[0.000001,1.0]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public double RadiusTolerance
        {
            get
            {
                // The tolerance is returned unchanged in the declared linear unit.
                return HelperGet<Double>("RadiusTolerance");
            }
            set
            {
                HelperSet<Double>(value, "RadiusTolerance");
            }
        }

        /// <summary>
        /// This tolerance applies to distance from the base plane rather than to radius, and its
        /// default of 0.001 is tighter.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Stud/Plane Tolerance",
            0.001,
            typeof(Double),
            "The tolerance of the distance from the base plane",
            UnitType.Linear,
            "[0.000001,1.0]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public double PlaneTolerance
        {
            get
            {
                // The value is read as stored, with no clamping to the descriptor range.
                return HelperGet<Double>("PlaneTolerance");
            }
            set
            {
                HelperSet<Double>(value, "PlaneTolerance");
            }
        }
    }

    /// <summary>
    /// Provides an advanced settings interface for the surface point target.
    /// </summary>
    [ConfigNodeDescriptor(
        "Application/Targets/Surface Point",
        "Advanced settings for the SurfacePoint target")]
    class SettingsViewTargetSurfacePoint : SettingsViewBase
    {
        /// <summary>
        /// The constructor forwards the root. The three surface point settings are stored behind
        /// it.
        /// </summary>
        public SettingsViewTargetSurfacePoint(IConfigRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// The default of 100 points sits near the bottom of the 10 to 1000000 range, and the count
        /// is approximate.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Surface Point/Number of Points",
            100,
            typeof(Int32),
            "Approx. number of points in the W-scan",
            UnitType.None,
            "[10,1000000]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public int NumberOfPoints
        {
            get
            {
                // The integer is returned unchanged.
                return HelperGet<Int32>("NumberOfPoints");
            }
            set
            {
                HelperSet<Int32>(value, "NumberOfPoints");
            }
        }

        /// <summary>
        /// The value is in seconds although the unit is declared as None. The default 0.1 lies
        /// within 0.0 to 1.0.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Surface Point/Settle Time",
            0.1,
            typeof(Double),
            "Time to wait (in seconds) before capturing the scan points",
            UnitType.None,
            "[0.0,1.0]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public double SettleTime
        {
            get
            {
                // The wait time is returned as stored.
                return HelperGet<Double>("SettleTime");
            }
            set
            {
                HelperSet<Double>(value, "SettleTime");
            }
        }

        /// <summary>
        /// This is the surface point's own threshold entry, with default 75.0 in a 0 to 255 Decibel
        /// range.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/Surface Point/Scan Quality Threshold",
            75.0,
            typeof(Double),
            "Quality threshold for scan points",
            UnitType.Decibel,
            "[0,255]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public double ScanQualityThreshold
        {
            get
            {
                // The threshold is read back unchanged.
                return HelperGet<Double>("ScanQualityThreshold");
            }
            set
            {
                HelperSet<Double>(value, "ScanQualityThreshold");
            }
        }
    }

    /// <summary>
    /// Provides an advanced settings interface for the SVI target.
    /// </summary>
    [ConfigNodeDescriptor(
        "Application/Targets/SVI",
        "Advanced settings for the SVI target")]
    class SettingsViewTargetSvi : SettingsViewBase
    {
        /// <summary>
        /// The constructor forwards the root, and this view holds no state of its own.
        /// </summary>
        public SettingsViewTargetSvi(IConfigRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// The default box size of 0.003 equals the default distance threshold below, and both use
        /// the range 0.000050 to 0.1.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/SVI/Box Dimension",
            0.003,
            typeof(Double),
            "Scan box dimension",
            UnitType.Linear,
            "[0.000050,0.1]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public double BoxDimension
        {
            get
            {
                // The dimension is returned as stored.
                return HelperGet<Double>("BoxDimension");
            }
            set
            {
                HelperSet<Double>(value, "BoxDimension");
            }
        }

        /// <summary>
        /// The minimum here is 40, compared with 10 for the surface point target. The defaults
        /// spread about 200 points across 4 scan lines.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/SVI/Number of Points",
            200,
            typeof(Int32),
            "Approx. number of points in the W-scan",
            UnitType.None,
            "[40,1000000]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public int NumberOfPoints
        {
            get
            {
                // The approximate point count is returned unchanged.
                return HelperGet<Int32>("NumberOfPoints");
            }
            set
            {
                HelperSet<Int32>(value, "NumberOfPoints");
            }
        }

        /// <summary>
        /// At least 2 lines are required. With the minimum of 40 points, that still leaves about 20
        /// points per line if they are split evenly.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/SVI/Number of Scan Lines",
            4,
            typeof(Int32),
            "Number of scan lines in the W-scan",
            UnitType.None,
            "[2,100]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public int NumberOfScanLines
        {
            get
            {
                // The line count is returned as stored.
                return HelperGet<Int32>("NumberOfScanLines");
            }
            set
            {
                HelperSet<Int32>(value, "NumberOfScanLines");
            }
        }

        /// <summary>
        /// This is the SVI target's own threshold entry, with default 75.0 and range 0 to 255 in
        /// the Decibel unit.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/SVI/Scan Quality Threshold",
            75.0,
            typeof(Double),
            "Quality threshold for scan points",
            UnitType.Decibel,
            "[0,255]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public double ScanQualityThreshold
        {
            get
            {
                // The threshold is read back unchanged.
                return HelperGet<Double>("ScanQualityThreshold");
            }
            set
            {
                HelperSet<Double>(value, "ScanQualityThreshold");
            }
        }

        /// <summary>
        /// The threshold bounds the distance between a measured point and the nominal line-plane
        /// intercept. Its default and range match the box dimension entry: 0.003 within 0.000050 to
        /// 0.1.
        /// </summary>
        [ConfigEntryDescriptor(
            "Application/Targets/SVI/Distance Threshold",
            0.003,
            typeof(Double),
            "Distance threshold between the measured point and the nominal line-plane intercept.",
            UnitType.Linear,
            "[0.000050,0.1]",
            UserLevel.Normal,
            UserLevel.Normal,
            "")]
        public double DistanceThreshold
        {
            get
            {
                // The threshold is returned as stored, in the declared linear unit.
                return HelperGet<Double>("DistanceThreshold");
            }
            set
            {
                HelperSet<Double>(value, "DistanceThreshold");
            }
        }
    }
}
