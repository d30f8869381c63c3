using System;
using System.Collections.Generic;
using System.Linq;
using Core = AlbeNex.LR.Core;
using Controller = AlbeNex.LR.Controller;

namespace AlbeNex.LR.API
{
    /// <summary>
    /// Base class for parameterized event data.
    /// </summary>
    public abstract class LREventArgsT<T> : LREventArgs
    {
        /// <summary>
        /// Returns the data value of the event.
        /// </summary>
        public T Value { get; protected set; }

        /// <summary>
        /// Constructor to support subclass instantiation.
        /// </summary>
        internal LREventArgsT(T val, int id, bool success, LRError error, string errorString)
            : base(id, success, error, errorString)
        {
            // The value is stored as given. For collection types, such as the metrology scan, the
            // event keeps the caller's sequence without copying it.
            Value = val;
        }
    }

    /// <summary>
    /// Contains event data on boolean parameters.
    /// </summary>
    public class LRBoolEventArgs : LREventArgsT<bool>
    {
        /// <summary>
        /// Internal constructor to assemble from core.
        /// </summary>
        internal LRBoolEventArgs(bool val, int id, bool success, LRError error, string errorString = null)
            : base(val, id, success, error, errorString)
        {
        }
    }

    /// <summary>
    /// Contains event data on integer parameters.
    /// </summary>
    public class LRIntEventArgs : LREventArgsT<int>
    {
        /// <summary>
        /// Internal constructor to assemble from core.
        /// </summary>
        internal LRIntEventArgs(int val, int id, bool success, LRError error, string errorString = null)
            : base(val, id, success, error, errorString)
        {
        }
    }

    /// <summary>
    /// Contains event data on double parameters.
    /// </summary>
    public class LRDoubleEventArgs : LREventArgsT<double>
    {
        /// <summary>
        /// Internal constructor to assemble from core.
        /// </summary>
        internal LRDoubleEventArgs(double val, int id, bool success, LRError error, string errorString = null)
            : base(val, id, success, error, errorString)
        {
        }
    }

    /// <summary>
    /// Contains event data on LaserType parameters.
    /// </summary>
    public class LRLaserTypeEventArgs : LREventArgsT<LaserType>
    {
        /// <summary>
        /// Internal constructor to assemble from core.
        /// </summary>
        internal LRLaserTypeEventArgs(LaserType val, int id, bool success, LRError error, string errorString = null)
            : base(val, id, success, error, errorString)
        {
        }
    }

    /// <summary>
    /// Contains event data on single-point measurements.
    /// </summary>
    public class LRPointEventArgs : LREventArgsT<AzElRange>
    {
        /// <summary>
        /// Internal constructor to assemble from core.
        /// </summary>
        internal LRPointEventArgs(AzElRange point, int txnId, bool success, LRError error, string errorString = null)
            : base(point, txnId, success, error, errorString)
        { }
    }

    /// <summary>
    /// Contains event data on single-point measurements with reported quality.
    /// </summary>
    public class LRMeasuredPointEventArgs : LREventArgsT<AzElRangeQuality>
    {
        /// <summary>
        /// Internal constructor to assemble from core.
        /// </summary>
        internal LRMeasuredPointEventArgs(AzElRangeQuality point, int txnId, bool success, LRError error, string errorString = null)
            : base(point, txnId, success, error, errorString)
        { }
    }

    /// <summary>
    /// Contains event data on vector measurements with reported quality.
    /// </summary>
    public class LRMeasuredVectorEventArgs : LREventArgsT<AzElRangeVectorQuality>
    {
        /// <summary>
        /// Internal constructor to assemble from core.
        /// </summary>
        internal LRMeasuredVectorEventArgs(AzElRangeVectorQuality vector, int txnId, bool success, LRError error, string errorString = null)
            : base(vector, txnId, success, error, errorString)
        { }
    }

    /// <summary>
    /// Contains event data on frame measurements with reported quality.
    /// </summary>
    public class LRMeasuredFrameEventArgs : LREventArgsT<FrameQuality>
    {
        /// <summary>
        /// Internal constructor to assemble from core.
        /// </summary>
        internal LRMeasuredFrameEventArgs(FrameQuality vector, int txnId, bool success, LRError error, string errorString = null)
            : base(vector, txnId, success, error, errorString)
        { }
    }

    /// <summary>
    /// Stores the measurement data of a laser line.
    /// </summary>
    public class LRVisionScanDataEventArgs : LREventArgs
    {
        /// <summary>
        /// Constructor for assembling from core parameters.
        /// </summary>
        internal LRVisionScanDataEventArgs(IEnumerable<AzElRangeQuality> data, int scanLineIndex, int txnId, bool success, LRError error, string errorString = null)
            : base(txnId, success, error, errorString)
        {
            // The sequence is kept as given and is not enumerated here. A lazy sequence runs each
            // time a handler reads Points.
            Points = data;
            ScanLineIndex = scanLineIndex;
        }

        /// <summary>
        /// Gets or sets the points in the event.
        /// </summary>
        public IEnumerable<AzElRangeQuality> Points { get; set; }

        /// <summary>
        /// Gets or sets the index of the scan line where these points were measured.
        /// </summary>
        public int ScanLineIndex { get; set; }
    }

    /// <summary>
    /// Stores event data for metrology scan.
    /// </summary>
    public class LRMetrologyScanDataEventArgs : LREventArgsT<IEnumerable<AzElRangeVectorQualityIndex>>
    {
        /// <summary>
        /// Constructor for assembling from core parameters.
        /// </summary>
        internal LRMetrologyScanDataEventArgs(IEnumerable<AzElRangeVectorQualityIndex> data, int txnId, bool success, LRError error, string errorString = null)
            : base(data, txnId, success, error, errorString)
        { }
    }

    /// <summary>
    /// Event argument structure for a custom event.
    /// </summary>
    public class SNREventArgs : EventArgs
    {
        /// <summary>
        /// Computed signal-noise ratio.
        /// </summary>
        public float SNR { get; private set; }

        /// <summary>
        /// Max height value in profile.
        /// </summary>
        public float PeakValue { get; private set; }

        /// <summary>
        /// Index of max height value.
        /// </summary>
        public int PeakValueIndex { get; private set; }

        /// <summary>
        /// Number of points in the profile.
        /// </summary>
        public int DataCount { get; private set; }

        /// <summary>
        /// Distance to target.
        /// </summary>
        public double MeasuredRange { get; private set; }

        /// <summary>
        /// Assembles an SNREventArgs object from the core equivalent.
        /// </summary>
        internal SNREventArgs(Controller.SNREventArgs from)
        {
            // Each field is copied from the core arguments, so the API object does not keep a
            // reference to them.
            SNR = from.SNR;
            PeakValue = from.PeakValue;
            PeakValueIndex = from.PeakValueIndex;
            DataCount = from.DataCount;
            MeasuredRange = from.MeasuredRange;
        }
    }

    /// <summary>
    /// Base class for parameterized points, containing quality value and an index value.
    /// </summary>
    /// <remarks>The <see cref="AzElRangeQualityIndex.Index"/> value can be used to track source and order of the points.</remarks>
    public struct AzElRangeQualityIndex
    {
        /// <summary>
        /// The Azimuth of the point.
        /// </summary>
        public double Az { get; private set; }

        /// <summary>
        /// The Elevation of the point.
        /// </summary>
        public double El { get; private set; }

        /// <summary>
        /// The range to the point.
        /// </summary>
        public double Range { get; private set; }

        /// <summary>
        /// The quality value attached to a point.
        /// </summary>
        public double Quality { get; private set; }

        /// <summary>
        /// An arbitrary index number that can be used to reference point sources.
        /// </summary>
        public int Index { get; private set; }

        /// <summary>
        /// Constructs an AzElRangeQualityIndex based off the specified arguments.
        /// </summary>
        public AzElRangeQualityIndex(double az, double el, double range, double quality, int index)
            : this()
        {
            // The struct uses parameterless this() so that the auto-properties with private
            // setters can be assigned inside a struct constructor.
            Az = az;
            El = el;
            Range = range;
            Quality = quality;
            Index = index;
        }

        /// <summary>
        /// Constructs an AzElRangeQualityIndex based off the first three elements of an AzElRange, 
        /// and the provided quality and index arguments.
        /// </summary>
        public AzElRangeQualityIndex(AzElRange aer, double quality, int index)
            : this(aer.Az, aer.El, aer.Range, quality, index)
        {
        }

        /// <summary>
        /// Constructs an AzElRangeQualityIndex based off the elementary parameters of aer in 
        /// addition to the provided index argument. 
        /// </summary>
        public AzElRangeQualityIndex(AzElRangeQuality aerq, int index) 
            : this(aerq.Az, aerq.El, aerq.Range, aerq.Quality, index)
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        public AzElRangeQualityIndex(AzElRangeQualityIndex aerqi)
            : this(aerqi.Az, aerqi.El, aerqi.Range, aerqi.Quality, aerqi.Index)
        {
        }

        /// <summary>
        /// Casts an AzElRangeQualityIndex structure to an AzElRange structure.
        /// </summary>
        public static implicit operator AzElRange(AzElRangeQualityIndex aerqi)
        {
            // This conversion is implicit and drops Quality and Index, so assigning to an
            // AzElRange silently loses them.
            return new AzElRange(aerqi.Az, aerqi.El, aerqi.Range);
        }

        /// <summary>
        /// Casts an AzElRangeQualityIndex structure to an AzElRangeQuality structure.
        /// </summary>
        public static implicit operator AzElRangeQuality(AzElRangeQualityIndex aerqi)
        {
            // This conversion drops Index. Order or source tracking that depends on it is lost
            // after conversion.
            return new AzElRangeQuality(aerqi.Az, aerqi.El, aerqi.Range, aerqi.Quality);
        }

        /// <summary>
        /// Returns the internal AzElRangeQuality equivalent.
        /// </summary>
        internal Core.AzElRangeQuality ToInternalAERQ()
        {
            // The core constructor takes Range first, then Az and El. This differs from the API
            // order of Az, El, Range, so the arguments must not be reordered to match.
            return new Core.AzElRangeQuality(this.Range, this.Az, this.El, this.Quality);
        }
    }

    /// <summary>
    /// Base class for parameterized vectors, containing start and end AzElRange, 
    /// a quality value, and an index value.
    /// </summary>
    /// <remarks>The <see cref="AzElRangeVectorQualityIndex.Index"/> value can be used to track source and order of the points.</remarks>
    public struct AzElRangeVectorQualityIndex
    {
        /// <summary>
        /// The starting point of the vector.
        /// </summary>
        public AzElRange Point { get; private set; }

        /// <summary>
        /// The ending point of the vector.
        /// </summary>
        public AzElRange Point2 { get; private set; }

        /// <summary>
        /// The quality value attached to a vector.
        /// </summary>
        public double Quality { get; private set; }

        /// <summary>
        /// An arbitrary index number that can be used to reference vector sources.
        /// </summary>
        public int Index { get; private set; }

        /// <summary>
        /// Constructs an AzElRangeVectorQualityIndex based off the specified arguments.
        /// </summary>
        public AzElRangeVectorQualityIndex(AzElRange point1, AzElRange point2, double quality, int index)
            : this()
        {
            this.Point = point1;
            this.Point2 = point2;
            this.Quality = quality;
            this.Index = index;
        }

        /// <summary>
        /// Constructs an AzElRangeVectorQualityIndex based off the elementary parameters of AzElRangeVectorQuality in 
        /// addition to the provided index argument. 
        /// </summary>
        public AzElRangeVectorQualityIndex(AzElRangeVectorQuality aervq, int index)
            : this(aervq.Point, aervq.Point2, aervq.Quality, index)
        {
        }

        /// <summary>
        /// Constructs an AzElRangeVectorQualityIndex based off the elementary parameters of AzElRange in 
        /// addition to the provided quality and index arguments. 
        /// </summary>
        public AzElRangeVectorQualityIndex(AzElRangeVector aerv, double quality, int index)
            : this(aerv.Point, aerv.Point2, quality, index)
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        public AzElRangeVectorQualityIndex(AzElRangeVectorQualityIndex aervqi)
            : this(aervqi.Point, aervqi.Point2, aervqi.Quality, aervqi.Index)
        {
        }

        /// <summary>
        /// Casts an AzElRangeVectorQualityIndex structure to an AzElRangeVector structure.
        /// </summary>
        public static implicit operator AzElRangeVector(AzElRangeVectorQualityIndex aervqi)
        {
            // This implicit conversion drops both Quality and Index.
            return new AzElRangeVector(aervqi.Point, aervqi.Point2);
        }

        /// <summary>
        /// Casts an AzElRangeVectorQualityIndex structure to an AzElRangeVectorQuality structure.
        /// </summary>
        public static implicit operator AzElRangeVectorQuality(AzElRangeVectorQualityIndex aervqi)
        {
            return new AzElRangeVectorQuality(aervqi.Point, aervqi.Point2, aervqi.Quality);
        }

        /// <summary>
        /// Returns the Core AzElRangeVectorQuality structure equivalent.
        /// </summary>
        internal Core.AzElRangeVectorQuality  ToInternalAERVQ()
        {
            // Each end point is converted separately with ToInternalAER; Index has no core
            // counterpart and is dropped.
            return new Core.AzElRangeVectorQuality(this.Point.ToInternalAER(), this.Point2.ToInternalAER(), this.Quality);
        }
    }

    /// <summary>
    /// Base class for parameterized vectors containing start and end AzElRange and 
    /// a quality value.
    /// </summary>
    public struct AzElRangeVectorQuality
    {
        /// <summary>
        /// The starting point of the vector.
        /// </summary>
        public AzElRange Point { get; private set; }

        /// <summary>
        /// The ending point of the vector.
        /// </summary>
        public AzElRange Point2 { get; private set; }

        /// <summary>
        /// The quality value attached to a vector.
        /// </summary>
        public double Quality { get; private set; }

        /// <summary>
        /// Constructs an AzElRangeVectorQuality based off the specified arguments.
        /// </summary>
        public AzElRangeVectorQuality(AzElRange point1, AzElRange point2, double quality)
            : this()
        {
            this.Point = point1;
            this.Point2 = point2;
            this.Quality = quality;
        }

        /// <summary>
        /// Casts an AzElRangeVectorQuality structure to an AzElRangeVector structure.
        /// </summary>
        public static implicit operator AzElRangeVector(AzElRangeVectorQuality aervq)
        {
            // This implicit conversion drops Quality and keeps both end points.
            return new AzElRangeVector(aervq.Point, aervq.Point2);
        }
 
        /// <summary>
        /// Returns the Core AzElRangeVectorQuality structure equivalent.
        /// </summary>
        internal Core.AzElRangeVectorQuality ToInternalAERVQ()
        {
            return new Core.AzElRangeVectorQuality(this.Point.ToInternalAER(), this.Point2.ToInternalAER(), this.Quality);
        }
    }

    /// <summary>
    /// Base class for parameterized vectors, containing start and end point as AzElRange.
    /// </summary>
    public struct AzElRangeVector
    {
        /// <summary>
        /// The starting point of the vector.
        /// </summary>
        public AzElRange Point { get; private set; }

        /// <summary>
        /// The ending point of the vector.
        /// </summary>
        public AzElRange Point2 { get; private set; }

        /// <summary> 
        /// Constructs an AzElRangeVector based off the specified arguments.
        /// </summary>
        public AzElRangeVector(AzElRange point1, AzElRange point2)
            : this()
        {
            // No check is made that the two points differ, so a zero-length vector is allowed.
            this.Point = point1;
            this.Point2 = point2;
        }

        /// <summary>
        /// Constructs an AzElRangeVector based off the up-level addition of the specified argument AzElRangeVector.
        /// </summary>
        public AzElRangeVector(AzElRangeVector vec)
            : this(vec.Point, vec.Point2)
        {
        }
        /// <summary>
        /// Returns the Core AzElRangeVector structure equivalent.
        /// </summary>
        internal Core.AzElRangeVector ToInternalAERV()
        {
            // Only the two points are converted; the core vector keeps the same start and end
            // order.
            return new Core.AzElRangeVector(this.Point.ToInternalAER(), this.Point2.ToInternalAER());
        }
    }
}
