namespace AlbeNex.LR.ToolkitUI6
{
    /// <summary>
    /// A frequency and quality pair that cannot change after it is built. It orders by Freq alone,
    /// so sorting gives ascending frequency, and points with equal Freq compare as 0 whatever their
    /// Qual.
    /// </summary>
    internal class DataPoint : System.IComparable<DataPoint>
    {
        private double _freq;
        private double _qual;

        public double Freq { get { return _freq; } }
        public double Qual { get { return _qual; } }

        public DataPoint(double freq, double qual)
        {
            _freq = freq;
            _qual = qual;
        }

        public DataPoint(DataPoint result) // clone constructor
        {
            // deep copy
            _freq = result.Freq;
            _qual = result.Qual;
        }

        public int CompareTo(DataPoint other)
        {
            // A null counts as smaller, so it sorts before any point.
            if (other == null) return 1;
            return this.Freq.CompareTo(other.Freq);
        }
    }
}
