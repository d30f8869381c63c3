using System;
using System.ComponentModel;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Controller.Actions
{
    /// <summary>
    /// Holds a measured trihedral as a transform plus quality. Every position and angle shown is
    /// read from the current transform on each access, and nothing is cached.
    /// </summary>
    class TrihedralActionData : ActionData, IPointConverter
    {
        AsiABGTransformationMatrix _transform;
        double _quality;

        internal TrihedralActionData(string label, AsiABGTransformationMatrix transform, double quality,
            ClrError errorCode, string errorString)
            : base(label, errorCode, errorString)
        {
            // The transform is stored as given. X/Y/Z, the angles and the range figures all read
            // through it.
            _transform = transform;
            _quality = quality;
        }

        [Browsable(false)]
        public AsiABGTransformationMatrix Transform
        {
            get { return _transform; }
            // Replacing the transform changes every derived property at once, because none of them
            // keep a copy.
            set { _transform = value; }
        }

        /// <summary>
        /// Returns the quality factor for the measurement of a trihedral measured by the tracker.
        /// </summary>
        public double Quality
        {
            get { return _quality; }
        }

        /// <summary>
        /// Returns the x-coordinate of the trihedral origin.
        /// </summary>
        [TypeConverter(typeof(Point3DConverter))]
        public double X
        {
            get { return _transform.Origin.X; }
        }

        /// <summary>
        /// Returns the y-coordinate of the trihedral origin.
        /// </summary>
        [TypeConverter(typeof(Point3DConverter))]
        public double Y
        {
            get { return _transform.Origin.Y; }
        }

        /// <summary>
        /// Returns the z-coordinate of the trihedral origin.
        /// </summary>
        [TypeConverter(typeof(Point3DConverter))]
        public double Z
        {
            get { return _transform.Origin.Z; }
        }

        /// <summary>
        /// Returns the x orientation component of the trihedral
        /// relative to the original measurement space coord sys.
        /// </summary>
        [TypeConverter(typeof(RotationConverter))]
        public double Alpha
        {
            get { return _transform.Matrix.Alpha; }
        }

        /// <summary>
        /// Returns the y orientation component of the trihedral
        /// relative to the original measurement space coord sys.
        /// </summary>
        [TypeConverter(typeof(RotationConverter))]
        public double Beta
        {
            get { return _transform.Matrix.Beta; }
        }

        /// <summary>
        /// Returns the z orientation component of the trihedral
        /// relative to the original measurement space coord sys.
        /// </summary>
        [TypeConverter(typeof(RotationConverter))]
        public double Gamma
        {
            get { return _transform.Matrix.Gamma; }
        }

        /// <summary>
        /// Returns the range of the trihedral   
        /// </summary>
        [TypeConverter(typeof(LinearConverter))]
        public double Range
        {
            get 
            {
                // A new AzElRange is built from the origin on each read. Range, Azimuth and
                // Elevation do not share a result.
                AzElRange azElRange = new AzElRange();
                azElRange.Set(_transform.Origin);
                return azElRange.Range;
            }
        }

        /// <summary>
        /// Returns the azimuth angle of the trihedral origin.
        /// </summary>
        [TypeConverter(typeof(AngleConverter))]
        public double Azimuth
        {
            get
            {
                AzElRange azElRange = new AzElRange();
                azElRange.Set(_transform.Origin);
                return azElRange.Az;
            }
        }

        /// <summary>
        /// Returns the elevation angle of the trihedral origin.
        /// </summary>
        [TypeConverter(typeof(AngleConverter))]
        public double Elevation
        {
            get
            {
                AzElRange azElRange = new AzElRange();
                azElRange.Set(_transform.Origin);
                return azElRange.El;
            }
        }

        /// <summary>
        /// The trihedral adds only its origin, after whatever points the base already supplies.
        /// </summary>
        public override AsiPoint3DCollection GetMeasurementPoints()
        {
            AsiPoint3DCollection points = base.GetMeasurementPoints();
            points.Add(_transform.Origin);
            return points;
        }

        public override string LogFileString()
        {
            IDisplayFormat format = DisplayFormat.TheInstance;
            // Column order is label text, azimuth, elevation, range, alpha, beta, gamma. Readers
            // of the log depend on this order. Each of the first three columns does its own origin
            // conversion.
            return string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}", base.ToString(),
                Azimuth, Elevation, Range, Alpha, Beta, Gamma);
        }

        [Browsable(false)]
        public AsiPoint3D ConverterPoint
        {
            // The point handed to the converter is the transform's origin itself.
            get { return _transform.Origin; }
            set {}
        }
    }
}
