/*
 * Area-scan target that covers a rectangular region with a serpentine raster of straight scan
 * lines and returns that path for measurement. Unlike the feature targets, it keeps every setting
 * in a private field guarded by ThrowIfFrozen, including the scan path return type, so CopyFrom
 * copies each one explicitly. CreateScanPath builds the lines in a local frame centred on the
 * origin, with length along x and width along y. It then transforms them onto the feature's
 * location and orientation.
 */
using System;

using AlbeNex.LR.API;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller6;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Exposed to the API as BoxScan; results use ScanPathTargetResult.
    /// </summary>
    [GEAPITarget("BoxScan")]
    [MeasuresFeaturesOfType(typeof(RectangularAreaFeature))]
    [TargetResultType(typeof(ScanPathTargetResult))]
    internal class RectangularAreaScanTarget : Target<RectangularAreaFeature>, IMeasurementTarget
    {
        public RectangularAreaScanTarget()
            : this(new RectangularAreaFeature())
        {
        }

        /// <summary>
        /// Defaults: spacing 0.0001, five lines across the width, none along the length, Stacking
        /// 4, quality threshold 50, the global IDC mode and a Base64Json return type.
        /// </summary>
        private double _pointSpacing = 0.0001;
        private int _scanLinesPerWidth = 5;
        private int _scanLinesPerLength;
        private int _stacking = 4;
        private double _qualityThreshold = 50.0;
        private EnhancedMeasurementMode _idcMode = EnhancedMeasurementMode.GlobalDefault;

        private eScanPathReturnType _ScanPathReturnType = eScanPathReturnType.Base64Json; 

        public RectangularAreaScanTarget(RectangularAreaFeature rectangularAreaFeature) : base(rectangularAreaFeature) { }
        public RectangularAreaScanTarget(RectangularAreaScanTarget from) : base(from.Feature) { CopyFrom(from); }

        /// <summary>
        /// Each value goes through its property setter, and each setter calls ThrowIfFrozen, so
        /// copying into a frozen target throws.
        /// </summary>
        protected override void CopyFrom(Target<RectangularAreaFeature> other)
        {
            base.CopyFrom(other);

            RectangularAreaScanTarget other_ = (RectangularAreaScanTarget)other;
            this.Stacking = other_.Stacking;
            this.PointSpacing = other_.PointSpacing;
            this.ScanLinesPerWidth = other_.ScanLinesPerWidth;
            this.ScanLinesPerLength = other_.ScanLinesPerLength;
            this.ScanQualityThreshold = other_.ScanQualityThreshold;
            this.IDCMethod = other_.IDCMethod;
            this.ScanPathReturnType = other_.ScanPathReturnType;
        }

        [LinearValue]
        [GEAPIMeasurementSetting("PointSpacing")]
        public double PointSpacing {
            get
            {
                return _pointSpacing;
            }

            set
            {
                this.ThrowIfFrozen();
                _pointSpacing = value;
            }
        }   

        /// <summary>
        /// API name LinesPerWidth: the number of lines that run along x, spread evenly across the
        /// width.
        /// </summary>
        [GEAPIMeasurementSetting("LinesPerWidth")]
        public int ScanLinesPerWidth {
            get
            {
                return _scanLinesPerWidth;
            }

            set
            {
                this.ThrowIfFrozen();
                _scanLinesPerWidth = value;
            }
        }

        /// <summary>
        /// Stays at 0 unless set, and 0 or less skips the lines along y entirely.
        /// </summary>
        [GEAPIMeasurementSetting("LinesPerLength")]
        public int ScanLinesPerLength {
            get
            {
                return _scanLinesPerLength;
            }

            set
            {
                this.ThrowIfFrozen();
                _scanLinesPerLength = value;
            }
        }

        [GEAPIMeasurementSetting("Stacking")]
        public int Stacking {
            get
            {
                return _stacking;
            }

            set
            {
                this.ThrowIfFrozen();
                _stacking = value;
            }
        }

        [GEAPIMeasurementSetting("ScanQualityThreshold")]
        public double ScanQualityThreshold {
            get
            {
                return _qualityThreshold;
            }

            set
            {
                this.ThrowIfFrozen();
                _qualityThreshold = value;
            }
        }

        [GEAPIMeasurementSetting("IDCMethod")]
        public EnhancedMeasurementMode IDCMethod {
            get
            {
                return _idcMode;
            }

            set
            {
                this.ThrowIfFrozen();
                _idcMode = value;
            }
        }

        public override int[] MeasureAsync(IClrController controller, ILRLock lck)
        {
            throw new NotImplementedException();
        }

        public override Tuple<ScanPath, PointSpacing> CreateScanPath()
        {
            var path = new ScanPath();

            AsiPoint3D[] coords = new []
            {
                new AsiPoint3D(-Feature.Length/2, -Feature.Width/2, 0.0),
                new AsiPoint3D(Feature.Length/2, -Feature.Width/2,  0.0),
                new AsiPoint3D(Feature.Length/2,  Feature.Width/2, 0.0),
                new AsiPoint3D(-Feature.Length/2,  Feature.Width/2, 0.0)
            };

            ScanPath sp = new ScanPath(PointDataFormat.LR_XYZ);
 
            // Add a series of scan points along the x-axis of the rectangle.
            if (ScanLinesPerWidth > 0)
            {
                // Spreads the lines from edge to edge: Width 10 with 5 lines gives step 2.5 and y
                // values of -5, -2.5, 0, 2.5 and 5. The Max guard stops a single line from
                // dividing by zero, and that one line runs along the -y edge.
                var step = Feature.Width / System.Math.Max(ScanLinesPerWidth - 1, 1);

                // Start at the '- y' edge of the rectangle.
                var wy = -Feature.Width / 2;

                for (int i = 0; i < ScanLinesPerWidth; i++)
                {
                    // Move in x as we go.
                    double sign = i % 2 == 0 ? -1 : 1;

                    // With sign -1 on even i, a line runs from -Length/2 to +Length/2, and odd i
                    // reverses it, so each line starts where the previous one ended.
                    sp.AddSegment(new[]
                    {
                        new Point3D(sign * Feature.Length / 2, wy, 0),
                        new Point3D(-sign * Feature.Length / 2, wy, 0)
                    });

                    // Move the y-step by 'step'.
                    wy = -Feature.Width / 2 + step * (i + 1);
                }
            }
            // Add a series of scan points along the 'y' axis of the rectangle.
            if (ScanLinesPerLength > 0)
            {
                // The same spacing rule along x: Length 8 with 3 lines gives step 4 and x values
                // of -4, 0 and 4. These lines are appended after the width lines and alternate
                // direction in y.
                var step = Feature.Length / System.Math.Max(ScanLinesPerLength - 1, 1);

                var wx = -Feature.Length / 2;

                for (int i = 0; i < ScanLinesPerLength; i++)
                {
                    double sign = i % 2 == 0 ? -1 : 1;

                    sp.AddSegment(new[] { new Point3D(wx, sign * Feature.Width / 2, 0), new Point3D(wx, -sign * Feature.Width / 2, 0) });

                    wx = -Feature.Length / 2 + step * (i + 1);
                }
            }

            // The local path lies in z = 0 around the origin. This transform, built from the
            // feature's location, its tangent and the cross product of normal and tangent, carries
            // the path onto the feature's pose.
            Transform3D transform = new Transform3D(Feature.Location, Feature.Tangent, Feature.Normal.Cross(Feature.Tangent));
            sp.Transform(transform.ToInternalTransform());
            // Returns sp, the path built and transformed above, with the configured spacing.
            return new Tuple<ScanPath, PointSpacing>(sp, new PointSpacing(PointSpacing));

        }

        /// <summary>
        /// Overrides the base property with a frozen-guarded field, so the choice travels with
        /// CopyFrom.
        /// </summary>
        public override eScanPathReturnType ScanPathReturnType
        {
            get
            {
                return _ScanPathReturnType;
            }
            set
            {
                this.ThrowIfFrozen();
                _ScanPathReturnType = value;
            }
        }

        public TargetResult MeasureLegacy(IClrController controller, ILRLock lck)
        {
            throw new NotImplementedException().Log();
        }
    }
}
