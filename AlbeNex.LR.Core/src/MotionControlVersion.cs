namespace AlbeNex.LR.Core
{
    using System;

    /// <summary>
    /// Class to handle all of the program version methods and comparisons
    /// </summary>
    internal class MotionControlVersion : IComparable<MotionControlVersion>, ICloneable
    {
        /// <summary>
        /// The default constructor gives version 0.0 with year 1900, month 1, day 1.
        /// </summary>
        private int _major;
        private int _minor;

        private int _year = 1900;
        private int _mon = 1;
        private int _day = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="MotionControlVersion"/> class.
        /// </summary>
        public MotionControlVersion()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MotionControlVersion"/> class.
        /// </summary>
        /// <param name="other">create from other</param>
        public MotionControlVersion(MotionControlVersion other)
        {
            // All fields are ints, so the copy is independent.
            this._major = other._major;
            this._minor = other._minor;
            this._year = other._year;
            this._mon = other._mon;
            this._day = other._day;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MotionControlVersion"/> class.
        /// </summary>
        /// <param name="major">major version</param>
        /// <param name="minor">minor version</param>
        /// <param name="year">year</param>
        /// <param name="month">month</param>
        /// <param name="day">day</param>
        public MotionControlVersion(int major, int minor, int year, int month, int day)
        {
            this._major = major;
            this._minor = minor;
            this._year = year;
            this._mon = month;
            this._day = day;
        }

        /// <summary>
        /// Gets the major version
        /// </summary>
        public int Major
        {
            get { return this._major; }
        }

        /// <summary>
        /// Gets the minor version
        /// </summary>
        public int Minor
        {
            get { return this._minor; }
        }

        /// <summary>
        /// Gets the year
        /// </summary>
        public int Year
        {
            get { return this._year; }
        }

        /// <summary>
        /// Gets the month
        /// </summary>
        public int Month
        {
            get { return this._mon; }
        }

        /// <summary>
        /// Gets the day
        /// </summary>
        public int Day
        {
            get { return this._day; }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            // Each part is zero-padded, not truncated. Major 3 and minor 7 give "03.07", and a
            // major of 123 stays "123".
            return string.Format("{0}.{1} ({2}-{3}-{4})", this.Major.ToString().PadLeft(2, '0'), this.Minor.ToString().PadLeft(2, '0'), this.Year.ToString().PadLeft(4, '0'), this.Month.ToString().PadLeft(2, '0'), this.Day.ToString().PadLeft(2, '0'));
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to the current <see cref="System.Object"/>.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with the current <see cref="System.Object"/>.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="System.Object"/> is equal to the current
        /// <see cref="System.Object"/>; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj is MotionControlVersion)
            {
                // Equality follows CompareTo over all five fields. A null or non-matching obj
                // gives false.
                return this == (MotionControlVersion)obj;
            }

            return false;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // XOR over every compared field, so versions that compare equal always give equal
            // hashes.
            return this.Major
                ^ this.Minor
                ^ this.Year
                ^ this.Month
                ^ this.Day;
        }

        /// <summary>
        /// Less then operator
        /// </summary>
        /// <param name="a">left arg</param>
        /// <param name="b">right arg</param>
        /// <returns>true if left less than right</returns>
        public static bool operator <(MotionControlVersion a, MotionControlVersion b)
        {
            // Operands must not be null. A null left operand throws NullReferenceException here,
            // and a null right one throws inside CompareTo. The same holds for == and !=, so
            // comparing with null throws instead of returning a result.
            return a.CompareTo(b) < 0;
        }

        /// <summary>
        /// Less than or equal operator
        /// </summary>
        /// <param name="a">left arg</param>
        /// <param name="b">right arg</param>
        /// <returns>true if left less than or equal right</returns>
        public static bool operator <=(MotionControlVersion a, MotionControlVersion b)
        {
            return a.CompareTo(b) <= 0;
        }

        /// <summary>
        /// Greater then operator
        /// </summary>
        /// <param name="a">left arg</param>
        /// <param name="b">right arg</param>
        /// <returns>true if left greater than right</returns>
        public static bool operator >(MotionControlVersion a, MotionControlVersion b)
        {
            return a.CompareTo(b) > 0;
        }

        /// <summary>
        /// Greater than or equal operator
        /// </summary>
        /// <param name="a">left arg</param>
        /// <param name="b">right arg</param>
        /// <returns>true if left greater than or equal right</returns>
        public static bool operator >=(MotionControlVersion a, MotionControlVersion b)
        {
            return a.CompareTo(b) >= 0;
        }

        /// <summary>
        /// Equals operator
        /// </summary>
        /// <param name="a">left arg</param>
        /// <param name="b">right arg</param>
        /// <returns>true if left equal right</returns>
        public static bool operator ==(MotionControlVersion a, MotionControlVersion b)
        {
            return a.CompareTo(b) == 0;
        }

        /// <summary>
        /// Not equals operator
        /// </summary>
        /// <param name="a">left arg</param>
        /// <param name="b">right arg</param>
        /// <returns>true if left not equal right</returns>
        public static bool operator !=(MotionControlVersion a, MotionControlVersion b)
        {
            return a.CompareTo(b) != 0;
        }

        #region IComparer Members

        /// <summary>
        /// Compare method to compare program versions
        /// </summary>
        /// <param name="other">other program version</param>
        /// <returns>-1 if this &lt; other, 0 if this == other, 1 if this &gt; other</returns>
        public int CompareTo(MotionControlVersion other)
        {
            // Version numbers decide first, then the date as year, month, day. A higher minor
            // sorts after any date of a lower minor.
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

            result = this.Year.CompareTo(other.Year);

            if (result != 0)
            {
                return result;
            }

            result = this.Month.CompareTo(other.Month);

            if (result != 0)
            {
                return result;
            }

            return this.Day.CompareTo(other.Day);
        }

        /// <summary>
        /// Duplicate this object.
        /// </summary>
        /// <returns>new object</returns>
        public object Clone()
        {
            return new MotionControlVersion(this);
        }
        #endregion
    }
}
