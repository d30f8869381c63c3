using System;
using System.Collections.Generic;
using System.Xml;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    /// <summary>
    /// A time-stamped series of values with its statistics (count, mean, min, max, range, standard
    /// deviation). Adding, changing and resetting raise events so charts and tables follow the data.
    /// </summary>
    internal class AMStat : IXmlSerializable, IXmlSerializableBase
    {
        private readonly List<Tuple<DateTime, double>> _values = new List<Tuple<DateTime, double>>();
        private readonly object _sync = new object();

        public AMStat()
        {
        }

        public AMStat(AMStat other)
        {
            lock (other._sync)
            {
                _values.AddRange(other._values);
            }
        }

        public event EventHandler<AMStatValueAddedEventArgs> OnValueAdded;
        public event EventHandler<AMStatValueChangedEventArgs> OnValueChanged;
        public event EventHandler OnReset;

        public void AddValue(DateTime t, double v)
        {
            lock (_sync)
            {
                _values.Add(Tuple.Create(t, v));
            }
            OnValueAdded?.Invoke(this, new AMStatValueAddedEventArgs(v));
        }

        /// <summary>
        /// Replaces the value at index; an index equal to Count adds it.
        /// </summary>
        public void ChangeValue(int index, DateTime t, double v)
        {
            Tuple<DateTime, double> old;
            lock (_sync)
            {
                if (index == _values.Count)
                {
                    old = null;
                }
                else
                {
                    old = _values[index];
                    _values[index] = Tuple.Create(t, v);
                }
            }
            if (old == null)
            {
                AddValue(t, v);
                return;
            }
            OnValueChanged?.Invoke(this, new AMStatValueChangedEventArgs(index, old.Item1, old.Item2, t, v));
        }

        public void Reset()
        {
            lock (_sync)
            {
                _values.Clear();
            }
            OnReset?.Invoke(this, EventArgs.Empty);
        }

        public int Count
        {
            get { lock (_sync) { return _values.Count; } }
        }

        public Tuple<DateTime, double> this[int index]
        {
            get { lock (_sync) { return _values[index]; } }
        }

        /// <summary>
        /// NaN values are left out of the statistics; NaN when there is no value.
        /// </summary>
        public double Mean
        {
            get
            {
                double sum = 0;
                int n = 0;
                foreach (var v in Snapshot())
                {
                    if (double.IsNaN(v.Item2)) continue;
                    sum += v.Item2;
                    n++;
                }
                return n == 0 ? double.NaN : sum / n;
            }
        }

        public double Min
        {
            get
            {
                double min = double.NaN;
                foreach (var v in Snapshot())
                {
                    if (double.IsNaN(min) || v.Item2 < min) min = v.Item2;
                }
                return min;
            }
        }

        public double Max
        {
            get
            {
                double max = double.NaN;
                foreach (var v in Snapshot())
                {
                    if (double.IsNaN(max) || v.Item2 > max) max = v.Item2;
                }
                return max;
            }
        }

        public double Range
        {
            get { return Max - Min; }
        }

        /// <summary>
        /// Sample standard deviation; NaN with fewer than two values.
        /// </summary>
        public double StandardDeviation
        {
            get
            {
                double mean = Mean;
                double sum = 0;
                int n = 0;
                foreach (var v in Snapshot())
                {
                    if (double.IsNaN(v.Item2)) continue;
                    sum += (v.Item2 - mean) * (v.Item2 - mean);
                    n++;
                }
                return n < 2 ? double.NaN : Math.Sqrt(sum / (n - 1));
            }
        }

        /// <summary>
        /// The last value taken at or before the time (its index in index, -1 and NaN when none).
        /// </summary>
        public double ValueBefore(DateTime at, out int index)
        {
            index = -1;
            var values = Snapshot();
            for (int i = 0; i < values.Count; i++)
            {
                if (values[i].Item1 > at) break;
                index = i;
            }
            return index < 0 ? double.NaN : values[index].Item2;
        }

        /// <summary>
        /// The value at the time, interpolated linearly between the values around it; before the
        /// first or after the last value, that value.
        /// </summary>
        public double ValueAt(DateTime at)
        {
            int i;
            double before = ValueBefore(at, out i);
            var values = Snapshot();
            if (values.Count == 0) return double.NaN;
            if (i < 0) return values[0].Item2;
            if (i >= values.Count - 1 || values[i].Item1 == at) return before;
            var a = values[i];
            var b = values[i + 1];
            double span = (b.Item1 - a.Item1).TotalSeconds;
            if (span <= 0) return b.Item2;
            double f = (at - a.Item1).TotalSeconds / span;
            return a.Item2 + (b.Item2 - a.Item2) * f;
        }

        /// <summary>
        /// Mean, min and max of the values taken from start to end; with none in that window, the
        /// value at the middle of it (NaN when the series is empty).
        /// </summary>
        public double AverageValueDuring(DateTime start, DateTime end, out double min, out double max)
        {
            double sum = 0;
            int n = 0;
            min = double.NaN;
            max = double.NaN;
            foreach (var v in Snapshot())
            {
                if (v.Item1 < start || v.Item1 > end || double.IsNaN(v.Item2)) continue;
                sum += v.Item2;
                n++;
                if (double.IsNaN(min) || v.Item2 < min) min = v.Item2;
                if (double.IsNaN(max) || v.Item2 > max) max = v.Item2;
            }
            if (n > 0) return sum / n;
            if (end < start) return double.NaN;
            double mid = ValueAt(start + TimeSpan.FromTicks((end - start).Ticks / 2));
            min = max = mid;
            return mid;
        }

        private List<Tuple<DateTime, double>> Snapshot()
        {
            lock (_sync)
            {
                return new List<Tuple<DateTime, double>>(_values);
            }
        }

        #region IXmlSerializable Members

        public int XmlSerializeVersion { get { return 1; } }
        public string XmlSerializeName { get { return @"AMDataSeries"; } }

        public void XmlSerialize(SerializationContext context)
        {
            context.XmlSerializePreamble(this);
            context.XmlSerializeValue(@"Count", Count);
            context.XmlSerializeValue(@"Mean", Mean);
            context.XmlSerializeValue(@"Min", Min);
            context.XmlSerializeValue(@"Max", Max);
            context.XmlSerializeValue(@"StandardDeviation", StandardDeviation);
            context.Writer.WriteStartElement(@"Values");
            foreach (var v in Snapshot())
            {
                context.Writer.WriteStartElement(@"Value");
                context.XmlSerializeValue(@"Time", v.Item1);
                context.XmlSerializeValue(@"V", v.Item2);
                context.Writer.WriteEndElement();
            }
            context.Writer.WriteEndElement();
            context.XmlSerializeConclusion();
        }

        public void XmlDeserialize(SerializationContext context)
        {
            context.XmlDeserializePreamble(this);
            XmlReader reader = context.Reader;
            Reset();
            reader.Read();
            if (reader.NodeType == XmlNodeType.Element && reader.Name == @"Values")
            {
                bool empty = reader.IsEmptyElement;
                reader.Read();
                while (!empty && reader.NodeType == XmlNodeType.Element && reader.Name == @"Value")
                {
                    var t = context.XmlDeserializeValue(@"Time", DateTime.MinValue);
                    var v = context.XmlDeserializeValue(@"V", double.NaN);
                    AddValue(t, v);
                    reader.Read();
                }
                if (!empty)
                {
                    reader.ReadEndElement();
                }
            }
            context.XmlDeserializeConclusion();
        }

        #endregion
    }
}
