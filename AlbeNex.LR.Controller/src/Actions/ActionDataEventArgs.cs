/*
 * Defines the result objects that controller actions hand back: each data type derives from
 * ActionData, which holds a label, an error code and an error string, and ActionDataEventArgs
 * wraps one for event delivery. Derived types add measured geometry (single az/el/range points,
 * point lists, nested FS and BS lists, circle fits, radii) and expose it through properties tagged
 * with TypeConverter and Browsable attributes for property-grid display. Two virtual methods form
 * the shared chain. GetMeasurementPoints starts from ActionData's empty collection, and each
 * override calls base and then appends its own Cartesian points. LogFileString starts a line with
 * the label through base.ToString and adds coordinates converted to user units by the
 * DisplayFormat singleton.
 */
using System;

namespace AlbeNex.LR.Controller.Actions
{

    /// <summary>
    /// Event payload wrapper: handlers read the result through the public Data field, which the
    /// constructor sets but which stays writable because it is a plain field.
    /// </summary>
    internal class ActionDataEventArgs : EventArgs
    {
        public ActionData Data;

        public ActionDataEventArgs(ActionData d)
        {
            Data = d;
        }
    }

    /// <summary>
    /// Base result object. Label, ErrorCode and ErrorString are set only by the constructor and
    /// have no setters, so they cannot change after creation. Derived types that need mutable state
    /// add their own settable properties.
    /// </summary>
    internal class ActionData
    {
        private string _label;
        private Core.ClrError _errorCode;
        private string _errorString;

        public ActionData(string label, Core.ClrError errorCode, string errorString)
        {
            _label = label;
            _errorCode = errorCode;
            _errorString = errorString;
        }

        public string Label { get { return _label; } }
        public Core.ClrError ErrorCode { get { return _errorCode; } }
        public string ErrorString { get { return _errorString; } }

        /// <summary>
        /// Derived LogFileString overrides call base.ToString(), which resolves here because no
        /// derived type overrides ToString, so the label is always the first comma-separated field
        /// of a log line.
        /// </summary>
        public override string ToString()
        {
            return _label;
        }

        public virtual string LogFileString()
        {
            // For simple data object, return label. Derived classes can override this if more 
            // information should be encoded into the log,
            return _label;
        }

        /// <summary>
        /// Calculates the measured points used by the AP2AnalogPlotControl.
        /// </summary>
        /// <returns>A collection of Cartesian measured points.</returns>
        public virtual MathLib.AsiPoint3DCollection GetMeasurementPoints()
        {
            // By default, we can not support measured points for a simple data
            // object since it does not exist in Cartesian space. The derived classes
            // may override this method to add the measured points to the returned
            // collection of points.
            return new MathLib.AsiPoint3DCollection();                  
        }
    }

    /// <summary>
    /// Circle-fit scan result. It passes scan line number 0 to the ScanActionData constructor, so
    /// ScanLineNumber reads 0 and ScanLineNumbers stays null. It does not override
    /// GetMeasurementPoints, so the plotted points are the scan points inherited from
    /// ScanActionData, not the fitted center.
    /// </summary>
    internal class CircleScanActionData : ScanActionData, IPointConverter, IVectorConverter
    {
        private MathLib.AsiCylinderEdge _cir;
        private double _quality;

        internal CircleScanActionData(string label, MathLib.AsiCylinderEdge cir, double quality, Common.MList<Core.AzElRangeQuality> ap, Core.ClrError errorCode, string errorString)
            : base(label, 0, ap, errorCode, errorString)
        {
            _cir = cir;
            _quality = quality;
        }
        /// <summary>
        /// Radius and the center and normal components are read from _cir on every get and nothing
        /// is cached, so they always reflect the edge object passed to the constructor.
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(LinearConverter))]
        public double Radius { get { return _cir.Radius; } }
        [System.ComponentModel.TypeConverter(typeof(Point3DConverter))]
        public double X { get { return _cir.Center.X; } }
        [System.ComponentModel.TypeConverter(typeof(Point3DConverter))]
        public double Y { get { return _cir.Center.Y; } }
        [System.ComponentModel.TypeConverter(typeof(Point3DConverter))]
        public double Z { get { return _cir.Center.Z; } }
        [System.ComponentModel.TypeConverter(typeof(Vector3DConverter))]
        public double I { get { return _cir.Normal.I; } }
        [System.ComponentModel.TypeConverter(typeof(Vector3DConverter))]
        public double J { get { return _cir.Normal.J; } }
        [System.ComponentModel.TypeConverter(typeof(Vector3DConverter))]
        public double K { get { return _cir.Normal.K; } }
        [System.ComponentModel.TypeConverter(typeof(Core.DoubleFormatterConverter))]
        public double Quality { get { return _quality; } }

        /// <summary>
        /// Builds eight fields: label, center X/Y/Z, normal I/J/K and radius, each converted from
        /// internal to user units by DisplayFormat first. The round-trip "R" format with the
        /// invariant culture keeps full double precision and a '.' decimal separator on any machine
        /// locale. For example, label C1 with center (1.5, 0, 2), normal (0, 0, 1) and radius 0.25,
        /// after conversion, gives "C1, 1.5, 0, 2, 0, 0, 1, 0.25".
        /// </summary>
        public override string LogFileString()
        {
            Core.DisplayFormat displayFormat = Core.DisplayFormat.TheInstance;
            MathLib.AsiPoint3D center = displayFormat.PointUnitsToUserUnits(ConverterPoint);
            MathLib.AsiVector3D normal = displayFormat.VectorUnitsToUserUnits(ConverterVector);
            double r = displayFormat.LinearUnitsToUserUnits(Radius);
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}, {1:R}, {2:R}, {3:R}, {4:R}, {5:R}, {6:R}, {7:R}",
                base.ToString(),
                center.X, center.Y, center.Z,
                normal.I, normal.J, normal.K,
                    r);
        }
        /// <summary>
        /// The setter body is empty, so assigned values are discarded and the getter always returns
        /// _cir's center. ConverterPoint and ConverterVector are hidden from the grid and feed the
        /// unit conversion in LogFileString.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public MathLib.AsiPoint3D ConverterPoint { get { return _cir.Center; } set { } }

        [System.ComponentModel.Browsable(false)]
        public MathLib.AsiVector3D ConverterVector { get { return _cir.Normal; } set { } }
    }

    internal partial class LoadAngleCalibrationParameterFileActionData : ActionData
    {
        internal LoadAngleCalibrationParameterFileActionData(string label, Core.ClrError errorCode, string errorString)
            : base(label, errorCode, errorString)
        {
        }
    }

    /// <summary>
    /// Two-point line result: the first point and its X, Y, Z, Range, Azimuth and Elevation come
    /// from PointActionData, and the second point is held here behind the properties with the '2'
    /// suffix.
    /// </summary>
    internal class LineActionData : PointActionData
    {
        private MathLib.AzElRange _point2;

        //**************************************************************************************
        internal LineActionData(string label, Core.AzElRangeQuality ap, MathLib.AzElRange pt2,
         Core.ClrError errorCode, string errorString) : base(label, ap, errorCode, errorString)
        {
            // Only the raw az/el/range of the second point is stored. X2, Y2 and Z2 each call
            // ToAsiPoint3D again on every read instead of caching a Cartesian point.
            _point2 = pt2;
        }
        //**************************************************************************************
        [System.ComponentModel.TypeConverter(typeof(Point3DConverter))]
        public double X2 { get { return _point2.ToAsiPoint3D().X; } }
        //**************************************************************************************
        [System.ComponentModel.TypeConverter(typeof(Point3DConverter))]
        public double Y2 { get { return _point2.ToAsiPoint3D().Y; } }

        //**************************************************************************************
        [System.ComponentModel.TypeConverter(typeof(Point3DConverter))]
        public double Z2 { get { return _point2.ToAsiPoint3D().Z; } }

        //**************************************************************************************
        [System.ComponentModel.TypeConverter(typeof(LinearConverter))]
        public double Range2 { get { return _point2.Range; } }

        [System.ComponentModel.TypeConverter(typeof(AngleConverter))]
        public double Azimuth2 { get { return _point2.Az; } }

        //**************************************************************************************
        [System.ComponentModel.TypeConverter(typeof(AngleConverter))]
        public double Elevation2 { get { return _point2.El; } }

        //**************************************************************************************
        public override MathLib.AsiPoint3DCollection GetMeasurementPoints()
        {
            // The base chain yields ActionData's empty collection plus PointActionData's single
            // point. Appending _point2 therefore gives exactly two points, in the order first
            // point, second point.
            MathLib.AsiPoint3DCollection collection = base.GetMeasurementPoints();
            collection.Add(_point2.ToAsiPoint3D());
            return collection;
        }

        //**************************************************************************************
        public override string LogFileString()
        {
            // Only the first point's coordinates go into the log line, and _point2 is not written.
            // For example, label L1 at (1, 2, 3) in user units gives "L1, 1, 2, 3".
            Core.DisplayFormat displayFormat = Core.DisplayFormat.TheInstance;
            MathLib.AsiPoint3D pt = displayFormat.PointUnitsToUserUnits(ConverterPoint);
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:R}, {1:R}, {2:R}, {3:R}",
                base.ToString(),
                pt.X, pt.Y, pt.Z
                );
        }
    }

    /// <summary>
    /// Calibration result holding two lists, FsPoints and BsPoints, each replaceable through its
    /// public setter.
    /// </summary>
    internal class MCMCalibrationActionData : ActionData
    {
        private Common.MList<Core.AzElRangeQuality> _fsPoints;
        private Common.MList<Core.AzElRangeQuality> _bsPoints;

        //************************************************************************
        internal MCMCalibrationActionData(string label, Common.MList<Core.AzElRangeQuality> fs, Common.MList<Core.AzElRangeQuality> bs,
         Core.ClrError errorCode, string errorString)
            : base(label, errorCode, errorString)
        {
            _fsPoints = fs;
            _bsPoints = bs;
        }
        //************************************************************************
        [System.ComponentModel.Browsable(true)]
        public Common.MList<Core.AzElRangeQuality> FsPoints { get { return _fsPoints; } set { _fsPoints = value; } }
        //************************************************************************
        [System.ComponentModel.Browsable(true)]
        public Common.MList<Core.AzElRangeQuality> BsPoints { get { return _bsPoints; } set { _bsPoints = value; } }
        //************************************************************************
        public override MathLib.AsiPoint3DCollection GetMeasurementPoints()
        {
            // Appends every FS point and then every BS point, each converted to Cartesian. For
            // example, 3 FS and 2 BS points yield 5 points with the FS points first. Both lists
            // must be non-null, because foreach over a null list throws NullReferenceException.
            MathLib.AsiPoint3DCollection collection = base.GetMeasurementPoints();
            foreach (Core.AzElRangeQuality azElForFs in _fsPoints)
            {
                collection.Add(azElForFs.ToAsiPoint3D());
            }
            foreach (Core.AzElRangeQuality azElForBs in _bsPoints)
            {
                collection.Add(azElForBs.ToAsiPoint3D());
            }
            return collection;
        }
    }

    /// <summary>
    /// Progress notification that adds only Message. Unlike the base values, Message can be changed
    /// after construction through its setter.
    /// </summary>
    internal class MCMCalibrationProgressActionData : ActionData
    {
        private string _message;

        internal MCMCalibrationProgressActionData(string label, string message, Core.ClrError errorCode, string errorString)
            : base(label, errorCode, errorString)
        {
            _message = message;
        }

        [System.ComponentModel.Browsable(true)]
        public string Message { get { return _message; } set { _message = value; } }
    }

    /// <summary>
    /// Unlike ScanActionData, the list passed in is stored as is rather than copied into a new
    /// list, so the caller and this object refer to the same list object.
    /// </summary>
    internal class MetrologyScanActionData : ActionData
    {
        private Common.MList<Core.AzElRangeVectorQuality> _actionPoints;
        private int _scanLineNumber;

        // This data type supports scan data including an arbitrarily large number of collected (per scan line) az/el/r/qual/fiber vector points. 
        internal MetrologyScanActionData(string label, int scanLineNumber, Common.MList<Core.AzElRangeVectorQuality> ap, Core.ClrError errorCode, string errorString)
            : base(label, errorCode, errorString)
        {
            _actionPoints = ap;
            _scanLineNumber = scanLineNumber;
        }
        [System.ComponentModel.Browsable(true)]
        public Common.MList<Core.AzElRangeVectorQuality> ScanData { get { return _actionPoints; } set { _actionPoints = value; } }
        [System.ComponentModel.Browsable(true)]
        public int ScanLineNumber { get { return _scanLineNumber; } set { _scanLineNumber = value; } }

        // Required for overlay in analog plot AP2 and SapQuickFitControl
        public override MathLib.AsiPoint3DCollection GetMeasurementPoints()
        {
            MathLib.AsiPoint3DCollection collection = base.GetMeasurementPoints();

            // Only the position part of each sample (point.Point) is plotted, and the rest of each
            // entry is not used here. _actionPoints is not null-checked, so ScanData must not be
            // set to null before this runs.
            foreach (Core.AzElRangeVectorQuality point in _actionPoints)
            {
                collection.Add(point.Point.ToAsiPoint3D());
            }
            return collection;
        }
    }

    /// <summary>
    /// Move result holding one az/el/range point. It overrides neither GetMeasurementPoints nor
    /// LogFileString, so it adds an empty point collection to the plot and logs only its label.
    /// Unlike PointActionData, it exposes no Quality.
    /// </summary>
    internal class MovePositionActionData : ActionData, IPointConverter
    {
        private Core.AzElRangeQuality _actionPoint;

        internal MovePositionActionData(string label, Core.AzElRangeQuality ap, Core.ClrError errorCode, string errorString)
            : base(label, errorCode, errorString)
        {
            _actionPoint = ap;
        }

        [System.ComponentModel.Browsable(false)]
        public Core.AzElRangeQuality ActionData { get { return _actionPoint; } set { _actionPoint = value; } }

        [System.ComponentModel.TypeConverter(typeof(Point3DConverter))]
        public double X { get { return _actionPoint.ToAsiPoint3D().X; } }
        
        [System.ComponentModel.TypeConverter(typeof(Point3DConverter))]
        public double Y { get {return _actionPoint.ToAsiPoint3D().Y;}}

        [System.ComponentModel.TypeConverter(typeof(Point3DConverter))]
        public double Z { get { return _actionPoint.ToAsiPoint3D().Z; } }

        [System.ComponentModel.TypeConverter(typeof(LinearConverter))]
        public double Range { get {return _actionPoint.Range;}}

        [System.ComponentModel.TypeConverter(typeof(AngleConverter))]
        public double Azimuth { get { return _actionPoint.Az; } }

        [System.ComponentModel.TypeConverter(typeof(AngleConverter))]
        public double Elevation { get { return _actionPoint.El; } }

        [System.ComponentModel.Browsable(false)]
        public MathLib.AsiPoint3D ConverterPoint { get { return _actionPoint.ToAsiPoint3D(); } set { } }
    }
    /// <summary>
    /// Base for single-point results. LineActionData, RetroReflectorActionData and SphereActionData
    /// extend it and inherit both its measurement point and its log format.
    /// </summary>
    internal class PointActionData : ActionData, IPointConverter
    {
        private Core.AzElRangeQuality _actionPoint;

        public PointActionData(string label, Core.AzElRangeQuality ap, Core.ClrError errorCode,
			string errorString)
            : base(label, errorCode, errorString)
        {
            _actionPoint = ap;
        }

        [System.ComponentModel.Browsable(false)]
        public Core.AzElRangeQuality ActionData { get { return _actionPoint; } set { _actionPoint = value; } }
     
        /// <summary>
        /// Quality is read from the stored point on each access and carries no TypeConverter
        /// attribute, so it gets the default double display.
        /// </summary>
        public double Quality { get { return _actionPoint.Quality; } }

        [System.ComponentModel.TypeConverter(typeof(Point3DConverter))]
        public double X { get { return _actionPoint.ToAsiPoint3D().X; } }
        
        [System.ComponentModel.TypeConverter(typeof(Point3DConverter))]
        public double Y { get {return _actionPoint.ToAsiPoint3D().Y;}}

        [System.ComponentModel.TypeConverter(typeof(Point3DConverter))]
        public double Z { get { return _actionPoint.ToAsiPoint3D().Z; } }

        [System.ComponentModel.TypeConverter(typeof(LinearConverter))]
        public double Range { get {return _actionPoint.Range;}}

        [System.ComponentModel.TypeConverter(typeof(AngleConverter))]
        public double Azimuth { get { return _actionPoint.Az; } }

        [System.ComponentModel.TypeConverter(typeof(AngleConverter))]
        public double Elevation { get { return _actionPoint.El; } }

        public override MathLib.AsiPoint3DCollection GetMeasurementPoints()
        {
            // Converts the one stored az/el/range point to Cartesian and appends it to the empty
            // base collection, giving one element that derived types can extend.
            MathLib.AsiPoint3DCollection collection = base.GetMeasurementPoints();
            collection.Add(_actionPoint.ToAsiPoint3D());
            return collection;
        }

        public override string LogFileString()
        {
            Core.DisplayFormat displayFormat = Core.DisplayFormat.TheInstance;
            MathLib.AsiPoint3D pt = displayFormat.PointUnitsToUserUnits(ConverterPoint);
            // No culture argument is passed, so each coordinate uses the current culture's default
            // number formatting, while fields are separated by ", ".
            return string.Format("{0}, {1}, {2}, {3}", 
                base.ToString(),
                pt.X, pt.Y, pt.Z);
        }

        [System.ComponentModel.Browsable(false)]
        public MathLib.AsiPoint3D ConverterPoint { get { return _actionPoint.ToAsiPoint3D(); } set { } }
    }

    /// <summary>
    /// Calibration result whose FS and BS data are lists of point lists. Confidence is stored and
    /// exposed but is not read by any method shown here.
    /// </summary>
    internal class RelativeMCMCalibrationActionData : ActionData
    {
        private Common.MList<Common.MList<Core.AzElRangeQuality>> _fsPoints;
        private Common.MList<Common.MList<Core.AzElRangeQuality>> _bsPoints;
        private double _confidence;

        //**************************************************************
        internal RelativeMCMCalibrationActionData(string label, Common.MList<Common.MList<Core.AzElRangeQuality>> fs,
           Common.MList<Common.MList<Core.AzElRangeQuality>> bs, double confidence, Core.ClrError errorCode, string errorString)
            : base(label, errorCode, errorString)
        {
            _fsPoints = fs;
            _bsPoints = bs;
            _confidence = confidence;
        }
        //**************************************************************
        [System.ComponentModel.Browsable(true)]
        public Common.MList<Common.MList<Core.AzElRangeQuality>> FsPoints { get { return _fsPoints; } set { _fsPoints = value; } }
        //**************************************************************
        [System.ComponentModel.Browsable(true)]
        public Common.MList<Common.MList<Core.AzElRangeQuality>> BsPoints { get { return _bsPoints; } set { _bsPoints = value; } }
        //**************************************************************
        [System.ComponentModel.Browsable(true)]
        public double Confidence { get { return _confidence; } set { _confidence = value; } }
        //**************************************************************
        public override MathLib.AsiPoint3DCollection GetMeasurementPoints()
        {
            // Flattens the nested lists in order, all FS groups first and then all BS groups. For
            // example, FS groups of 3 and 4 points plus one BS group of 2 give 9 points. Every
            // outer and inner list must be non-null for the enumeration to succeed.
            MathLib.AsiPoint3DCollection collection = base.GetMeasurementPoints();
            foreach (Common.MList<Core.AzElRangeQuality> listForFS in _fsPoints)
            {
                foreach ( Core.AzElRangeQuality azElForFs in listForFS)
                {
                    collection.Add(azElForFs.ToAsiPoint3D());
                }
            }
            foreach (Common.MList<Core.AzElRangeQuality> listForBS in _bsPoints)
            {
                foreach (Core.AzElRangeQuality azElForBs in listForBS)
                {
                    collection.Add(azElForBs.ToAsiPoint3D());
                }
            }
            return collection;
        }
    }

    /// <summary>
    /// Progress notification for the relative calibration. It mirrors
    /// MCMCalibrationProgressActionData, with Message settable after construction.
    /// </summary>
    internal class RelativeMCMCalibrationProgressActionData : ActionData
    {
        private string _message;

        internal RelativeMCMCalibrationProgressActionData(string label, string message, Core.ClrError errorCode, string errorString)
            : base(label, errorCode, errorString)
        {
            _message = message;
        }

        [System.ComponentModel.Browsable(true)]
        public string Message { get { return _message; } set { _message = value; } }
    }

    /// <summary>
    /// Adds a radius to the single point. LogFileString here writes the same four fields as
    /// PointActionData's version, so Radius does not appear in the log line.
    /// </summary>
    internal class RetroReflectorActionData : PointActionData, IPointConverter
    {
        private double _rRadius;

        //**************************************************************************************
        internal RetroReflectorActionData(string label, Core.AzElRangeQuality ap, double radius, Core.ClrError errorCode, string errorString) : base(label, ap, errorCode, errorString)
        {
            _rRadius = radius;
        }
   
        //**************************************************************************************
        [System.ComponentModel.TypeConverter(typeof(LinearConverter))]
        public double Radius { get { return _rRadius; } }

        //**************************************************************************************
        public override string LogFileString()
        {
            Core.DisplayFormat displayFormat = Core.DisplayFormat.TheInstance;
            MathLib.AsiPoint3D pt = displayFormat.PointUnitsToUserUnits(ConverterPoint);
            return string.Format("{0}, {1}, {2}, {3}", 
                base.ToString(),
                pt.X, pt.Y, pt.Z);
        }
    }

    // This represents a numerically indexable lightweight collection of points that should be measured in order.  
    // The class does not store any state about what order or measurement path the points were taken.
    internal class ScanActionData : ActionData
    {
        /// <summary>
        /// _scanLineIndices is filled only by the multi-line constructor, and _scanLineNumber is
        /// meaningful only for the single-line constructor.
        /// </summary>
        private Common.MList<Core.AzElRangeQuality> _actionPoints;
        private Common.MList<int> _scanLineIndices;
        private int _scanLineNumber;
        
        internal ScanActionData(string label, int scanLineNumber, Common.MList<Core.AzElRangeQuality> ap, Core.ClrError errorCode, string errorString)
            : base(label, errorCode, errorString)
        {
            // A new list is created and filled from ap instead of storing ap itself, and ap is not
            // null-checked here. This overload leaves _scanLineIndices null.
            _actionPoints = new Common.MList<Core.AzElRangeQuality>();
            _actionPoints.AddRange(ap);
            _scanLineNumber = scanLineNumber;
        }

        internal ScanActionData(string label, Common.MList<int> scanLineIndices, Common.MList<Core.AzElRangeQuality> ap, Core.ClrError errorCode, string errorString)
            : base (label, errorCode, errorString)
        {
            _actionPoints = new Common.MList<Core.AzElRangeQuality>();
            _actionPoints.AddRange(ap);
            _scanLineIndices = new Common.MList<int>();
            _scanLineIndices.AddRange(scanLineIndices);
            // In this multi-line form, the per-point line indices go into ScanLineNumbers and
            // ScanLineNumber is fixed at -1. The other constructor instead leaves ScanLineNumbers
            // null.
            _scanLineNumber = -1;
        }

        [System.ComponentModel.Browsable(true)]
        public Common.MList<Core.AzElRangeQuality> ScanData { get { return _actionPoints; } set { _actionPoints = value; } }
        [System.ComponentModel.Browsable(true)]
        public int ScanLineNumber { get { return _scanLineNumber; } set { _scanLineNumber = value; } }
        [System.ComponentModel.Browsable(true)]
        public Common.MList<int> ScanLineNumbers { get { return _scanLineIndices; } set { _scanLineIndices = value; } }

        // Required for overlay in analog plot AP2 and SapQuickFitControl
        public override MathLib.AsiPoint3DCollection GetMeasurementPoints()
        {
            MathLib.AsiPoint3DCollection collection = base.GetMeasurementPoints();
            // ScanData has a public setter that accepts null. In that case this check makes the
            // method return the empty base collection instead of throwing.
            if (_actionPoints != null)
            {
                foreach (Core.AzElRangeQuality point in _actionPoints)
                {
                    collection.Add(point.ToAsiPoint3D());
                }
            }
            return collection;
        }
    }

    /// <summary>
    /// Sphere result. Like RetroReflectorActionData, it only adds a stored radius, and its
    /// LogFileString writes the label and center point but not the radius.
    /// </summary>
    internal class SphereActionData : PointActionData
    {
        private double _rRadius;

        //**************************************************************************************
        internal SphereActionData(string label, Core.AzElRangeQuality ap, double radius, Core.ClrError errorCode, string errorString) : base(label, ap, errorCode, errorString)
        {
            _rRadius = radius;
        }

        //**************************************************************************************
        // This is the only new property for the sphere
        [System.ComponentModel.TypeConverter(typeof(LinearConverter))]
        public double Radius { get { return _rRadius; } }

        //**************************************************************************************
        public override string LogFileString()
        {
            Core.DisplayFormat displayFormat = Core.DisplayFormat.TheInstance;
            MathLib.AsiPoint3D pt = displayFormat.PointUnitsToUserUnits(ConverterPoint);
            return string.Format("{0}, {1}, {2}, {3}",
                base.ToString(),
                pt.X, pt.Y, pt.Z);
        }
    }
}
