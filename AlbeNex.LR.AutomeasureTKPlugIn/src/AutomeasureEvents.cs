/*
 * Defines the event argument types that carry environment changes, measurements, progress text,
 * video frames, stop reasons and statistic updates, plus AMStat3D, a collection of timestamped 3D
 * points with running statistics. AMStat3D keeps one AMStat per axis, fed in step by AddValue,
 * alongside a parallel list of tags, and derives Count, Mean, Min, Max, Range and indexed points
 * from those per-axis series. Most members take a private lock, and the OnReset and OnValueAdded
 * events are raised while that lock is held. XML output holds summary figures and every timed
 * point, but reading back rebuilds only the point list through Reset and AddValue, so restored
 * points carry null tags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Linq;
using System.Xml;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.ToolkitUI;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    /// <summary>
    /// Arguments to indicate a change in an environment.
    /// </summary>
    internal class AutomeasureEnvironmentEventArgs : EventArgs
    {
        /// <summary>
        /// Set once by the constructor; the private setter keeps it fixed for the life of the args
        /// object.
        /// </summary>
        public ITxnClrEnvironmentGeneric Environment { get; private set; }

        public AutomeasureEnvironmentEventArgs(ITxnClrEnvironmentGeneric env)
        {
            Environment = env;
        }
    }

    /// <summary>
    /// Arguments to indicate a measurement was acquired.
    /// </summary>
    internal class AutomeasureMeasurementEventArgs : EventArgs
    {
        public MeasuredTarget Measurement { get; private set; }

        public AutomeasureMeasurementEventArgs(MeasuredTarget measurement)
        {
            Measurement = measurement;
        }
    }

    /// <summary>
    /// Arguments to indicate progress message
    /// </summary>
    internal class AutomeasureProgressEventArgs : EventArgs
    {
        public string ActivityMessage { get; private set; }
        public string TimeRemainingMessage { get; private set; }
        /// <summary>
        /// Passed through unchanged from the constructor alongside the two display strings.
        /// </summary>
        public Guid MeasuringTarget { get; private set; }

        public AutomeasureProgressEventArgs(string activity, string timeRemaining, Guid measuringTarget)
        {
            this.ActivityMessage = activity;
            this.TimeRemainingMessage = timeRemaining;
            this.MeasuringTarget = measuringTarget;
        }
    }

    /// <summary>
    /// Arguments for video stream update
    /// </summary>
    internal class AutomeasureVideoFrameEventArgs : EventArgs
    {
        public Guid Target { get; private set; }
        /// <summary>
        /// Holds the same Image reference the caller passed in; nothing in this class copies or
        /// disposes it.
        /// </summary>
        public Image VideoFrame { get; private set; }

        public AutomeasureVideoFrameEventArgs(Guid target, Image videoFrame)
        {
            this.Target = target;
            this.VideoFrame = videoFrame;
        }
    }

    /// <summary>
    /// Arguments on automeasure stop. Either user cancelled or
    /// an exception has occured.
    /// </summary>
    internal class AutomeasureStoppedEventArgs : EventArgs
    {
        public bool UserCancel { get; private set; }
        /// <summary>
        /// Both values are stored as given; the constructor does not require that exactly one of
        /// them is set.
        /// </summary>
        public Exception Exception { get; private set; }

        public AutomeasureStoppedEventArgs(bool userCancel, Exception ex)
        {
            this.UserCancel = userCancel;
            this.Exception = ex;
        }
    }

    /// <summary>
    /// Event argument for AMStat3DValueAdded
    /// </summary>
    internal class AMStat3DValueAddedEventArgs : EventArgs
    {
        /// <summary>
        /// Unlike the other argument classes these setters are public, so the raiser or a handler
        /// can reassign the values after construction.
        /// </summary>
        public DateTime Time { get; set; }
        public AsiPoint3D NewValue { get; set; }
        public object Tag { get; set; }

        public AMStat3DValueAddedEventArgs(DateTime time, AsiPoint3D pt, object tag)
        {
            this.Time = time;
            this.NewValue = pt;
            this.Tag = tag;
        }
    }

    /// <summary>
    /// A 3D vector statistics object, to handle timing of input
    /// data and update of statistics (mean, min, max, etc).
    /// </summary>
    internal class AMStat3D : IXmlSerializable, IXmlSerializableBase
    {
        public AMStat3D()
        {
        }

        /// <summary>
        /// Builds a new instance and fills it through CopyFrom, so the copy has its own per-axis
        /// series and tag list.
        /// </summary>
        public AMStat3D(AMStat3D other)
        {
            this.CopyFrom(other);
        }

        public event EventHandler<AMStat3DValueAddedEventArgs> OnValueAdded;
        public event EventHandler OnReset;

        /// <summary>
        /// Locks this instance and then the source, so neither can change mid-copy.
        /// </summary>
        public void CopyFrom(AMStat3D other)
        {
            lock (_sync)
            {
                lock (other._sync)
                {
                    // Reset clears the existing contents and fires OnReset before the points are
                    // re-added.
                    Reset();
                    for (int i = 0; i < other.Count; i++)
                    {
                        var d = other[i];
                        // Each point is re-added without a tag and fires OnValueAdded, which
                        // appends a null tag per point.
                        this.AddValue(d.Item1, d.Item2);
                    }
                    // Replaces those placeholder nulls with the source tags, so tag i again lines
                    // up with point i.
                    this._tags.Clear();
                    this._tags.AddRange(other._tags);
                }
            }
        }
        /// <summary>
        /// Add the specified value and time to this collection.
        /// </summary>
        public virtual void AddValue(DateTime t, AsiPoint3D pt, object tag = null)
        {
            // Handlers run while this lock is held, so a handler on another thread that touches
            // this object waits until AddValue returns.
            lock (_sync)
            {
                // All three axes get the same timestamp, which keeps the series the same length
                // and index-aligned; _tags is a fourth list kept in step.
                _values[0].AddValue(t, pt.X);
                _values[1].AddValue(t, pt.Y);
                _values[2].AddValue(t, pt.Z);
                this._tags.Add(tag);

                if (this.OnValueAdded != null)
                {
                    this.OnValueAdded(this, new AMStat3DValueAddedEventArgs(t, pt, tag));
                }
            }
        }

        /// <summary>
        /// The number of values in the collection
        /// </summary>
        public int Count
        {
            get
            {
                // Reading only the X series is enough because AddValue and Reset always update all
                // three axes together.
                lock (_sync) { return _values[0].Count; }
            }
        }

        /// <summary>
        /// Compute mean value
        /// </summary>
        public AsiPoint3D Mean
        {
            get
            {
                lock (_sync)
                {
                    // Each coordinate comes from its own axis series, so the result is per-axis
                    // means, whatever AMStat.Mean returns for an empty series.
                    return new AsiPoint3D(this._values[0].Mean, this._values[1].Mean, this._values[2].Mean);
                }
            }
        }

        /// <summary>
        /// Compute mean time
        /// </summary>
        public DateTime MeanTime
        {
            get
            {
                lock (_sync)
                {
                    // Count takes _sync again; this works because a thread can re-enter a lock it
                    // already holds.
                    if (Count == 0)
                        return DateTime.MinValue;
                    double v = 0;
                    for (int i = 0; i < _values[0].Count; i++)
                    {
                        // Each time is turned into seconds since DateTime.MinValue and the seconds
                        // are averaged, e.g. 10 s and 20 s give 30 / 2 = 15, so the result is
                        // MinValue plus 15 seconds.
                        v += (_values[0][i].Item1 - DateTime.MinValue).TotalSeconds;
                    }
                    return DateTime.MinValue + TimeSpan.FromSeconds(v / _values[0].Count);
                }
            }
        }

        /// <summary>
        /// Reset the number of value, min, max and mean values to zero
        /// </summary>
        public virtual void Reset()
        {
            // Clears all three axes and the tags under one lock, so readers never see the series
            // with different lengths.
            lock (_sync)
            {
                _values[0].Reset();
                _values[1].Reset();
                _values[2].Reset();
                this._tags.Clear();

                if (this.OnReset != null)
                {
                    this.OnReset(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Get the minimum value
        /// </summary>
        public AsiPoint3D Min
        {
            get
            {
                lock (_sync)
                {
                    return new AsiPoint3D(this._values[0].Min, this._values[1].Min, this._values[2].Min);
                }
            }
        }

        /// <summary>
        /// Get the maximum value
        /// </summary>
        public AsiPoint3D Max
        {
            get
            {
                lock (_sync)
                {
                    return new AsiPoint3D(this._values[0].Max, this._values[1].Max, this._values[2].Max);
                }
            }
        }

        /// <summary>
        /// Get range
        /// </summary>
        public double Range
        {
            get
            {
                lock (_sync)
                {
                    // Distance between the point of per-axis minima and the point of per-axis
                    // maxima; these corners need not be samples that were actually added.
                    return this.Min.Distance(this.Max);
                }
            }
        }

        /// <summary>
        /// Get an indexed value and time
        /// </summary>
        public Tuple<DateTime, AsiPoint3D> this[int index]
        {
            get
            {
                lock (_sync)
                {
                    // An index past the end returns DateTime.MinValue and a NaN point rather than
                    // throwing; a negative index is not checked here and goes on to the AMStat
                    // indexer.
                    if (this._values[0].Count > index)
                    {
                        var x = this._values[0][index];
                        var y = this._values[1][index];
                        var z = this._values[2][index];
                        return new Tuple<DateTime, AsiPoint3D>(x.Item1, new AsiPoint3D(x.Item2, y.Item2, z.Item2));
                    }
                    else
                        return new Tuple<DateTime, AsiPoint3D>(DateTime.MinValue, new AsiPoint3D(double.NaN, double.NaN, double.NaN));
                }
            }
        }

        /// <summary>
        /// Returns null for an out-of-range index, which callers cannot tell apart from a stored
        /// null tag.
        /// </summary>
        public object TagOf(int index)
        {
            lock (_sync)
            {
                if (index < 0 || index >= this.Count)
                    return null;
                else
                    return this._tags[index];
            }
        }

        /// <summary>
        /// Index 0, 1 and 2 hold the X, Y and Z series.
        /// </summary>
        private AMStat[] _values = new AMStat[3] { new AMStat(), new AMStat(), new AMStat() };
        /// <summary>
        /// One entry per AddValue, null when no tag was given.
        /// </summary>
        private List<object> _tags = new List<object>();
        /// <summary>
        /// Guards _values and _tags together.
        /// </summary>
        private object _sync = new object();

        #region IXmlSerializable Members

        public int XmlSerializeVersion { get { return 1; } }
        /// <summary>
        /// The XML element name differs from the class name, and existing XML depends on it.
        /// </summary>
        public string XmlSerializeName { get { return @"AMData3DSeries"; } }

        public void XmlSerialize(SerializationContext context)
        {
            context.XmlSerializePreamble(this);

            // Min and Max are recomputed for each coordinate written, each call building a fresh
            // point under the lock.
            context.XmlSerializeValue<int>(@"Count", this.Count);
            context.XmlSerializeValue<double>(@"MinX", this.Min.X);
            context.XmlSerializeValue<double>(@"MaxX", this.Max.X);
            context.XmlSerializeValue<double>(@"MinY", this.Min.Y);
            context.XmlSerializeValue<double>(@"MaxY", this.Max.Y);
            context.XmlSerializeValue<double>(@"MinZ", this.Min.Z);
            context.XmlSerializeValue<double>(@"MaxZ", this.Max.Z);
            context.XmlSerializeValue<double>(@"Range", this.Range);
            context.Writer.WriteStartElement(@"Values");
            for (int i = 0; i < this.Count; i++)
            {
                context.Writer.WriteStartElement(@"Value");
                // The time is read from the X series only, since all three axes share the same
                // timestamps.
                context.XmlSerializeValue<System.DateTime>(@"Time", this._values[0][i].Item1);
                context.XmlSerializeValue<double>(@"X", this._values[0][i].Item2);
                context.XmlSerializeValue<double>(@"Y", this._values[1][i].Item2);
                context.XmlSerializeValue<double>(@"Z", this._values[2][i].Item2);
                context.Writer.WriteEndElement();
            }
            context.Writer.WriteEndElement();

            context.XmlSerializeConclusion();
        }

        public void XmlDeserialize(SerializationContext context)
        {
            context.XmlDeserializePreamble(this);

            XmlReader reader = context.Reader;

            // Clearing first means deserializing replaces the contents rather than appending, and
            // fires OnReset.
            this.Reset();
            // Moves one node forward; the point list is parsed only when this lands on the Values
            // element, and the written Count, extremes and Range are not read back.
            reader.Read();
            if (reader.NodeType == XmlNodeType.Element && reader.Name == @"Values")
            {
                reader.Read();
                while (reader.NodeType == XmlNodeType.Element && reader.Name == @"Value")
                {
                    // A missing Time falls back to DateTime.MinValue and the point is still kept,
                    // while a missing coordinate reads as NaN and drops the whole point.
                    var t = context.XmlDeserializeValue(@"Time", DateTime.MinValue);
                    var x = context.XmlDeserializeValue(@"X", double.NaN);
                    var y = context.XmlDeserializeValue(@"Y", double.NaN);
                    var z = context.XmlDeserializeValue(@"Z", double.NaN);
                    if (!double.IsNaN(x) && !double.IsNaN(y) && !double.IsNaN(z))
                        this.AddValue(t, new AsiPoint3D(x, y, z));

                    // The loop ends at the first node that is not a Value element.
                    reader.Read();
                }
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == @"Values")
                {
                    // The closing Values tag is read here whenever the list had one.
                    reader.ReadEndElement();
                }
            }

            context.XmlDeserializeConclusion();
        }

        #endregion

    }

    /// <summary>
    /// Event args for AMStat Value Added event
    /// </summary>
    internal class AMStatValueAddedEventArgs : EventArgs
    {
        public double NewValue { get; set; }

        public AMStatValueAddedEventArgs(double v)
        {
            this.NewValue = v;
        }
    }

    /// <summary>
    /// Event args for AMStat Value Changed event
    /// </summary>
    internal class AMStatValueChangedEventArgs : EventArgs
    {
        public double OldValue { get; set; }
        public double NewValue { get; set; }
        public DateTime OldTime { get; set; }
        public DateTime NewTime { get; set; }
        /// <summary>
        /// Position of the value that changed, stored with its old and new time and value pairs.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// The argument order (index, old time, old value, new time, new value) differs from the
        /// property declaration order, so callers must pass them by position with care.
        /// </summary>
        public AMStatValueChangedEventArgs(int index, DateTime tOld, double vOld, DateTime tNew, double vNew)
        {
            this.Index = index;
            this.OldValue = vOld;
            this.OldTime = tOld;
            this.NewValue = vNew;
            this.NewTime = tNew;
        }
    }
}
