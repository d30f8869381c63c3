using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using AlbeNex.LR.API;
using AlbeNex.LR.Common;
using AlbeNex.LR.MathLib;
using AzElRange = AlbeNex.LR.API.AzElRange;

namespace AlbeNex.LR.GaugingEngine {
   /// <summary>
   /// A class used to hold scanned data points along with various scan information and
   /// methods to operate on the data.
   /// 
   /// The Json.Net serializer is used to handle storing/loading of scan data.
   /// 
   /// To control how the serializer handles serialization or deserialization use the "Json[...]Attribute"
   /// annotations. Use these to fine-tune the automatic serialization behavior.
   /// 
   /// Look at the Properties being annotated with "[JsonProperty()]" for an example.
   /// </summary>
   class ScanData {
      public enum CoordSysHint {
         LR = 0,
         User = 1
      }

      private class ScanDataPoint {
         public ScanDataPoint(double v1, double v2, double v3, double v4, int index) {
            Point = new double[] {v1, v2, v3, v4};
            Index = index;
         }

         public double[] Point { get; private set; }
         public int Index { get; private set; }
         public byte Flags { get; private set; }
      }

      private PointDataFormat _storageFormat = PointDataFormat.LR_AER;
      private System.Collections.Generic.List<ScanDataPoint> _scanData = new System.Collections.Generic.List<ScanDataPoint>();
      private int _maxScanLineIndex = -1;

      public ScanData() : this(PointDataFormat.LR_AER) { }

      public ScanData(PointDataFormat storageFormat) {
         _storageFormat = storageFormat;
         SerializationFormat = storageFormat;
      }

      /// <summary>
      /// Chained to no other constructor, so the storage format is set through InternalDataFormat
      /// while the list is still empty, before any points are added.
      /// </summary>
      public ScanData(IEnumerable<AzElRangeQuality> points, int index = 0) {
         // Raw data is in AZ/EL
         InternalDataFormat = SerializationFormat = PointDataFormat.LR_AER;
         // Add point data to internal structure according to the storage combination specified above
         AddScanData(points, index);
      }

      public ScanData(IEnumerable<AzElRangeQualityIndex> points) {
         // Raw data is in AZ/EL
         InternalDataFormat = SerializationFormat = PointDataFormat.LR_AER;
         AddScanData(points);
      }

      public ScanData(IEnumerable<Point3DQuality> points, int index = 0) {
         // Raw data is in XYZ
         InternalDataFormat = SerializationFormat = PointDataFormat.LR_XYZ;
         AddScanData(points, index);
      }

      public ScanData(PointDataFormat storageFormat, IEnumerable<double[]> data) {
         InternalDataFormat = SerializationFormat = storageFormat;
         // Each row is laid out as four point values followed by the scan line index, e.g. {x, y,
         // z, q, 3} goes to line 3; the index is truncated by the int cast and rows shorter than
         // five entries throw.
         _scanData.AddRange(data.Select((x) => new ScanDataPoint(x[0], x[1], x[2], x[3], (int)x[4])));
         // An empty row set leaves the maximum at -1, which makes a caller's 0..MaxScanLineIndex
         // loop run zero times.
         if (_scanData.Count > 0)
            _maxScanLineIndex = _scanData.Select((x) => x.Index).Max();
         else
            _maxScanLineIndex = -1;
      }

      /// <summary>
      /// Helper value whether the coordinate system is from LR or a user coordinate system.
      /// </summary>
      [JsonProperty("CoordSys")]
      public CoordSysHint CoordSys { get; set; }

      /// <summary>
      /// A flag from AlbeNex.LR.API.DualQualityThreshold which specifies the meaning of this
      /// item (alignment or measurement).
      /// </summary>
      [JsonProperty("Purpose")]
      public byte Purpose { get; set; }

      /// <summary>
      /// Gets/sets how the data is serialized to JSON
      /// </summary>
      [JsonProperty("DataFormat")]
      public PointDataFormat SerializationFormat { get; set; }

      /// <summary>
      /// Internal point on how data is stored internally on this object
      /// </summary>
      private PointDataFormat InternalDataFormat {
         get => _storageFormat;
         set {
            // Setting the current format again is a no-op even when points exist; only a real
            // change on a non-empty list is rejected, because stored values would otherwise be
            // read in the wrong form.
            if (_storageFormat != value) {
               if (_scanData.Count == 0)
                  _storageFormat = value;
               else
                  MError.Throw("Cannot change data format of non-empty container");
            }
         }
      }

      /// <summary>
      /// Retrieve the number of scan data points in a container
      /// </summary>
      public int Count {
         get { return _scanData.Count; }
      }

      /// <summary>
      /// Get all X/Y/Z + quality for any scan line index
      /// </summary>
      [JsonIgnore]
      public IEnumerable<Point3DQuality> ScanDataXYZQ {
         // Only points whose scan line index is zero or above are included, so negative indices
         // are left out here but kept by the unfiltered overload.
         get { return GetScanDataXYZQ(x => x >= 0); }
      }

      public IEnumerable<Point3DQuality> GetScanDataXYZQ(int index) {
         return GetScanDataXYZQ(x => x == index);
      }

      /// <summary>
      /// A null filter selects every point, including those with negative indices.
      /// </summary>
      public IEnumerable<Point3DQuality> GetScanDataXYZQ(Func<int, bool> scanLineIndexFilter = null) {
         if (scanLineIndexFilter == null)
            scanLineIndexFilter = x => true;

         // The result is lazy, so the conversion runs on each enumeration and reflects points
         // added after this call.
         switch (InternalDataFormat) {
            case PointDataFormat.LR_AER: {
                  return _scanData.Where(x => scanLineIndexFilter(x.Index)).Select(x => new Point3DQuality(new AzElRangeQuality(x.Point)));
               }
            case PointDataFormat.LR_XYZ: {
                  return _scanData.Where(x => scanLineIndexFilter(x.Index)).Select(x => new Point3DQuality(x.Point));
               }
            default: {
                  MError.Throw("Unknown DataFormat type");
                  return null;
               }
         }
      }

      /// <summary>
      /// Get all scan data points in X/Y/Z, quality and their index location
      /// </summary>
      public IEnumerable<Tuple<Point3DQuality, int>> GetScanDataXYZQI() {
         switch (InternalDataFormat) {
            case PointDataFormat.LR_AER: {
                  return _scanData.Select(x => new Tuple<Point3DQuality, int>(
                     new Point3DQuality(new AzElRangeQuality(x.Point)), x.Index));
               }
            case PointDataFormat.LR_XYZ: {
                  return _scanData.Select(x => new Tuple<Point3DQuality, int>(
                     new Point3DQuality(x.Point), x.Index));
               }
            default: {
                  MError.Throw("Unknown DataFormat type");
                  return null;
               }
         }
      }

      /// <summary>
      /// Get all points in AZ/EL/Range + Quality
      /// </summary>
      [JsonIgnore]
      public IEnumerable<AzElRangeQuality> ScanDataAERQ {
         // As with ScanDataXYZQ, points with a negative scan line index are left out.
         get { return GetScanDataAERQ(x => x >= 0); }
      }

      /// <summary>
      /// Get all points for a specified scan line index in AZ/EL/Range + Quality
      /// </summary>
      public IEnumerable<AzElRangeQuality> GetScanDataAERQ(int index) {
         return GetScanDataAERQ(x => x == index);
      }

      public IEnumerable<AzElRangeQuality> GetScanDataAERQ(Func<int, bool> scanLineIndexFilter = null) {
         if (scanLineIndexFilter == null)
            scanLineIndexFilter = x => true;

         switch (InternalDataFormat) {
            case PointDataFormat.LR_AER: {
                  return _scanData.Where(x => scanLineIndexFilter(x.Index)).Select(x => new AzElRangeQuality(x.Point));
               }
            case PointDataFormat.LR_XYZ: {
                  return _scanData.Where(x => scanLineIndexFilter(x.Index)).Select(x => (AzElRangeQuality)new Point3DQuality(x.Point));
               }
            default: {
                  MError.Throw("Unknown DataFormat type");
                  return null;
               }
         }
      }

      /// <summary>
      /// Get all points in AZ/EL/Range + Quality and the index that they were scanned at
      /// </summary>
      public IEnumerable<AzElRangeQualityIndex> GetScanDataAERQI() {
         switch (InternalDataFormat) {
            case PointDataFormat.LR_AER: {
                  return _scanData.Select(x => new AzElRangeQualityIndex(x.Point[0], x.Point[1], x.Point[2], x.Point[3], x.Index));
               }
            case PointDataFormat.LR_XYZ: {
                  return _scanData.Select(x => new AzElRangeQualityIndex(
                     (AzElRangeQuality)new Point3DQuality(x.Point), x.Index));
               }
            default: {
                  MError.Throw("Unknown DataFormat type");
                  return null;
               }
         }
      }

      /// <summary>
      /// Holds -1 until a point has been added; Clear does not reset it.
      /// </summary>
      public int MaxScanLineIndex {
         get { return _maxScanLineIndex; }
      }

      public int PointCountAtIndex(int index) {
         return PointCountAtIndex(x => x == index);
      }

      public int PointCountAtIndex(Func<int, bool> indexFilter) {
         return _scanData.Where(x => indexFilter(x.Index)).Count();
      }

      public IEnumerable<Tuple<int, int>> PointCountsForAllIndices() {
         // Returns one (index, count) pair per scan line that has points, sorted by index; lines
         // with no points are absent rather than reported as zero.
         return _scanData.GroupBy(x => x.Index).Select((group) => Tuple.Create(group.Key, group.Count())).OrderBy((tuple) => tuple.Item1);
      }

      /// <summary>
      /// Add scan data from an API measurement scan only (symmetrized points are not supported)
      /// </summary>
      public void AddScanData(IEnumerable<Point3DQuality> newPoints, int scanLineIndex = 0) {
         // The count is taken first so that an empty input leaves the maximum index untouched.
         int before = _scanData.Count();
         switch (InternalDataFormat) {
            case PointDataFormat.LR_AER: {
                  // Each XYZ point is turned into az/el/range before storing, so the stored values
                  // always match the container's format.
                  _scanData.AddRange(newPoints.Select(pt => { var p = (AzElRangeQuality)pt; return new ScanDataPoint(p.Az, p.El, p.Range, p.Quality, scanLineIndex); }));
                  break;
               }
            case PointDataFormat.LR_XYZ: {
                  _scanData.AddRange(newPoints.Select(pt => new ScanDataPoint(pt.X, pt.Y, pt.Z, pt.Q, scanLineIndex)));
                  break;
               }
            default: {
                  MError.Throw("Unknown DataFormat type");
                  break;
               }
         }
         // Only the index passed in is compared, because every point in this call is given that
         // same index.
         if (_scanData.Count() > before) {
            _maxScanLineIndex = Math.Max(_maxScanLineIndex, scanLineIndex);
         }
      }

      public void AddScanData(IEnumerable<AzElRangeQuality> newPoints, int scanLineIndex = 0) {
         int before = _scanData.Count();
         switch (InternalDataFormat) {
            case PointDataFormat.LR_AER: {
                  _scanData.AddRange(newPoints.Select(p => new ScanDataPoint(p.Az, p.El, p.Range, p.Quality, scanLineIndex)));
                  break;
               }
            case PointDataFormat.LR_XYZ: {
                  // The conversion happens once, when the points are added; later reads return the
                  // stored XYZ values.
                  _scanData.AddRange(newPoints.Select(p => { var pt = new Point3DQuality(p); return new ScanDataPoint(pt.X, pt.Y, pt.Z, pt.Q, scanLineIndex); }));
                  break;
               }
            default: {
                  MError.Throw("Unknown DataFormat type");
                  break;
               }
         }
         if (_scanData.Count() > before) {
            _maxScanLineIndex = Math.Max(_maxScanLineIndex, scanLineIndex);
         }
      }

      public void AddScanData(IEnumerable<AzElRangeQualityIndex> newPoints) {
         int before = _scanData.Count();
         switch (InternalDataFormat) {
            case PointDataFormat.LR_AER: {
                  _scanData.AddRange(newPoints.Select(p => new ScanDataPoint(p.Az, p.El, p.Range, p.Quality, p.Index)));
                  break;
               }
            case PointDataFormat.LR_XYZ: {
                  _scanData.AddRange(newPoints.Select(p => { var pt = new Point3DQuality((AzElRangeQuality)p); return new ScanDataPoint(pt.X, pt.Y, pt.Z, pt.Q, p.Index); }));
                  break;
               }
            default: {
                  MError.Throw("Unknown DataFormat type");
                  break;
               }
         }
         if (_scanData.Count() > before) {
            // Points here carry their own indices, so the maximum is taken again over the whole
            // list rather than from a single value.
            _maxScanLineIndex = _scanData.Max(p => p.Index);
         }
      }

      /// <summary>
      /// Encode the internal point format to one of the supported output formats so
      /// that it can be serialized appropriately by the Json.Net serializer.
      /// 
      /// Returning it from the getter will convert it as appropriate.
      /// </summary>
      [JsonProperty("Data", TypeNameHandling = TypeNameHandling.None)]
      public IEnumerable<double[]> SerializationData {
         get {
            // Format of entries in data are known, just output
            if (SerializationFormat == InternalDataFormat) {
               return _scanData.Select(x => new double[] { x.Point[0], x.Point[1], x.Point[2], x.Point[3], x.Index });
            }
            else {
               // Convert from XYZ to AER
               if (SerializationFormat == PointDataFormat.LR_AER && InternalDataFormat == PointDataFormat.LR_XYZ) {
                  return _scanData.Select(x => {
                     var pt = (AzElRangeQuality)new Point3DQuality(x.Point);
                     return new double[] { pt.Az, pt.El, pt.Range, pt.Quality, x.Index };
                  });
               }
               // Convert from AER to XYZ
               else if (SerializationFormat == PointDataFormat.LR_XYZ && InternalDataFormat == PointDataFormat.LR_AER) {
                  return _scanData.Select(x => {
                     var pt = new Point3DQuality(new AzElRangeQuality(x.Point));
                     return new double[] { pt.X, pt.Y, pt.Z, pt.Q, x.Index };
                  });
               }
            }
            // Reached only when the two formats differ and are not the AER/XYZ pair handled above.
            MError.Throw("Unknown storage format conversion");
            return null;
         }
      }

      public void Clear() {
         // The maximum scan line index is kept, so loops up to MaxScanLineIndex still visit the
         // old lines and find no points.
         _scanData.Clear();
      }

      public void ScaleLinear(double factor) {
         foreach (var pt in _scanData) {
            // In AER form a linear scale only alters range, since angles do not scale; quality in
            // the fourth slot is left alone in both forms.
            if (_storageFormat == PointDataFormat.LR_AER) {
               // Keep az/el, scale range only
               pt.Point[2] *= factor;
            }
            else if (_storageFormat == PointDataFormat.LR_XYZ) {
               pt.Point[0] *= factor;
               pt.Point[1] *= factor;
               pt.Point[2] *= factor;
            }
         }
      }

      public void Transform(AsiTransformationMatrix tfm) {
         Transform(new Transform3D(tfm));
      }

      public void Transform(Transform3D tfm) {
         // Transform to common format prior to apply
         foreach (var pt in _scanData) {
            // Both forms are brought into Cartesian coordinates, because the transform works on
            // Point3D.
            var ptT = (_storageFormat == PointDataFormat.LR_XYZ) ? new Point3D(pt.Point) : new Point3D(new AzElRange(pt.Point));
            ptT = tfm * ptT;
            // Only the first three values are overwritten, so the quality in the fourth slot stays
            // as it was.
            Array.Copy((_storageFormat == PointDataFormat.LR_XYZ) ? ptT.ToArray() : new AzElRange(ptT).ToArray(), pt.Point, 3);
         }
      }
   }
}
