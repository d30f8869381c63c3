namespace AlbeNex.LR.Core
{
    using AlbeNex.LR.Common;
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;


    /// <summary>
    /// Class to handle all of the firmware methods and comparisons
    /// standard version string looks like 'MVI 5.12.A Release'
    /// </summary>
    internal class FirmwareVersion : IComparable<FirmwareVersion>, ICloneable
    {
        private ScannerType _scannerType = ScannerType.Unknown;
        private uint _nMajorVer = 0;
        private uint _nMinorVer = 0;
        private uint _nRev = 0;
        private uint _nBuild = 0;
        private bool _localMods = false;
        private FirmwareReleaseType _type;
        /// <summary>
        /// DateTime.MinValue marks an unknown build date, and VersionLongStringWithDate then leaves
        /// the date out.
        /// </summary>
        private DateTime _buildDate = DateTime.MinValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareVersion"/> class.
        /// </summary>
        public FirmwareVersion()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareVersion"/> class.
        /// </summary>
        /// <param name="other">create from other</param>
        public FirmwareVersion(FirmwareVersion other)
        {
            // Every field is a value type, so the copy shares nothing with other.
            this._scannerType = other._scannerType;
            this._nMajorVer = other._nMajorVer;
            this._nMinorVer = other._nMinorVer;
            this._nRev = other._nRev;
            this._nBuild = other._nBuild;
            this._type = other._type;
            this._localMods = other._localMods;
            this._buildDate = other._buildDate;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareVersion"/> class.
        /// </summary>
        /// <param name="scanner">scanner type</param>
        /// <param name="major">major version</param>
        /// <param name="minor">minor version</param>
        /// <param name="rev">revision version</param>
        /// <param name="typ">release type</param>
        /// <remarks>Callers that name only a major (or major.minor.rev) threshold leave the rest at 0 and Release.</remarks>
        public FirmwareVersion(ScannerType scanner, uint major, uint minor = 0, uint rev = 0, FirmwareReleaseType typ = FirmwareReleaseType.Release)
        {
            this._scannerType = scanner;
            this._nMajorVer = major;
            this._nMinorVer = minor;
            this._nRev = rev;
            // Build 0 without local modifications makes this the lowest build of major.minor.rev.
            // Feature thresholds built this way compare against that lowest build.
            this._nBuild = 0;
            this._localMods = false;
            this._type = typ;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareVersion"/> class.
        /// </summary>
        /// <param name="scanner">scanner type</param>
        /// <param name="major">major version</param>
        /// <param name="minor">minor version</param>
        /// <param name="rev">revision version</param>
        /// <param name="build">build number</param>
        /// <param name="typ">release type</param>
        /// <param name="localMods">local modifications</param>
        /// <param name="buildDate">date of build</param>
        public FirmwareVersion(ScannerType scanner, uint major, uint minor, uint rev, uint build, FirmwareReleaseType typ, bool localMods, DateTime buildDate)
        {
            this._scannerType = scanner;
            this._nMajorVer = major;
            this._nMinorVer = minor;
            this._nRev = rev;
            this._nBuild = build;
            this._type = typ;
            this._localMods = localMods;
            this._buildDate = buildDate;
        }

        /// <summary>
        /// Gets the scanner type for the firmware
        /// </summary>
        public ScannerType ScannerType
        {
            get { return this._scannerType; }
        }

        /// <summary>
        /// Gets the major version number
        /// </summary>
        public uint Major
        {
            get { return this._nMajorVer; }
        }

        /// <summary>
        /// Gets the minor revision number
        /// </summary>
        public uint Minor
        {
            get { return this._nMinorVer; }
        }

        /// <summary>
        /// Gets the revision
        /// </summary>
        public uint Revision
        {
            get { return this._nRev; }
        }

        /// <summary>
        /// Gets build
        /// </summary>
        public uint Build
        {
            get { return this._nBuild; }
        }

        /// <summary>
        /// Gets the release type
        /// </summary>
        public FirmwareReleaseType ReleaseType
        {
            get { return this._type; }
        }

        /// <summary>
        /// Returns true if build contains unsubmitted modifications
        /// </summary>
        public bool LocalMods
        {
            get { return this._localMods; }
        }

        /// <summary>
        /// Gets the build date
        /// </summary>
        public DateTime BuildDate
        {
            get { return _buildDate; }
        }

        /// <summary>
        /// Gets own version as a string only
        /// </summary>
        public string VersionOnlyString
        {
            get { return string.Format("{0}.{1}.{2} ({3})", this.Major, this.Minor, this.Revision, this.ReleaseType.ToString()); }
        }

        /// <summary>
        /// Gets own version as a string including robot type
        /// </summary>
        public string VersionLongString
        {
            get { return string.Format("{0}.{1}.{2}.{3} ({4}{5})", this.Major, this.Minor, this.Revision, this.Build, this.ReleaseType.ToString(), this.LocalMods ? " + Local Modifications" : ""); }
        }

        /// <summary>
        /// Gets own version as a string including robot type
        /// </summary>
        public string VersionLongStringWithDate
        {
            get
            {
                if (BuildDate != DateTime.MinValue)
                {
                    // The custom format is fixed and does not depend on culture.
                    var dateStr = BuildDate.ToString("yyyy-MM-dd");
                    return string.Format("{0}.{1}.{2}.{3} ({4}{5}) ({6})", this.Major, this.Minor, this.Revision, this.Build, this.ReleaseType.ToString(), this.LocalMods ? " + Local Modifications" : "", dateStr);
                }
                else
                {
                    return this.VersionLongString;
                }
            }
        }

        /// <summary>
        /// Converts this object to a string
        /// </summary>
        /// <returns>this object as a string</returns>
        public override string ToString()
        {
            return this.ScannerType.ToString() + " " + this.VersionLongString;
        }

        /// <summary>
        /// Check to see if have the same value.
        /// </summary>
        /// <param name="obj">object to check</param>
        /// <returns>true if same</returns>
        public override bool Equals(object obj)
        {
            if (obj is FirmwareVersion)
            {
                // Equality follows CompareTo, so versions that differ only in scanner type or
                // release type are equal.
                return this == (FirmwareVersion)obj;
            }

            return false;
        }

        /// <summary>
        /// Get the hash code to check for equality
        /// </summary>
        /// <returns>hash code as int</returns>
        public override int GetHashCode()
        {
            return (int)this.Major
                ^ (int)this.Minor
                ^ (int)this.Revision
                ^ (int)this.Build;
        }

        /// <summary>
        /// Less then operator
        /// </summary>
        /// <param name="a">left arg</param>
        /// <param name="b">right arg</param>
        /// <returns>true if left less than right</returns>
        public static bool operator <(FirmwareVersion a, FirmwareVersion b)
        {
            // The ordering operators reject null with InvalidOperationException. By contrast, ==
            // and != treat two nulls as equal.
            if (object.Equals(a, null) || object.Equals(b, null))
            {
                throw new InvalidOperationException();
            }

            return a.CompareTo(b) < 0;
        }

        /// <summary>
        /// Less than or equal operator
        /// </summary>
        /// <param name="a">left arg</param>
        /// <param name="b">right arg</param>
        /// <returns>true if left less than or equal right</returns>
        public static bool operator <=(FirmwareVersion a, FirmwareVersion b)
        {
            if (object.Equals(a, null) || object.Equals(b, null))
            {
                throw new InvalidOperationException();
            }

            return a.CompareTo(b) <= 0;
        }

        /// <summary>
        /// Greater then operator
        /// </summary>
        /// <param name="a">left arg</param>
        /// <param name="b">right arg</param>
        /// <returns>true if left greater than right</returns>
        public static bool operator >(FirmwareVersion a, FirmwareVersion b)
        {
            if (object.Equals(a, null) || object.Equals(b, null))
            {
                throw new InvalidOperationException();
            }

            return a.CompareTo(b) > 0;
        }

        /// <summary>
        /// Greater than or equal operator
        /// </summary>
        /// <param name="a">left arg</param>
        /// <param name="b">right arg</param>
        /// <returns>true if left greater than or equal right</returns>
        public static bool operator >=(FirmwareVersion a, FirmwareVersion b)
        {
            if (object.Equals(a, null) || object.Equals(b, null))
            {
                throw new InvalidOperationException();
            }

            return a.CompareTo(b) >= 0;
        }

        /// <summary>
        /// Equals operator
        /// </summary>
        /// <param name="a">left arg</param>
        /// <param name="b">right arg</param>
        /// <returns>true if left equal right</returns>
        public static bool operator ==(FirmwareVersion a, FirmwareVersion b)
        {
            // Null is tested with object.Equals so the check does not call back into this
            // operator.
            if (object.Equals(a, null))
            {
                return object.Equals(b, null);
            }

            if (object.Equals(b, null))
            {
                return false;
            }

            return a.CompareTo(b) == 0;
        }

        /// <summary>
        /// Not equals operator
        /// </summary>
        /// <param name="a">left arg</param>
        /// <param name="b">right arg</param>
        /// <returns>true if left not equal right</returns>
        public static bool operator !=(FirmwareVersion a, FirmwareVersion b)
        {
            if (object.Equals(a, null))
            {
                return !object.Equals(b, null);
            }

            if (object.Equals(b, null))
            {
                return true;
            }

            return a.CompareTo(b) != 0;
        }

        /// <summary>
        /// Compare method to compare to firmware version
        /// </summary>
        /// <param name="other">other firmware version</param>
        /// <returns>-1 if this &lt; other, 0 if this == other, 1 if this &gt; other</returns>
        public int CompareTo(FirmwareVersion other)
        {
            if (object.Equals(other, null))
            {
                throw new InvalidOperationException();
            }

            int result = this.Major.CompareTo(other.Major);

            if (result != 0)
            {
                return result;
            }

            result = this.Minor.CompareTo(other.Minor);

            if (result != 0)
            {
                return result;
            }

            result = this.Revision.CompareTo(other.Revision);

            if (result != 0)
            {
                return result;
            }

            result = this.Build.CompareTo(other.Build);

            if (result != 0)
            {
                return result;
            }

            return this.LocalMods.CompareTo(other.LocalMods);
        }

        /// <summary>
        /// Duplicate this object.
        /// </summary>
        /// <returns>new object</returns>
        public object Clone()
        {
            return new FirmwareVersion(this);
        }

        /// <summary>
        /// Get the latest firmware version embeded as resources using only the major firmware version and scanner type
        /// </summary>
        /// <param name="scannerType">scanner type</param>
        /// <param name="majorFW">major firmware version</param>
        /// <returns>latest firmware version matching major firmware number</returns>
        public static FirmwareVersion LatestFirmwareVersion(ScannerType scannerType, uint majorFW)
        {
            try
            {
                // Matches resource names such as "AlbeNex.LR.Core.Resources.MVI 10.05.03
                // Release.cab", the form GetFirmwareBinary builds. uint.Parse turns "05" into 5.
                var regEx = new Regex(@".*MVI\s*(?<major>([0-9]+))\.(?<minor>([0-9]+))\.(?<revision>([0-9]+))\s*(?<release>((Alpha)|(Beta)|(Release)|(HotFix)|(Special)))\.cab");

                // Resources are listed from the assembly that defines AzElRangeQuality, the latest
                // minor and revision first.
                foreach (var manifestResourceName in typeof(AzElRangeQuality).Assembly.GetManifestResourceNames()
                    .OrderByDescending(n =>
                    {
                        var m = regEx.Match(n);
                        return m.Success ? (uint.Parse(m.Groups["minor"].Value), uint.Parse(m.Groups["revision"].Value)) : (0u, 0u);
                    }))
                {
                    var match = regEx.Match(manifestResourceName);
                    if (match.Success)
                    {
                        uint major = uint.Parse(match.Groups["major"].Value);
                        uint minor = uint.Parse(match.Groups["minor"].Value);
                        uint revision = uint.Parse(match.Groups["revision"].Value);
                        // Enum.Parse is case-sensitive here, so each release word in the pattern
                        // needs a FirmwareReleaseType member of exactly that name.
                        FirmwareReleaseType typ = (FirmwareReleaseType)Enum.Parse(typeof(FirmwareReleaseType), match.Groups["release"].Value);
                        // The first resource whose major number matches ends the search; the
                        // order above makes it the latest minor and revision.
                        if (major == majorFW)
                        {
                            // MV250 is reported as MV200. MV331, MV350 and MV351 are reported as
                            // MV330, and MV450 as MV430.
                            switch (scannerType)
                            {
                                case ScannerType.MV200:
                                case ScannerType.MV200_60M:
                                case ScannerType.MV250:
                                    if (majorFW != 5)
                                    {
                                        MError.Throw("MV2xx scanner type requires major firmware version 5");
                                    }

                                    return new FirmwareVersion(ScannerType.MV200, major, minor, revision, typ);
                                case ScannerType.MV330:
                                case ScannerType.MV350:
                                    if (majorFW != 6 && majorFW != 8 && majorFW != 9)
                                    {
                                        MError.Throw("MV3x0 scanner type requires major firmware version 6, 8 or 9 (FW 7.x.x should upgrade to 8 or 9)");
                                    }

                                    return new FirmwareVersion(ScannerType.MV330, major, minor, revision, typ);
                                case ScannerType.MV331:
                                case ScannerType.MV351:
                                    if (majorFW != 6 && majorFW != 8 && majorFW != 9)
                                    {
                                        MError.Throw("MV3x1 scanner type requires major firmware version 6, 8, or 9 (FW 7.x.x should upgrade to 8 or 9)");
                                    }

                                    return new FirmwareVersion(ScannerType.MV330, major, minor, revision, typ);
                                case ScannerType.MV430:
                                case ScannerType.MV450:
                                    if (majorFW != 6 && majorFW != 8 && majorFW != 9 && majorFW != 10)
                                    {
                                        MError.Throw("MV4x0 scanner type requires major firmware version 6, 8, 9 or 10 (FW 7.x.x should upgrade to 8, 9 or 10)");
                                    }

                                    return new FirmwareVersion(ScannerType.MV430, major, minor, revision, typ);
                            }

                            // Scanner types not listed above are rejected even when a resource
                            // matches.
                            MError.Throw("unknown scanner type. cannot search for FW");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors raised in the loop, including parse failures and the major-version
                // checks, go to MError.Cascade with the scanner type and major number. When no
                // resource matches, the fallback below has minor and revision 0 and Beta type.
                MError.Cascade(string.Format("Could not find firmware resource for scanner type '{0}' with major verion {1}", scannerType, majorFW), e);
            }

            // return default
            return new FirmwareVersion(scannerType, majorFW, 0, 0, FirmwareReleaseType.Beta);
        }

        /// <summary>
        /// Fetch the firmware binary file stream using 'FirmwareVersion'.
        /// </summary>
        /// <param name="fwVer">firmware version</param>
        /// <returns>firmware stream</returns>
        public static Stream GetFirmwareBinary(FirmwareVersion fwVer)
        {
            Stream fwBinaryStream = null;
            try
            {
                // Minor and revision are zero-padded to two digits and culture-invariant, so
                // 10.5.3 Release gives "AlbeNex.LR.Core.Resources.MVI 10.05.03 Release.cab". The
                // name must match the embedded resource exactly.
                string resource = string.Format("AlbeNex.LR.Core.Resources.MVI {0}.{1}.{2} {3}.cab", fwVer.Major.ToString(CultureInfo.InvariantCulture), fwVer.Minor.ToString("00", CultureInfo.InvariantCulture), fwVer.Revision.ToString("00", CultureInfo.InvariantCulture), fwVer.ReleaseType);
                // embedded resources within the assembly accessible via the following name
                fwBinaryStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resource);
                if (fwBinaryStream == null)
                {
                    MError.Throw("Requested FW Resource not found.", "name", resource);
                }
            }
            catch (Exception e)
            {
                MError.Cascade(string.Format("FW resource {0} could not be found", fwVer), e);
            }

            // The caller owns the returned stream and must dispose it.
            return fwBinaryStream;
        }
    }
}
