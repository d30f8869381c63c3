/*
 * Holds a scan path of segments of XYZ points along with the spacing to use on each move between
 * consecutive points. The spacing is stored in one PointSpacing object in one of three forms: a
 * single uniform value, one value per segment, or an explicit list per segment. The shortcut
 * properties read and write that object directly. CheckPointSpacingConformity checks that the
 * stored form fits the current path. PointSpacingAsCustom expands any form into per-segment lists,
 * which ScanPathArray flattens into rows of X, Y, Z and spacing. Assigning ScanPathArray rebuilds
 * both the path and a Custom spacing from such rows.
 */
using AlbeNex.LR.API;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;
using PointSpacingDefinition = AlbeNex.LR.GaugingEngine.PointSpacing.PointSpacingDefintion;
using System;
using System.Collections.Generic;
using System.Linq;

using GEAPI = AlbeNex.LR.GaugingEngine;

namespace AlbeNex.LR.GaugingEngine
{
    [TargetResultType(typeof(ScanPathTargetResult))]
    [MeasuresFeaturesOfType(typeof(ScanPathFeature))]
    [GEAPI.GEAPITarget("ScanPath")]
    class ScanPathTarget : Target<ScanPathFeature>, IMeasurementTarget
    {
        public ScanPathTarget() : this(new ScanPathFeature()) { }

        /// <summary>
        /// The shortcut properties below read and write this object, so replacing it through
        /// PointSpacing changes what they all see.
        /// </summary>
        private PointSpacing _pointSpacing = new PointSpacing(0.0001);

        private int _stacking = 4;
        private double _qualityThreshold;
        private EnhancedMeasurementMode _idcMode = EnhancedMeasurementMode.GlobalDefault;
        private eScanPathReturnType _eScanPathReturnType = eScanPathReturnType.Base64Json;

        /// <summary>
        /// Each shortcut here writes into the _pointSpacing object created by the field
        /// initializer, giving a Uniform spacing of 0.0001 with empty per-segment and custom lists.
        /// </summary>
        public ScanPathTarget(ScanPathFeature feature) : base(feature)
        {
            this.PointSpacingType = PointSpacing.PointSpacingDefintion.Uniform;
            this.UniformPointSpacing = 0.0001;
            this.UniformPerSegmentPointSpacing = new List<double>();
            this.CustomPointSpacing = new List<List<double>>();
            this.Stacking = 4;
            this.QualityThreshold = 50;
        }

        /// <summary>
        /// The feature is rebuilt from the source's feature before CopyFrom copies the settings.
        /// </summary>
        public ScanPathTarget(ScanPathTarget other)
            : this(new ScanPathFeature(other.Feature))
        {
            CopyFrom(other);
        }

        protected override void CopyFrom(Target<ScanPathFeature> other)
        {
            base.CopyFrom(other);
            var o = (ScanPathTarget)other;
            this.PointSpacingType = o.PointSpacingType;
            this.UniformPointSpacing = o.UniformPointSpacing;
            this.Stacking = o.Stacking;
            this.QualityThreshold = o.QualityThreshold;
            this.IDCMethod = o.IDCMethod;
            // Fresh lists are built, including a new inner list for each custom segment, so later
            // edits to one target's spacing lists do not show in the other.
            this.UniformPerSegmentPointSpacing = new List<double>();
            this.UniformPerSegmentPointSpacing.AddRange(o.UniformPerSegmentPointSpacing);
            this.CustomPointSpacing = new List<List<double>>();
            foreach (var c in o.CustomPointSpacing)
            {
                this.CustomPointSpacing.Add(new List<double>(c));
            }
            this.ScanPathReturnType = o.ScanPathReturnType;
        }

        [LinearValue]
        public PointSpacing PointSpacing
        {
            get { return _pointSpacing; }
            set
            {
                ThrowIfFrozen();
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                _pointSpacing = value;
            }
        }

        // shortcuts
        public PointSpacingDefinition PointSpacingType { get { return _pointSpacing.PointSpacingType; } set { _pointSpacing.PointSpacingType = value; } }
        public double UniformPointSpacing { get { return _pointSpacing.UniformPointSpacing; } set { _pointSpacing.UniformPointSpacing = value; } }
        public List<double> UniformPerSegmentPointSpacing { get { return _pointSpacing.UniformPerSegmentPointSpacing; } set { _pointSpacing.UniformPerSegmentPointSpacing = value; } }
        public List<List<double>> CustomPointSpacing { get { return _pointSpacing.CustomPointSpacing; } set { _pointSpacing.CustomPointSpacing = value; } }

        [GEAPI.GEAPIMeasurementSetting("Stacking")]
        public int Stacking { get { return _stacking; } set { ThrowIfFrozen(); _stacking = value; } }

        [GEAPI.GEAPIMeasurementSetting("QualityThreshold")]
        public double QualityThreshold { get { return _qualityThreshold; } set { ThrowIfFrozen(); _qualityThreshold = value; } }

        [GEAPI.GEAPIMeasurementSetting("IDCMethod")]
        public EnhancedMeasurementMode IDCMethod { get { return _idcMode; } set { ThrowIfFrozen(); _idcMode = value; } }

        /// <summary>
        /// Uniform and per-segment values must be greater than 0, while custom entries only need to
        /// be at least 0. For Custom, a segment with 5 points needs exactly 4 entries, one per
        /// move, and any unknown spacing type fails the check.
        /// </summary>
        public bool CheckPointSpacingConformity()
        {
            switch (this.PointSpacingType)
            {
                case PointSpacingDefinition.Uniform:
                    return this.UniformPointSpacing > 0;
                case PointSpacingDefinition.UniformPerSegment:
                    if (this.UniformPerSegmentPointSpacing == null || this.UniformPerSegmentPointSpacing.Count != this.Feature.Path.SegmentCount)
                    {
                        return false;
                    }
                    for (int i = 0; i < this.UniformPerSegmentPointSpacing.Count; i++)
                    {
                        if (this.UniformPerSegmentPointSpacing[i] <= 0)
                        {
                            return false;
                        }
                    }

                    return true;
                case PointSpacingDefinition.Custom:
                    if (this.CustomPointSpacing == null || this.CustomPointSpacing.Count != this.Feature.Path.SegmentCount)
                    {
                        return false;
                    }
                    for (int i = 0; i < this.CustomPointSpacing.Count; i++)
                    {
                        // note: one fewer control point than path points
                        if (this.CustomPointSpacing[i] == null || this.CustomPointSpacing[i].Count != this.Feature.Path.SegmentPointCount(i) - 1)
                        {
                            return false;
                        }
                        for (int j = 0; j < this.CustomPointSpacing[i].Count; j++)
                        {
                            if (this.CustomPointSpacing[i][j] < 0)
                            {
                                return false;
                            }
                        }
                    }

                    return true;
                default:
                    return false;
            }
        }

        public override int[] MeasureAsync(AlbeNex.LR.Controller.IClrController controller, AlbeNex.LR.Comm.ILRLock lck)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns one spacing per move in the segment. For Custom, the stored list itself is
        /// returned, not a copy.
        /// </summary>
        public IEnumerable<double> SegmentPointSpacings(int segmentIndex)
        {
            if (segmentIndex < 0 || segmentIndex >= this.Feature.Path.SegmentCount)
            {
                throw new ArgumentException("Invalid segment index", "segmentIndex");
            }

            switch (this.PointSpacingType)
            {
                case PointSpacingDefinition.Uniform:
                    return Enumerable.Repeat(this.UniformPointSpacing, this.Feature.Path.SegmentPointCount(segmentIndex) - 1);
                case PointSpacingDefinition.UniformPerSegment:
                    return Enumerable.Repeat(this.UniformPerSegmentPointSpacing[segmentIndex], this.Feature.Path.SegmentPointCount(segmentIndex) - 1);
                case PointSpacingDefinition.Custom:
                    return this.CustomPointSpacing[segmentIndex];
                default:
                    throw new InvalidOperationException("Unknown point spacing type");
            }
        }

        [GEAPI.GEAPIMeasurementSetting("ScanPath")]
        public IEnumerable<double[]> ScanPathArray
        {
            get
            {
                // non-conforming point spacings will throw

                if (!this.CheckPointSpacingConformity())
                {
                    throw new Exception("Invalid scanpath / pointspacing on this ScanPath Target").Log();
                }

                List<double[]> lst = new List<double[]>();

                var cps = this.PointSpacingAsCustom();
                for (int segment = 0; segment < this.Feature.Path.SegmentCount; segment++)
                {
                    var segpts = this.Feature.Path.SegmentPointsXYZ(segment).ToArray();
                    var segPointSpacings = cps[segment].ToArray();

                    // The last point of each segment gets a spacing of 0 to mark the segment end.
                    // For example, segments of 3 and 2 points with a uniform spacing of 0.001 give
                    // the rows 0.001, 0.001, 0, 0.001, 0.
                    for (int i = 0; i < segpts.Length; i++)
                    {
                        lst.Add(new double[] {
                                    segpts[i].X,
                                    segpts[i].Y,
                                    segpts[i].Z,
                                    (i < segpts.Length - 1) ? segPointSpacings[i] : 0
                                });
                    }
                }

                return lst;
            }

            set
            {
                // The spacing type, the custom lists and the path are all reset before the rows
                // are validated. So a null or empty value leaves an empty path with an empty
                // Custom spacing, and a later throw leaves a partly rebuilt path.
                this.PointSpacing.PointSpacingType = PointSpacingDefinition.Custom;
                this.PointSpacing.CustomPointSpacing.Clear();
                this.Feature.Path.Clear();
                if (value == null)
                {
                    return;
                }

                var valarr = value.ToArray();
                if (valarr.Length == 0)
                {
                    return;
                }

                // create segments until we hit a 0
                List<Point3D> segment = new List<Point3D>();
                List<double> pointSpacing = new List<double>();
                for (int i = 0; i < valarr.Length; i++)
                {
                    double[] arr = valarr[i];
                    if (arr.Length != 4)
                    {
                        throw new ArgumentException("value must be of type IEnumerable<double[4]>");
                    }
                    segment.Add(new Point3D(arr[0], arr[1], arr[2]));

                    // A row with a spacing of exactly 0 ends its segment, and so does the final
                    // row. Neither of those rows adds a spacing, so each segment gets one fewer
                    // spacing than points. As a result, 0 cannot be used as a spacing inside a
                    // segment through this property.
                    if (arr[3] == 0 || i == valarr.Length - 1) // unspecified moves binned in end segments
                    {
                        this.Feature.Path.AddSegment(segment);
                        this.PointSpacing.CustomPointSpacing.Add(pointSpacing);

                        segment = new List<Point3D>();
                        pointSpacing = new List<double>();
                    }
                    else
                    {
                        pointSpacing.Add(arr[3]);
                    }
                }

                // This check runs after the target has already been rebuilt, so a throw leaves the
                // new path and spacing in place.
                if (!this.CheckPointSpacingConformity())
                {
                    throw new Exception("Invalid scanpath / pointspacing on this ScanPath Target").Log();
                }
            }
        }

        public override Tuple<ScanPath, PointSpacing> CreateScanPath()
        {
            // Hands out a clone of the path and a new PointSpacing built from the current one, so
            // the caller's objects are separate from the ones this target holds.
            return new Tuple<ScanPath, PointSpacing>(this.Feature.Path.Clone() as ScanPath, new PointSpacing(this.PointSpacing));
        }


        public override eScanPathReturnType ScanPathReturnType { get => _eScanPathReturnType; set { ThrowIfFrozen(); _eScanPathReturnType = value; } }

        // convert PointSpacing type to Custom for editing
        public void UpgradePointSpacingToCustom()
        {
            if (this.PointSpacingType != PointSpacingDefinition.Custom)
            {
                ThrowIfFrozen();
                // The lists must be built before the type is switched, because
                // PointSpacingAsCustom branches on the current type; switching first would copy
                // the old custom lists instead.
                this.CustomPointSpacing = PointSpacingAsCustom();
                this.PointSpacingType = PointSpacingDefinition.Custom;
            }
        }

        /// <summary>
        /// Always builds new lists, one per segment, each with the segment's point count minus one
        /// entries. For example, a Uniform spacing of 0.0001 over segments of 3 and 4 points gives
        /// [[0.0001, 0.0001], [0.0001, 0.0001, 0.0001]].
        /// </summary>
        private List<List<double>> PointSpacingAsCustom()
        {
            var cps = new List<List<double>>();
            switch (this.PointSpacingType)
            {
                case PointSpacingDefinition.Custom:
                    foreach (var t in this.CustomPointSpacing)
                    {
                        cps.Add(new List<double>(t));
                    }
                    break;
                case PointSpacingDefinition.UniformPerSegment:
                    {
                        int i = 0;
                        // The segment index advances with each per-segment value, so the number of
                        // lists follows the number of stored values rather than SegmentCount.
                        foreach (var s in this.UniformPerSegmentPointSpacing)
                        {
                            var sp = new List<double>(Enumerable.Repeat(s, this.Feature.Path.SegmentPointCount(i++) - 1));
                            cps.Add(sp);
                        }
                        break;
                    }
                case PointSpacingDefinition.Uniform:
                    for (int i = 0; i < this.Feature.Path.SegmentCount; i++)
                    {
                        var sp = new List<double>(Enumerable.Repeat(this.UniformPointSpacing, this.Feature.Path.SegmentPointCount(i) - 1));
                        cps.Add(sp);
                    }
                    break;
                default:
                    throw new InvalidOperationException("Unexpected point spacing type");
            }

            return cps;
        }

        #region Legacy

        public TargetResult MeasureLegacy(IClrController controller, ILRLock lck)
        {
            throw new NotImplementedException();
        }

        #endregion Legacy
    }
}
