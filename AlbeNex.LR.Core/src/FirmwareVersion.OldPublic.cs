using System;

namespace AlbeNex.LR.Core
{
    /// <summary>FirmwareVersion is a immutable type that describes the firmware version of a scanner.
    ///     Firmware version information contains:
    ///         major      - the major rev
    ///         minor      - the minor rev
    ///         rev        - the revision
    ///         typ        - the release type
    ///
    ///     This object type supports all comparison operators and can be compared
    ///         to other FirmwareVersion objects.
    /// </summary>
    /// <remarks>
    ///     There if a difference between this type and a standard IComparable type.  <see cref="CompareTo"/> will
    ///     return a positive value meaning this type is considered newer than the specified type.
    /// </remarks>
    public class FirmwareVersion : IComparable<FirmwareVersion>, ICloneable
    {
        // Member data
        private uint _nMajorVer;
        /// <summary>
        /// Fields are set only in constructors, so an instance never changes after it is built.
        /// </summary>
        private uint _nMinorVer;
        private uint _nRev;
        private FirmwareReleaseType _type;
        /// <summary>
        /// Defaults to Unknown, so the parameterless constructor gives an Unknown 0.0.0 version
        /// with release type zero.
        /// </summary>
        private ScannerType _scannerType = ScannerType.Unknown;

        /// <summary>Constructor that creates a invalid firmware version.
        /// </summary>
        public FirmwareVersion()
        {
        }

        /// <summary>Copy constructor used internally to create clones that are immutable.</summary>
        /// <param name="other">Object to copy from.</param>
        public FirmwareVersion(FirmwareVersion other)
        {
            _scannerType = other._scannerType;
            _nMajorVer = other._nMajorVer;
            _nMinorVer = other._nMinorVer;
            _nRev = other._nRev;
            _type = other._type;
        }

        /// <summary>Constructor to create a valid firmware version. The values supplies are used to create this immutable type.
        /// <param name="major">Major revision.</param>
        /// <param name="minor">Minor revision.</param>
        /// <param name="rev">Revision.</param>
        /// <param name="typ">Release type.</param>
        /// </summary>
        public FirmwareVersion(ScannerType scanner, uint major, uint minor, uint rev, FirmwareReleaseType typ)
        {
            _scannerType = scanner;
            _nMajorVer = major;
            _nMinorVer = minor;
            _nRev = rev;
            _type = typ;
        }

        /// <summary>Gets the scanner type.</summary>
        public ScannerType ScannerType
        {
            get
            {
                return _scannerType;
            }
        }

        ///<summary>Gets the major revision.</summary>
        public uint Major
        {
            get
            {
                return _nMajorVer;
            }
        }

        /// <summary>Gets the minor revision.</summary>
        public uint Minor
        {
            get
            {
                return _nMinorVer;
            }
        }

        /// <summary>Gets the revision.</summary>
        public uint Revision
        {
            get
            {
                return _nRev;
            }
        }

        /// <summary>Gets the release type.</summary>
        public FirmwareReleaseType ReleaseType
        {
            get
            {
                return _type;
            }
        }

        /// <summary>Return a string representation of the version info.
        /// </summary>
        /// <returns>String format: [scanner] [major].[minor].[rev] ([type])
        /// </returns>
        public override string ToString()
        {
            return string.Format("{0} {1}.{2}.{3} ({4})", ScannerType.ToString(), Major, Minor, Revision, ReleaseType.ToString());
        }

        public override bool Equals(object obj)
        {
            // Equality goes through CompareTo, so it covers the scanner type and release type as
            // well as the three numbers.
            return obj is FirmwareVersion && this == (FirmwareVersion)obj;
        }

        public override int GetHashCode()
        {
            // XOR of the same fields used by equality keeps equal versions at equal hash codes;
            // swapping values, as 1.2 against 2.1, gives the same hash.
            return (int)ScannerType ^ (int)Major ^ (int)Minor ^ (int)Revision ^ (int)ReleaseType;
        }

        /// <summary>Compare two FirmwareVersion objects.</summary>
        /// <param name="a">The first firmware object to compare.</param>
        /// <param name="b">The second firmware object to compare.</param>
        /// <returns>If a less than b, return true, else return false.</returns>
        public static bool operator <(FirmwareVersion a, FirmwareVersion b)
        {
            // The left operand must not be null, because CompareTo is called on it; the same holds
            // for every operator here.
            return a.CompareTo(b) < 0;
        }

        /// <summary>Compare two FirmwareVersion objects.</summary>
        /// <param name="a">The first firmware object to compare.</param>
        /// <param name="b">The second firmware object to compare.</param>
        /// <returns>If a less than or equal to b, return true, else return false.</returns>
        public static bool operator <=(FirmwareVersion a, FirmwareVersion b)
        {
            return a.CompareTo(b) <= 0;
        }

        /// <summary>Compare two FirmwareVersion objects.</summary>
        /// <param name="a">The first firmware object to compare.</param>
        /// <param name="b">The second firmware object to compare.</param>
        /// <returns>If a greater than b, return true, else return false.</returns>
        public static bool operator >(FirmwareVersion a, FirmwareVersion b)
        {
            return a.CompareTo(b) > 0;
        }

        /// <summary>Compare two FirmwareVersion objects.</summary>
        /// <param name="a">The first firmware object to compare.</param>
        /// <param name="b">The second firmware object to compare.</param>
        /// <returns>If a greater than or equal to b, return true, else return false.</returns>
        public static bool operator >=(FirmwareVersion a, FirmwareVersion b)
        {
            return a.CompareTo(b) >= 0;
        }

        /// <summary>Compare two FirmwareVersion objects.</summary>
        /// <param name="a">The first firmware object to compare.</param>
        /// <param name="b">The second firmware object to compare.</param>
        /// <returns>If a equals to b, return true, else return false.</returns>
        public static bool operator ==(FirmwareVersion a, FirmwareVersion b)
        {
            // Comparing a null reference with == throws instead of returning false, so null checks
            // must use ReferenceEquals or a cast to object.
            return a.CompareTo(b) == 0;
        }

        /// <summary>Compare two FirmwareVersion objects.</summary>
        /// <param name="a">The first firmware object to compare.</param>
        /// <param name="b">The second firmware object to compare.</param>
        /// <returns>If a does not equal to b, return true, else return false.</returns>
        public static bool operator !=(FirmwareVersion a, FirmwareVersion b)
        {
            return !(a.CompareTo(b) == 0);
        }

        ///
        /// IComparable
        ///

        public int CompareTo(FirmwareVersion other)
        {
            // Scanner type is compared first, so versions of different scanners order by scanner
            // type before any number; a version for one scanner type is not newer than one for a
            // later type whatever its numbers.
            int res = ScannerType.CompareTo(other.ScannerType);

            // Ties fall through from the most significant field to the least: for one scanner
            // type, 2.0.0 is greater than 1.9.9.
            if (res == 0)
                res = Major.CompareTo(other.Major);

            if (res == 0)
                res = Minor.CompareTo(other.Minor);

            if (res == 0)
                res = Revision.CompareTo(other.Revision);

            // Release type breaks ties last, so two builds with equal numbers order by the numeric
            // value of their release type.
            if (res == 0)
                res = ReleaseType.CompareTo(other.ReleaseType);

            return res;
        }

        // ICloneable

        public object Clone()
        {
            // Returns a new object with the same field values, which is equal to the original but
            // a distinct reference.
            return new FirmwareVersion(this);
        }

    }

    /// <summary>MotionControlVersion is a immutable type that describes the motion control version of a scanner.
    ///     Motion control version information contains:
    ///         major      - the major rev
    ///         minor      - the minor rev
    ///         year       - the year released
    ///         month      - the month released
    ///         day        - the day released
    ///
    ///     This object type supports all comparison operators and can be compared
    ///         to other MotionControlVersion objects.
    /// </summary>
    /// <remarks>
    ///     There if a difference between this type and a standard IComparable type.  <see cref="CompareTo"/> will
    ///     return a positive value meaning this type is considered newer than the specified type.
    /// </remarks>
    public class MotionControlVersion : IComparable<MotionControlVersion>, ICloneable
    {
        // Member data
        private int _major;
        /// <summary>
        /// Fields are set only in constructors, so an instance never changes after it is built.
        /// </summary>
        private int _minor;
        /// <summary>
        /// The parameterless constructor gives version 0.0 dated 1900-1-1, which prints as "00.00
        /// (1900-01-01)".
        /// </summary>
        private int _year = 1900;
        private int _mon = 1;
        private int _day = 1;

        /// <summary>Constructor that creates a invalid motion control version.
        /// </summary>
        public MotionControlVersion()
        {
        }

        /// <summary>Copy constructor used internally to create clones that are immutable.</summary>
        /// <param name="other">Object to copy from.</param>
        public MotionControlVersion(MotionControlVersion other)
        {
            _major = other._major;
            _minor = other._minor;
            _year = other._year;
            _mon = other._mon;
            _day = other._day;
        }

        /// <summary>Constructor to create a valid motion control version. The values supplies are used to create this immutable type.
        /// <param name="major">Major revision.</param>
        /// <param name="minor">Minor revision.</param>
        /// <param name="year">Release year.</param>
        /// <param name="month">Release month.</param>
        /// <param name="day">Release day.</param>
        /// </summary>
        public MotionControlVersion(int major, int minor, int year, int month, int day)
        {
            _major = major;
            _minor = minor;
            _year = year;
            _mon = month;
            _day = day;
        }

        ///<summary>Gets the major revision.</summary>
        public int Major
        {
            get
            {
                return _major;
            }
        }

        /// <summary>Gets the minor revision.</summary>
        public int Minor
        {
            get
            {
                return _minor;
            }
        }

        /// <summary>Gets the year.</summary>
        public int Year
        {
            get
            {
                return _year;
            }
        }

        /// <summary>Gets the month.</summary>
        public int Month
        {
            get
            {
                return _mon;
            }
        }

        /// <summary>Gets the day.</summary>
        public int Day
        {
            get
            {
                return _day;
            }
        }

        /// <summary>Return a string representation of the version info.
        /// </summary>
        /// <returns>String format: [major].[minor] ([year]-[mon]-[day])
        /// </returns>
        public override string ToString()
        {
            // Each part is zero-padded, so 3.7 released 2011-5-9 prints as "03.07 (2011-05-09)";
            // values wider than the pad width are not cut.
            return string.Format("{0}.{1} ({2}-{3}-{4})", 
                Major.ToString().PadLeft(2, '0'), 
                Minor.ToString().PadLeft(2, '0'), 
                Year.ToString().PadLeft(4, '0'), 
                Month.ToString().PadLeft(2, '0'), 
                Day.ToString().PadLeft(2, '0'));
        }

        public override bool Equals(object obj)
        {
            // Equality goes through CompareTo, so it covers the release date as well as the major
            // and minor numbers.
            return obj is MotionControlVersion && this == (MotionControlVersion)obj;
        }

        public override int GetHashCode()
        {
            // XOR of the same fields used by equality keeps equal versions at equal hash codes.
            return Major ^ Minor ^ Year ^ Month ^ Day;
        }

        /// <summary>Compare two MotionControlVersion objects.</summary>
        /// <param name="a">The first motion control object to compare.</param>
        /// <param name="b">The second motion control object to compare.</param>
        /// <returns>If a less than b, return true, else return false.</returns>
        public static bool operator <(MotionControlVersion a, MotionControlVersion b)
        {
            // The left operand must not be null, because CompareTo is called on it; the same holds
            // for every operator here.
            return a.CompareTo(b) < 0;
        }

        /// <summary>Compare two MotionControlVersion objects.</summary>
        /// <param name="a">The first motion control object to compare.</param>
        /// <param name="b">The second motion control object to compare.</param>
        /// <returns>If a less than or equal to b, return true, else return false.</returns>
        public static bool operator <=(MotionControlVersion a, MotionControlVersion b)
        {
            return a.CompareTo(b) <= 0;
        }

        /// <summary>Compare two MotionControlVersion objects.</summary>
        /// <param name="a">The first motion control object to compare.</param>
        /// <param name="b">The second motion control object to compare.</param>
        /// <returns>If a greater than b, return true, else return false.</returns>
        public static bool operator >(MotionControlVersion a, MotionControlVersion b)
        {
            return a.CompareTo(b) > 0;
        }

        /// <summary>Compare two MotionControlVersion objects.</summary>
        /// <param name="a">The first motion control object to compare.</param>
        /// <param name="b">The second motion control object to compare.</param>
        /// <returns>If a greater than or equal to b, return true, else return false.</returns>
        public static bool operator >=(MotionControlVersion a, MotionControlVersion b)
        {
            return a.CompareTo(b) >= 0;
        }

        /// <summary>Compare two MotionControlVersion objects.</summary>
        /// <param name="a">The first motion control object to compare.</param>
        /// <param name="b">The second motion control object to compare.</param>
        /// <returns>If a equals to b, return true, else return false.</returns>
        public static bool operator ==(MotionControlVersion a, MotionControlVersion b)
        {
            // Comparing a null reference with == throws instead of returning false, so null checks
            // must use ReferenceEquals or a cast to object.
            return a.CompareTo(b) == 0;
        }

        /// <summary>Compare two MotionControlVersion objects.</summary>
        /// <param name="a">The first motion control object to compare.</param>
        /// <param name="b">The second motion control object to compare.</param>
        /// <returns>If a does not equal to b, return true, else return false.</returns>
        public static bool operator !=(MotionControlVersion a, MotionControlVersion b)
        {
            return !(a.CompareTo(b) == 0);
        }

        ///
        /// IComparable
        ///

        public int CompareTo(MotionControlVersion other)
        {
            // Version numbers outrank the date: 2.0 from an older date is still greater than 1.9
            // from a newer one, and the date only orders equal versions.
            int res = Major.CompareTo(other.Major);

            if (res == 0)
                res = Minor.CompareTo(other.Minor);

            if (res == 0)
                res = Year.CompareTo(other.Year);

            if (res == 0)
                res = Month.CompareTo(other.Month);

            if (res == 0)
                res = Day.CompareTo(other.Day);

            return res;
        }

        // ICloneable

        public object Clone()
        {
            // Returns a new object with the same field values, which is equal to the original but
            // a distinct reference.
            return new MotionControlVersion(this);
        }

    }

}
