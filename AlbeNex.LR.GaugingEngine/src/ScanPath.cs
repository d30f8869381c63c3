using System;
using Newtonsoft.Json;
using AlbeNex.LR.API;
using AlbeNex.LR.Common;
using System.Collections.Generic;
using System.Linq;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// <para>An <see cref="IList{T}"/> of 3D scan muliti-line segment paths with no repeat (common) points.</para>
    /// <para><see cref="ScanPath"/> is used in <see cref="IGaugingEngine6"/> methods.</para>
    /// </summary>
    internal partial class ScanPath : ICloneable
    {
        public ScanPath()
            : this(PointDataFormat.LR_XYZ)
        {
        }

        /// <summary>
        /// The storage format is fixed first by the chained constructor, so CopyFrom's assignment
        /// of the same format passes the empty-container check.
        /// </summary>
        public ScanPath(ScanPath other)
            : this(other._storageFormat)
        {
            CopyFrom(other);
        }
        /// <summary>This is the 3rd order structure used to internally
        /// store the scan paths.  Roughly, the data structure is:
        /// ScanPath
        ///     +--Segment[0]
        ///     |   +--pt[0]
        ///     |   +--pt[1]
        ///     |   ...
        ///     +--Segment[1]
        ///     |   +--pt[0]
        ///     |   +--pt[1]
        ///     |   ...
        /// </summary>
        List<List<double[]>> _scanPath = new List<List<double[]>>();

        /// <summary>
        /// This variable stores which INTERNAL (not serialized) storage format is being used, either
        /// rectangular or spherical.
        /// </summary>
        PointDataFormat _storageFormat = PointDataFormat.LR_XYZ;


        /// <summary>
        /// Construct an empty <see cref="ScanPath"/> with the given point format
        /// </summary>
        /// <param name="storageFormat">The point format of this <see cref="ScanPath"/></param>
        public ScanPath(PointDataFormat storageFormat)
        {
            _storageFormat      = storageFormat;
            SerializationFormat = storageFormat;
        }

        /// <summary>Build an instance of ScanPath that has one path segment, and
        /// this is an AER formatted scanpath in radians and range distance units.</summary>
        /// <param name="points">one segment of the scanpath</param>
        public ScanPath(IEnumerable<AzElRangeQuality> points)
        {
            // The format is set while the path is still empty, because InternalDataFormat refuses
            // a change once segments exist.
            SerializationFormat = InternalDataFormat = PointDataFormat.LR_AER;

            this.AddSegment(points.Select(p => (AzElRange)p));
        }

        /// <summary>Build an instance of ScanPath that has one path segment, and
        /// this is an XYZ formatted scanpath in distance units.</summary>
        /// <param name="points">one segment of the scanpath</param>
        public ScanPath(IEnumerable<Point3D> points)
        {
            SerializationFormat = InternalDataFormat = PointDataFormat.LR_XYZ;

            this.AddSegment(points);
        }

        /// <summary>
        /// Used by the json serializer to construct an instance of a <see cref="ScanPath"/>.
        /// </summary>
        /// <param name="storageFormat">This is the point format for all points in the scan path</param>
        /// <param name="data">a data element consisting of a double array of length 3.</param>
        public ScanPath(PointDataFormat storageFormat, IEnumerable<double[]> data)
        {
            // The points become one segment whatever the serialized segment count. Point arrays
            // are added by reference, not copied.
            InternalDataFormat = SerializationFormat = storageFormat;
            List<double[]> newSegment = new List<double[]>();
            newSegment.AddRange(data);
            _scanPath.Add(newSegment);
        }

        /// <summary>
        /// Append another scan path to this scan path, this will make a longer sequence of points
        /// which will include what was in the original with a copy of newPath appended.
        /// </summary>
        /// <param name="other">newPath to append to this instances sequence of points.</param>
        public void Append(ScanPath other)
        {
            // Each source segment stays its own segment. Points are converted to this path's
            // storage format as they are copied, so the two paths share no arrays.
            foreach(List<double[]> otherSeg in other._scanPath)
            {
                List<double[]> newSeg = new List<double[]>();
                _scanPath.Add(newSeg);

                foreach(double[] otherPt in otherSeg)
                {
                    double[] newPt;
                    if (this.InternalDataFormat == other.InternalDataFormat)
                    {
                        // A fresh three-element array keeps later in-place edits, such as
                        // ScaleLinear or Transform, on this path from changing the source path.
                        newPt = new double[3];
                        Array.Copy(otherPt, newPt, otherPt.Length);
                    }
                    else if (this.InternalDataFormat == PointDataFormat.LR_AER &&
                             other.InternalDataFormat == PointDataFormat.LR_XYZ)
                    {
                        var aer = new Point3D(otherPt).ToAzElRange();
                        newPt   = new double[] { aer.Az, aer.El, aer.Range };
                    }
                    else if (this.InternalDataFormat == PointDataFormat.LR_XYZ &&
                             other.InternalDataFormat == PointDataFormat.LR_AER)
                    {
                        var xyz = new Point3D(new AzElRange(otherPt[0], otherPt[1], otherPt[2]));
                        newPt   = new double[] { xyz.X, xyz.Y, xyz.Z };
                    }
                    else
                    {
                        throw new InvalidOperationException("Unexpected internal data format combination");
                    }

                    newSeg.Add(newPt);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of data that will be serialized for this object.
        /// This defaults to LR_XYZ on construction of a <see cref="ScanPath"/> and
        /// must be set prior to serialization if an alternate format is desired.
        /// </summary>
        [JsonProperty("DataFormat")]
        public PointDataFormat SerializationFormat { get; set; }

        /// <summary>
        /// Gets or sets the storage format to perform the next append of data to.
        /// If there is already data stored in the scanpath, it must be of the type specified
        /// here (if LR_AER, then the stored data must be AER) otherwise an exception is thrown.
        /// </summary>
        PointDataFormat InternalDataFormat
        {
            get { return this._storageFormat; }
            // The format may only change while the path has no segments. Otherwise stored triples
            // would be read in the wrong form. Setting the same value is always allowed.
            set
            {
                if (_storageFormat != value)
                {
                    if (this._scanPath.Count == 0)
                    {
                        _storageFormat = value;
                    }
                    else
                    {
                        MError.Throw("Cannot change data format of non-empty container");
                    }
                }
            }
        }

        /// <summary>
        /// Reset the contents of this instance of ScanPath to an empty state.
        /// </summary>
        public void Clear()
        {
            this._scanPath.Clear();
        }

        public int SegmentCount
        {
            get { return this._scanPath.Count; }
        }

        /// <summary>
        /// Each segment of n points has n - 1 lines; for example, segments of 4 and 3 points give
        /// 5. An empty segment counts -1 and lowers the total.
        /// </summary>
        public int TotalLineCount
        {
            get { return this._scanPath.Sum(x => x.Count - 1); }
        }

        public int TotalPointCount
        {
            get { return this._scanPath.Sum(x => x.Count); }
        }

        /// <summary>Get count of line segments in a scan path segment</summary>
        public int SegmentLineCount(int segmentIndex)
        {
            return _scanPath[segmentIndex].Count - 1;
        }

        /// <summary>Get count of points in a scan path segment</summary>
        public int SegmentPointCount(int segmentIndex)
        {
            // A negative index throws, but an index past the end returns zero instead of throwing.
            if (segmentIndex < 0)
            {
                throw ExceptionHelper.Log(new ArgumentException("invalid index", "segmentIndex"), null, LogLevel.Debug);
            }
            if (segmentIndex >= this.SegmentCount)
            {
                // return zero points
                return 0;
            }
            return this._scanPath[segmentIndex].Count;
        }

        /// <summary>
        /// Get an <see cref="IEnumerable{T}"/> over a given segment.  For example to iterate
        /// the points in a ScanPath over each segment, loop on the segment count, and the nested
        /// loop over a scan path segment.
        /// </summary>
        /// <param name="segmentIndex"></param>
        /// <returns></returns>
        public IEnumerable<Point3D> SegmentPointsXYZ(int segmentIndex)
        {
            // The result is a deferred query over the live segment. Points added to that segment
            // before enumeration are included.
            switch (this.InternalDataFormat)
            {
                case PointDataFormat.LR_AER:
                    return _scanPath[segmentIndex].Select(x => new Point3D(new AzElRange(x[0], x[1], x[2])));
                case PointDataFormat.LR_XYZ:
                    return _scanPath[segmentIndex].Select(x => new Point3D(x));
                default:
                    MError.Throw("Unknown DataFormat type");
                    return null;
            }
        }

        /// <summary>
        /// Get an <see cref="IEnumerable{T}"/> over a given segment.  For example to iterate
        /// the points in a ScanPath over each segment, loop on the segment count, and the nested
        /// loop over a scan path segment.
        /// </summary>
        /// <param name="segmentIndex"></param>
        /// <returns></returns>
        public IEnumerable<AzElRange> SegmentPointsAER(int segmentIndex)
        {
            switch (this.InternalDataFormat)
            {
                case PointDataFormat.LR_AER:
                    return _scanPath[segmentIndex].Select(x => new AzElRange(x[0], x[1], x[2]));
                case PointDataFormat.LR_XYZ:
                    return _scanPath[segmentIndex].Select(x => new Point3D(x).ToAzElRange());
                default:
                    MError.Throw("Unknown DataFormat type");
                    return null;
            }
        }

        /// <summary>
        /// Gets the data used for serialization (internal use only)
        /// </summary>
        [JsonProperty("Segments", TypeNameHandling = TypeNameHandling.None)]
        public IEnumerable<IEnumerable<double[]>> SerializationData
        {
            get
            {
                // When the formats match, the live internal lists are returned without conversion.
                // Otherwise each point is converted lazily while it is serialized.
                if (this.SerializationFormat == this.InternalDataFormat)
                {
                    return _scanPath;
                }
                else if (this.SerializationFormat == PointDataFormat.LR_AER &&
                         this.InternalDataFormat == PointDataFormat.LR_XYZ)
                {
                    return _scanPath.Select(x => x.Select(y => { var aer = new Point3D(y).ToAzElRange(); return new double[] { aer.Az, aer.El, aer.Range }; }));
                }
                else if (this.SerializationFormat == PointDataFormat.LR_XYZ &&
                         this.InternalDataFormat == PointDataFormat.LR_AER)
                {
                    return _scanPath.Select(x => x.Select(y => new Point3D(new AzElRange(y[0], y[1], y[2])).ToArray()));
                }
                MError.Throw("Unknown storage format conversion");
                return null;
            }
        }

        /// <summary>
        /// Add a completed path segment to the end of a scan path.  All points in the segment
        /// must be continuous (an intermediate point constructed to accomplish linear motion if
        /// required), and from the current end of the last segment.
        /// </summary>
        /// <param name="newPoints"></param>
        public void AddSegment(IEnumerable<Point3D> newPoints)
        {
            switch (this.InternalDataFormat)
            {
                case PointDataFormat.LR_AER:
                    this.AddSegment(newPoints.Select(pt => { var aer = pt.ToAzElRange(); return new double[] { aer.Az, aer.El, aer.Range }; }));
                    break;
                case PointDataFormat.LR_XYZ:
                    this.AddSegment(newPoints.Select(pt => new double[] { pt.X, pt.Y, pt.Z }));
                    break;
                default:
                    MError.Throw("Unknown DataFormat type");
                    break;
            }
        }

        /// <summary>
        /// Adds a segment through the given points (e.g. a line from its start to its end).
        /// </summary>
        public void AddSegment(params AzElRange[] newPoints)
        {
            this.AddSegment((IEnumerable<AzElRange>)newPoints);
        }

        /// <summary>
        /// Add a completed path segment to the end of a scan path.  All points in the segment
        /// must be continuous (an intermediate point constructed to accomplish linear motion if
        /// required), and from the current end of the last segment.
        /// </summary>
        /// <param name="newPoints"></param>
        public void AddSegment(IEnumerable<AzElRange> newPoints)
        {
            switch (this.InternalDataFormat)
            {
                case PointDataFormat.LR_AER:
                    this.AddSegment(newPoints.Select(p => new double[] { p.Az, p.El, p.Range }));
                    break;
                case PointDataFormat.LR_XYZ:
                    this.AddSegment(newPoints.Select(p => { Point3D pt = new Point3D(p); return new double[] { pt.X, pt.Y, pt.Z }; }));
                    break;
                default:
                    MError.Throw("Unknown DataFormat type");
                    break;
            }
        }

        internal AzElRange GetAERAt(int index)
        {
            var pt = this.GetPointAt(index);
            switch (this.InternalDataFormat)
            {
                case PointDataFormat.LR_AER:
                    return new AzElRange(pt[0], pt[1], pt[2]);
                case PointDataFormat.LR_XYZ:
                    return new Point3D(pt[0], pt[1], pt[2]).ToAzElRange();
                default:
                    MError.Throw("Unknown DataFormat type");
                    return new AzElRange();
            }
        }

        internal Point3D GetPoint3DAt(int index)
        {
            var pt = this.GetPointAt(index);
            switch (this.InternalDataFormat)
            {
                case PointDataFormat.LR_AER:
                    return new Point3D(new AzElRange(pt[0], pt[1], pt[2]));
                case PointDataFormat.LR_XYZ:
                    return new Point3D(pt[0], pt[1], pt[2]);
                default:
                    MError.Throw("Unknown DataFormat type");
                    return new Point3D();
            }
        }

        /// <summary>
        /// The index is flat across all segments. For example, with segments of 3 and 2 points,
        /// index 4 is the second point of the second segment. Running past the end throws
        /// IndexOutOfRangeException.
        /// </summary>
        private double[] GetPointAt(int index)
        {
            var start = 0;
            var end = 0;
            foreach (var segment in this._scanPath)
            {
                end += segment.Count;
                if (index < end)
                {
                    // The stored array is returned itself, so a caller writing to it changes the
                    // path.
                    return segment[index - start];
                }
                start = end;
            }
            throw ExceptionHelper.Log(new IndexOutOfRangeException(), null, LogLevel.Debug);
        }

        public void AddSegment(IEnumerable<double[]> newCoordinates)
        {
            // The sequence is copied into a new list, but the point arrays themselves are kept by
            // reference.
            this._scanPath.Add(new List<double[]>(newCoordinates));
        }

        public object Clone()
        {
            return new ScanPath(this);
        }

        private void CopyFrom(ScanPath other)
        {
            // Clearing first lets the format assignment succeed when this path already held data.
            this.Clear();
            this.InternalDataFormat     = other.InternalDataFormat;
            this.SerializationFormat    = other.SerializationFormat;
            this.Append(other);
        }
    }
}
