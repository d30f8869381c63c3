/*
 * Builds a motion-and-measurement trajectory as an ordered list of four-value rows (azimuth,
 * elevation, range, point spacing) and turns it into a gRPC TrajectoryRequest. Rows come from
 * several sources: primitive calls (move, travel, scan, pause, snapshot), pattern generators laid
 * out in a point's line-of-sight plane, targets that add their own path, and JSON or CSV files.
 * The spacing column alone marks each row's kind. The nested unwinder reads that column to split
 * the rows into scan groups, then shifts azimuths by a full turn so each group avoids one of two
 * boundary azimuths, flipping sight when neither side fits. Geometry hints, flags and snapshot
 * settings are kept apart from the rows and attached only in ToTrajectoryRequest, which also
 * enforces the point limit.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlbeNex.LR.Comm11.GE.GeImpl;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;
using Newtonsoft.Json.Linq;

namespace AlbeNex.LR.Comm11.DataTypes
{
    //: BUILD TRAJECTORY: Modular pipeline for creating trajectories
    //A description of the steps is:
    //1. When building trajectories, only points (AER+PointSpacing) are considered
    //2. All other content, such as geometry hints and flags, are stored separately 
    //3. When the request is formed, the Unwinder is run on all of the AER points - unwinding (and determing sight) depends ONLY on the AER points

    internal class TrajectoryRequestBuilder
    {
        /// <summary>
        /// Upper bound on rows in the final request. It is checked in ToTrajectoryRequest after
        /// every row has been added, including pause and snapshot rows, so longer paths must be
        /// split across requests.
        /// </summary>
        public const int MaxTrajectoryPoints = 32767;

        /// <summary>
        /// Stays null until SetSnapshotSettings runs, and only then is it copied onto the request;
        /// each call replaces the previous settings.
        /// </summary>
        private SnapshotSettings? _snapshotSettings = null;

        /// <summary>
        /// Stateless helper that edits trajectory rows in place so each scan group keeps its
        /// azimuths on one side of a wrap boundary; the list passed in is also the list returned.
        /// </summary>
        public static class TrajectoryUnwinder
        {
            private const double Margin = 5.0 * Math.PI / 180.0;

            //! Automatically unroll trajectories so they don't cross error boundaries
            public static List<double[]> Unwind(List<double[]> pts, double[]? startFrom, bool allowFlipSight = true)
            {
                // Seeds the starting side from the current position; a null position or any NaN or
                // infinite coordinate falls back to AzElRange.Origin. A non-negative start azimuth
                // prefers the positive side, a negative one the negative side.
                AzElRange start = (startFrom != null && startFrom.All(double.IsFinite)) ? new AzElRange(startFrom) : AzElRange.Origin;
                ScanOption scanOption = start.Az >= 0.0 ? ScanOption.Pos : ScanOption.Neg;
                // Only the spacing column decides the groups. Each group's chosen side becomes the
                // preferred side for the next, so consecutive groups tend to stay on one side.
                // Once a group returns Neither, every later group also returns Neither without
                // being examined.
                foreach (var (idxStart, idxEnd) in DefineScanGroups(pts.Select((double[] p) => p[3])))
                {
                    scanOption = UnwrapScanGroup(pts, idxStart, idxEnd, scanOption, allowFlipSight);
                }
                // Raised only after all groups are processed, so rows of earlier groups may
                // already have been shifted or flipped when this throws.
                if (scanOption == ScanOption.Neither)
                {
                    throw ExceptionHelper.Log(new InvalidOperationException("Scan cannot be scanned entirely in either front sight nor back sight. Simplify scan path and retry."));
                }
                return pts;
            }

            /// <summary>
            /// Splits rows into runs of consecutive non-NaN spacings, returned as (start, exclusive
            /// end) index pairs. A run begins one row early so the segment leading into the first
            /// spaced row is included. Example: spacings NaN, 0, 0.001, NaN, 0.002 give (0, 3) and
            /// (3, 5). A NaN row ends a run, and a run still open at the end closes at the row
            /// count.
            /// </summary>
            private static List<Tuple<int, int>> DefineScanGroups(IEnumerable<double> spacings)
            {
                int groupStart = -1;
                bool inGroup = false;
                List<Tuple<int, int>> groups = new List<Tuple<int, int>>();
                int index = 0;
                foreach (double spacing in spacings)
                {
                    if (!double.IsNaN(spacing) && !inGroup)
                    {
                        inGroup = true;
                        // Math.Max keeps a run that starts at row 0 from reaching back to index
                        // -1.
                        groupStart = Math.Max(0, index - 1);
                    }
                    if (double.IsNaN(spacing) && inGroup)
                    {
                        groups.Add(new Tuple<int, int>(groupStart, index));
                        inGroup = false;
                    }
                    index++;
                }
                if (inGroup)
                {
                    groups.Add(new Tuple<int, int>(groupStart, index));
                }
                return groups;
            }

            /// <summary>
            /// Chooses the side for one group and applies it to rows idxStart up to idxEnd. If
            /// neither side fits and sight changes are allowed, every row in the group is flipped
            /// and the group is reclassified. The flip is written back only when that
            /// reclassification succeeds.
            /// </summary>
            private static ScanOption UnwrapScanGroup(IList<double[]> pts, int idxStart, int idxEnd, ScanOption curLoc, bool allowSightChange = false)
            {
                // A failure from an earlier group passes straight through without examining this
                // one.
                if (curLoc == ScanOption.Neither)
                {
                    return ScanOption.Neither;
                }
                ScanOption scanOption = ClassifyScan(pts, idxStart, idxEnd);
                if (scanOption == ScanOption.Neither)
                {
                    if (!allowSightChange)
                    {
                        return ScanOption.Neither;
                    }
                    // Flipping works on copies first, so a group that fits neither side even after
                    // flipping leaves pts untouched.
                    List<double[]> flipped = new List<double[]>();
                    for (int i = idxStart; i < idxEnd; i++)
                    {
                        flipped.Add(new AzElRange(pts[i]).FlipSight().Values);
                    }
                    scanOption = ClassifyScan(flipped, 0, flipped.Count);
                    if (scanOption == ScanOption.Neither)
                    {
                        return ScanOption.Neither;
                    }
                    for (int j = 0; j < flipped.Count; j++)
                    {
                        // CopyTo overwrites the existing arrays instead of replacing list entries,
                        // so the builder's own rows receive the flipped values.
                        flipped[j].CopyTo(pts[j + idxStart], 0);
                    }
                }

                // Candidate sides in preference order: the current side first, then the other.
                // Example: with current side Neg and the group classified Pos, candidates are Neg
                // then Pos. Neg & Pos is Neither and Pos & Pos is not, so Pos is chosen and the
                // group is shifted for it. A group classified Either stays on the current side.
                Dictionary<ScanOption, List<ScanOption>> advanceTable = new Dictionary<ScanOption, List<ScanOption>>
                {
                    { ScanOption.Pos, new List<ScanOption> { ScanOption.Pos, ScanOption.Neg } },
                    { ScanOption.Neg, new List<ScanOption> { ScanOption.Neg, ScanOption.Pos } }
                };
                List<ScanOption> candidates = advanceTable[curLoc];
                for (int x = 0; x < candidates.Count; x++)
                {
                    if ((candidates[x] & scanOption) != ScanOption.Neither)
                    {
                        AdjustPoints(pts, idxStart, idxEnd, candidates[x]);
                        return candidates[x];
                    }
                }
                return ScanOption.Neither;
            }

            /// <summary>
            /// Shifts azimuths by one full turn toward the chosen side. For Pos, any azimuth below
            /// the negative of the lower boundary gains 2π; for Neg, any azimuth above the lower
            /// boundary loses 2π. Example for Pos: -3.1 becomes about 3.18. Elevation, range and
            /// spacing are untouched, and a NaN azimuth fails both comparisons and is left as is.
            /// </summary>
            private static void AdjustPoints(IList<double[]> pts, int idxStart, int idxEnd, ScanOption loc)
            {
                for (int i = idxStart; i < idxEnd; i++)
                {
                    double[] point = pts[i];
                    if (loc == ScanOption.Pos)
                    {
                        if (point[0] < -3.0543261909900767)
                        {
                            point[0] += 2.0 * Math.PI;
                        }
                    }
                    else if (point[0] > 3.0543261909900767)
                    {
                        point[0] -= 2.0 * Math.PI;
                    }
                }
            }

            /// <summary>
            /// Reports which sides a group of rows can use without crossing a boundary. Each
            /// consecutive azimuth pair is tested against both boundaries, comparing angles after
            /// Angle.Principal. A crossing of the second boundary rules out Pos and a crossing of
            /// the first rules out Neg, so the result is Either, Pos, Neg or Neither.
            /// </summary>
            private static ScanOption ClassifyScan(IList<double[]> pts, int idxStart, int idxEnd)
            {
                double[] boundaries = new double[2] { 3.0543261909900767, 3.2288591161895095 };
                bool[] crosses = new bool[2];
                for (int i = 0; i < boundaries.Length; i++)
                {
                    for (int j = idxStart; j < idxEnd - 1; j++)
                    {
                        double az1 = pts[j][0];
                        // A pair whose first azimuth sits on the boundary (within 1e-8) is
                        // skipped; the crossing is judged from the pair that ends on the boundary
                        // instead.
                        if (Math.Abs(Angle.Principal(az1) - Angle.Principal(boundaries[i])) < 1E-08)
                        {
                            continue;
                        }
                        double az2 = pts[j + 1][0];
                        if (Math.Abs(Angle.Principal(az2) - Angle.Principal(boundaries[i])) < 1E-08)
                        {
                            // A run of points resting on the boundary is stepped over by advancing
                            // the outer index, so the test compares the point before the run with
                            // the first point after it. If the run reaches the end of the group,
                            // no crossing is recorded.
                            while (Math.Abs(Angle.Principal(az2) - Angle.Principal(boundaries[i])) < 1E-08 && j + 1 < idxEnd - 1)
                            {
                                j++;
                                az2 = pts[j + 1][0];
                            }
                            if (Math.Abs(Angle.Principal(az2) - Angle.Principal(boundaries[i])) > 1E-08)
                            {
                                crosses[i] |= Angle.CrossesThrough(az1, boundaries[i], az2, boundaries[i]);
                            }
                        }
                        else
                        {
                            crosses[i] |= Angle.CrossesThrough(az1, az2, boundaries[i]);
                        }
                    }
                }
                ScanOption scanOption = ScanOption.Neither;
                if (!crosses[1])
                {
                    scanOption |= ScanOption.Pos;
                }
                if (!crosses[0])
                {
                    scanOption |= ScanOption.Neg;
                }
                return scanOption;
            }

            /// <summary>
            /// Flag set of the allowed sides; Either equals Pos | Neg, and Neither doubles as the
            /// failure value passed back through the unwinder.
            /// </summary>
            [Flags]
            private enum ScanOption
            {
                Neither = 0,
                Pos = 1,
                Neg = 2,
                Either = 3
            }
        }

        public TrajectoryRequestBuilder()
        {
        }
        /// <summary>
        /// The starting-point constructors add their first row as a move with NaN spacing, while
        /// the list constructor goes through Scan.
        /// </summary>
        public TrajectoryRequestBuilder(double azStart, double elStart, double rangeStart)
        {
            MoveTo(azStart, elStart, rangeStart);
        }
        public TrajectoryRequestBuilder(AzElRange startingPoint)
        {
            MoveTo(startingPoint);
        }
        public TrajectoryRequestBuilder(IReadOnlyList<AzElRangeSpacing> pts)
        {
            Scan(pts);
        }

        /// <summary>
        /// Produces the request from the stored rows. Unless the debug setting disables it, the
        /// unwinder runs on _points itself, so this call rewrites the builder's azimuths and a
        /// second call sees already shifted rows. The count check runs after the request is
        /// assembled, so unwinding errors surface before the length error.
        /// </summary>
        public TrajectoryRequest ToTrajectoryRequest()
        {


            // Each row maps column for column to a TrajectoryPoint; pause and snapshot rows carry
            // NaN coordinates with their duration or -1 in PointSpacing.
            IEnumerable<TrajectoryPoint> points =
                from p in (Context.Instance.ApplicationSettings.Debug.DisableTrajectoryUnwind? _points: TrajectoryUnwinder.Unwind(_points, _currentPosition.Values))
                select new TrajectoryPoint
                {
                    Az = p[0],
                    El = p[1],
                    Range = p[2],
                    PointSpacing = p[3]
                };


            // Flags come from a HashSet, so each flag appears at most once in the request.
            string[] flags = _flags.Count > 0 ? _flags.ToArray() : Array.Empty<string>();

            TrajectoryRequest req = new TrajectoryRequest();
            req.Points.Add(points);
            req.Flags.Add(flags);
            req.GeometryHints.AddRange(_geometryHints);
            if (_snapshotSettings != null) req.SnapshotSettings = _snapshotSettings;
            // The limit counts every row, not only scan rows.
            if (req.Points.Count > MaxTrajectoryPoints)
                throw ExceptionHelper.Log(new InvalidOperationException($"Trajectory has {req.Points.Count} points, exceeding the maximum supported length of {MaxTrajectoryPoints}. Split the measurement into multiple measurement calls."));
            return req;
        }

        /// <summary>
        /// Clears only the rows; geometry hints, flags, snapshot settings and the current position
        /// are kept.
        /// </summary>
        public TrajectoryRequestBuilder Reset()
        {
            _points.Clear();
            return this;
        }
        /// <summary>
        /// Sets only the seed for the unwinder's starting side; no row is added.
        /// </summary>
        public TrajectoryRequestBuilder SetCurrentPosition(AzElRange cur)
        {
            _currentPosition = cur;
            return this;
        }
        public TrajectoryRequestBuilder MoveTo(AzElRange aer)
        {
            MoveTo(aer.Az, aer.El, aer.Range);
            return this;
        }
        /// <summary>
        /// A NaN spacing marks a move. It ends any scan group in the unwinder, and the file loaders
        /// map a NaN spacing back to this call.
        /// </summary>
        public TrajectoryRequestBuilder MoveTo(double az, double el, double range)
        {
            _points.Add(new double[] { az, el, range, double.NaN });
            return this;
        }
        public TrajectoryRequestBuilder TravelTo(AzElRange aer)
        {
            TravelTo(aer.Az, aer.El, aer.Range);
            return this;
        }
        /// <summary>
        /// Spacing 0 marks a travel row. Unlike a move it keeps a scan group open in the unwinder,
        /// so the travel segment is checked for boundary crossings together with the scans around
        /// it.
        /// </summary>
        public TrajectoryRequestBuilder TravelTo(double az, double el, double range)
        {
            _points.Add(new double[] { az, el, range, 0.0 });
            return this;
        }
        public TrajectoryRequestBuilder ScanTo(AzElRange aer, double pointSpacing)
        {
            ScanTo(aer.Az, aer.El, aer.Range, pointSpacing);
            return this;
        }
        /// <summary>
        /// pointSpacing is stored without any check, so a zero or NaN value produces a row that
        /// reads as a travel or a move.
        /// </summary>
        private TrajectoryRequestBuilder ScanTo(double az, double el, double range, double pointSpacing)
        {
            _points.Add(new double[] { az, el, range, pointSpacing });
            return this;
        }

        public TrajectoryRequestBuilder ScanTo(AzElRangeSpacing aer)
        {
            _points.Add(new double[] { aer.Az, aer.El, aer.Range, aer.PointSpacing });
            return this;
        }

        /// <summary>
        /// Pause rows have NaN coordinates and the duration in seconds in the spacing column; being
        /// non-NaN, the duration keeps them inside a scan group. Example: a TimeSpan of 1.5 s
        /// stores 1.5.
        /// </summary>
        public TrajectoryRequestBuilder Pause(TimeSpan pauseDuration)
        {
            _points.Add(new double[] { double.NaN, double.NaN, double.NaN, pauseDuration.TotalSeconds });
            return this;
        }

        public TrajectoryRequestBuilder Pause(double pauseDuration)
        {
            _points.Add(new double[] { double.NaN, double.NaN, double.NaN, pauseDuration });
            return this;
        }

        /// <summary>
        /// A snapshot row has NaN coordinates and spacing -1. GeScan relies on this call adding
        /// exactly one row when it records the snapshot's index.
        /// </summary>
        public TrajectoryRequestBuilder TakeSnapshot()
        {
            _points.Add(new double[] { double.NaN, double.NaN, double.NaN, -1.0 });
            return this;
        }

        /// <summary>
        /// Later calls replace earlier settings entirely; GeScan calls this with raw set to false
        /// and only a crop factor.
        /// </summary>
        public TrajectoryRequestBuilder SetSnapshotSettings(bool raw = false, float cropFactor = 1.0f, SnapshotImageFormat imageFormat = SnapshotImageFormat.Unspecified)
        {
            _snapshotSettings = new SnapshotSettings
            {
                Raw = raw,
                CropFactor = cropFactor,
                ImageFormat = imageFormat
            };
            return this;
        }

        /// <summary>
        /// keyVals alternate a string key and a boxed double value, for example "k1", 2.0, "k2",
        /// 0.5. A boxed int or float fails the unboxing cast with InvalidCastException. The hint
        /// starts at the current NumPoints and keeps EndIndex -1 until EndGeometryHint closes it.
        /// </summary>
        public TrajectoryRequestBuilder BeginGeometryHint(string geom, params object[] keyVals)
        {
            if (keyVals.Length == 0 || keyVals.Length % 2 != 0)
            {
                throw new ArgumentException("key/value pair params must be specified in pairs", nameof(keyVals));
            }
            GeometryHint geometry = new GeometryHint
            {
                GeomType = geom,
                StartIndex = NumPoints,
                EndIndex = -1
            };
            for (int i = 0; i < keyVals.Length; i += 2)
            {
                string key = (string)keyVals[i];
                double value = (double)keyVals[i + 1];
                geometry.Values.Add(key, value);
            }
            _geometryHints.Add(geometry);
            return this;
        }

        /// <summary>
        /// Closes only the most recently added hint, whether or not BeginGeometryHint opened it,
        /// and does nothing when there are no hints; hints do not nest.
        /// </summary>
        public TrajectoryRequestBuilder EndGeometryHint()
        {
            if (_geometryHints.Count > 0)
            {
                _geometryHints[_geometryHints.Count - 1].EndIndex = NumPoints;
            }
            return this;
        }

        /// <summary>
        /// Flags live in a set, so repeated calls add nothing.
        /// </summary>
        public TrajectoryRequestBuilder SetRangeInCountsFlag()
        {
            _flags.Add("RangeInCounts");
            return this;
        }

        public TrajectoryRequestBuilder SetMeasureMirrorFlag()
        {
            _flags.Add("SetupMirrorMeasure");
            return this;
        }

        /// <summary>
        /// Read by NumPoints, which counts one extra point while this flag is set.
        /// </summary>
        private bool HasMeasureMirrorFlag => _flags.Contains("SetupMirrorMeasure");

        /// <summary>
        /// Traces a closed regular polygon around center in its line-of-sight plane, with the
        /// ToLosTransform frame rotated in-plane by rotationAngle. It generates numberOfSides + 1
        /// vertices so the last coincides with the first. Example: 4 sides, radius 0.01, rotation 0
        /// give local points (0.01,0), (0,0.01), (-0.01,0), (0,-0.01), (0.01,0). The path travels
        /// to the first vertex and scans the rest.
        /// </summary>
        public TrajectoryRequestBuilder Polygon(AzElRange center, int numberOfSides, double radius, double pointSpacing, double rotationAngle)
        {
            if (!center.IsValid()) throw new ArgumentOutOfRangeException(nameof(center), "Center must be a valid location");
            if (numberOfSides < 2) throw new ArgumentOutOfRangeException(nameof(numberOfSides), "numberOfSides must be >= 2");
            // Only the magnitude is checked, so a negative radius is accepted and places each
            // vertex opposite its positive-radius position.
            if (Math.Abs(radius) < 1e-6) throw new ArgumentOutOfRangeException(nameof(radius), "radius must be >= 1 micron");

            double cosRot = Math.Cos(rotationAngle);
            double sinRot = Math.Sin(rotationAngle);

            Transform3D tfm = center.ToLosTransform();
            Transform3D tfm2 = new Transform3D(
                Vector3D.Origin,
                new Vector3D(cosRot, sinRot, 0.0),
                new Vector3D(-sinRot, cosRot, 0.0)
            );
            tfm *= tfm2;

            double angOffset = 2.0 * Math.PI / numberOfSides;
            List<Vector3D> points = Enumerable.Range(0, numberOfSides + 1).Select(i =>
            {
                return tfm * new Vector3D(
                    Math.Cos(angOffset * i) * radius,
                    Math.Sin(angOffset * i) * radius,
                    0.0);
            }).ToList();

            TravelTo(points.First().ToAzElRange());
            foreach (var p in points.Skip(1))
            {
                ScanTo(p.ToAzElRange(), pointSpacing);
            }

            return this;
        }

        /// <summary>
        /// Serpentine raster over a width by height rectangle centered on center and rotated by
        /// rotationAngle in its line-of-sight plane. Lines run downward from y = height/2 in steps
        /// of height/(numberOfLines - 1). Even lines scan from -width/2 to +width/2 and odd lines
        /// scan back. Example: height 0.01 with 3 lines gives y = 0.005, 0, -0.005.
        /// </summary>
        public TrajectoryRequestBuilder BoxScan(AzElRange center, double width, double height, int numberOfLines, double pointSpacing, double rotationAngle, bool moveToStart = false)
        {
            if (!center.IsValid()) throw new ArgumentOutOfRangeException(nameof(center), "Center must be a valid location");
            if (width < 1e-5) throw new ArgumentOutOfRangeException(nameof(width), "Width must be >= 10 microns");
            if (height < 1e-5) throw new ArgumentOutOfRangeException(nameof(height), "Height must be >= 10 microns");
            if (numberOfLines <= 0) throw new ArgumentOutOfRangeException(nameof(numberOfLines), "Number of lines must be positive");
            if (pointSpacing < 1e-6) throw new ArgumentOutOfRangeException(nameof(pointSpacing), "pointSpacing must be >= 1 micron");

            double cosRot = Math.Cos(rotationAngle);
            double sinRot = Math.Sin(rotationAngle);

            Transform3D tfm = center.ToLosTransform();
            Transform3D tfm2 = new Transform3D(
                Vector3D.Origin,
                new Vector3D(cosRot, sinRot, 0.0),
                new Vector3D(-sinRot, cosRot, 0.0)
            );
            tfm *= tfm2;

            // With a single line, delta is 0, so that line sits at y = height/2 rather than
            // through the center.
            double delta = numberOfLines > 1 ? height / (numberOfLines - 1) : 0.0;
            double halfWidth = width / 2.0;
            for (int i = 0; i < numberOfLines; i++)
            {
                double y = height / 2.0 - delta * i;

                // Only the first line can start with a move, and that move ends the unwinder's
                // scan group there; every other line start is a travel.
                if (moveToStart && i == 0)
                {
                    MoveTo(tfm * new Vector3D(i % 2 == 0 ? -halfWidth : halfWidth, y, 0.0).ToAzElRange());
                }
                else
                {
                    // Always travel from one line to the next
                    TravelTo(tfm * new Vector3D(i % 2 == 0 ? -halfWidth : halfWidth, y, 0.0).ToAzElRange());
                }

                ScanTo(tfm * new Vector3D(i % 2 == 0 ? halfWidth : -halfWidth, y, 0.0).ToAzElRange(), pointSpacing);
            }

            return this;
        }

        /// <summary>
        /// Spiral in start's line-of-sight plane whose radius changes linearly with angle from
        /// radiusStart to radiusEnd. The angle step is the smaller of 15 degrees and
        /// maxSegmentLength divided by the current radius, which keeps each arc near or below
        /// maxSegmentLength. Example: radius 0.01 and maxSegmentLength 0.001 give a step of 0.1 rad
        /// instead of about 0.262.
        /// </summary>
        public TrajectoryRequestBuilder SpiralScan(AzElRange start, double radiusStart, double radiusEnd, double rotationStart, double rotationEnd, double pointSpacing, double maxSegmentLength)
        {
            // Swapping keeps the angle loop increasing; the radii swap with it, so the same curve
            // is traced in the other direction.
            if (rotationStart > rotationEnd)
            {
                var tmp = rotationEnd; rotationEnd = rotationStart; rotationStart = tmp;
                var tmpRadius = radiusEnd; radiusEnd = radiusStart; radiusStart = tmpRadius;
            }
            radiusStart = Math.Max(1e-5, radiusStart); // best we can safely do
            double resDeg = 15.0;
            double resRad = Angle.D2R(resDeg);
            double slope = (radiusEnd - radiusStart) / (rotationEnd - rotationStart);
            List<Vector3D> pts = new List<Vector3D>();
            for (double a = rotationStart; a < rotationEnd; a += Math.Min(resRad, maxSegmentLength / (radiusStart + slope * (a - rotationStart))))
            {
                double radius = radiusStart + slope * (a - rotationStart);
                pts.Add(new Vector3D(radius * Math.Cos(a), radius * Math.Sin(a), 0.0));
            }
            // The exact end point is appended because the loop stops before reaching rotationEnd.
            pts.Add(new Vector3D(radiusEnd * Math.Cos(rotationEnd), radiusEnd * Math.Sin(rotationEnd), 0.0));
            // No extra in-plane rotation is applied here; the rotation angles alone orient the
            // spiral within the plane.
            Transform3D tfm = start.ToLosTransform();
            TravelTo((tfm * pts.First()).ToAzElRange());
            foreach (Vector3D o in pts.Skip(1))
            {
                ScanTo((tfm * o).ToAzElRange(), pointSpacing);
            }
            return this;
        }

        /// <summary>
        /// Zigzag of numLines segments across a width by height box, centered and rotated like
        /// BoxScan. Inputs are clamped instead of rejected: width and height to at least 50e-6,
        /// numLines to 1..10000, and spacing to 10e-6..500e-6. Vertices alternate between y =
        /// -height/2 and +height/2 while x steps by width/numLines. Example: width 0.004 and 4
        /// lines give x = -0.002, -0.001, 0, 0.001, 0.002.
        /// </summary>
        public TrajectoryRequestBuilder WScan(AzElRange center, double width, double height, int numLines, double pointSpacing, double rotationAngle)
        {
            width = Math.Max(width, 50e-6);
            height = Math.Max(height, 50e-6);
            numLines = Math.Clamp(numLines, 1, 10000);
            pointSpacing = Math.Clamp(pointSpacing, 10e-6, 500e-6);
            double segmentLength = width / numLines;
            List<Vector3D> pts = new List<Vector3D>();
            for (int i = 0; i <= numLines; i++)
            {
                pts.Add(new Vector3D(i * segmentLength - width / 2.0, height / 2.0 * (i % 2 == 0 ? -1 : 1), 0.0));
            }
            double cosRot = Math.Cos(rotationAngle);
            double sinRot = Math.Sin(rotationAngle);
            Transform3D tfm = center.ToLosTransform();
            Transform3D tfm2 = new Transform3D(Vector3D.Origin, new Vector3D(cosRot, sinRot, 0.0), new Vector3D(-sinRot, cosRot, 0.0));
            tfm *= tfm2;
            TravelTo((tfm * pts.First()).ToAzElRange());
            foreach (Vector3D o in pts.Skip(1))
            {
                ScanTo((tfm * o).ToAzElRange(), pointSpacing);
            }
            return this;
        }

        /// <summary>
        /// Returns rows instead of adding them, for use with Scan or the list constructor. The
        /// measured direction is the vector from the nominal point back to the origin. The box side
        /// is 2 * radius * boxDimensionRatio, so radius 0.01 and ratio 0.5 give 0.01, and a
        /// non-positive result throws. useStarScan picks the star layout, otherwise the W layout.
        /// </summary>
        public static List<AzElRangeSpacing> SphereScan(AzElRange nominal, double radius, bool useStarScan, bool scanElevation, double boxDimensionRatio, int numberOfScanLines, double pointSpacing)
        {
            double[] val = new double[3];
            Vector3D inputSurfacePt = new Vector3D(nominal);
            Vector3D measuredDir = new Vector3D(Elementwise.Subtract(val, inputSurfacePt.Values));
            double boxScanDimension = 2.0 * radius * boxDimensionRatio;
            if (boxScanDimension <= 0.0)
            {
                throw new Exception("Box scan dimension cannot be less than or equal to 0.");
            }
            if (!useStarScan)
            {
                return SphereWScan(inputSurfacePt, measuredDir, boxScanDimension, numberOfScanLines, scanElevation, pointSpacing);
            }
            return SphereStarScan(inputSurfacePt, measuredDir, boxScanDimension, numberOfScanLines, scanElevation, pointSpacing);
        }

        /// <summary>
        /// Star of numberOfScanLines diameters through the point, each boxScanDimension long and
        /// spaced π/numberOfScanLines apart about the point's radial direction. The alternating
        /// sign makes each diameter start on the side where the previous one ended. For 2 lines the
        /// order is +d, -d, then -d and +d rotated by a quarter turn. Even-indexed points get
        /// spacing 0 (travel) and odd-indexed ones get pointSpacing.
        /// </summary>
        private static List<AzElRangeSpacing> SphereStarScan(Vector3D inputSurfacePt, Vector3D measuredDir, double boxScanDimension, int numberOfScanLines, bool scanElevation, double pointSpacing)
        {
            // The point's radial direction serves as the surface normal, and the check below
            // rejects a measured direction that points along it.
            Vector3D normal = inputSurfacePt.Unit();
            measuredDir = measuredDir.Unit();
            if (measuredDir.Dot(normal) > 0.0)
            {
                throw new Exception("Error, Normal Vector is in the wrong direction! ERROR_SF_NORMAL_DIR.");
            }
            Vector3D tangent = normal.TangentBasis(scanElevation).Item1;
            // Fewer than two lines is raised to two, so at least four points are produced.
            if (numberOfScanLines < 2)
            {
                numberOfScanLines = 2;
            }
            int numPoints = 2 * numberOfScanLines;
            Vector3D initialDir = tangent.Scale(boxScanDimension / 2.0);
            double angleStep = Math.PI / (double)numberOfScanLines;
            double angle = 0.0;
            double sign = 1.0;
            List<Vector3D> points = new List<Vector3D>();
            for (int i = 0; i < numPoints; i++)
            {
                Vector3D rotated = initialDir.RotateAbout(normal, angle);
                Vector3D point = inputSurfacePt + rotated.Scale(sign);
                points.Add(point);
                if (i % 2 == 0)
                {
                    sign *= -1.0;
                }
                else
                {
                    angle += angleStep;
                }
            }
            return points.Select((Vector3D pt, int idx) => new AzElRangeSpacing(pt.ToAzElRange(), (idx % 2 != 0) ? pointSpacing : 0.0)).ToList();
        }



        /// <summary>
        /// W layout over a square of side boxScanDimension. It starts at cornerB (+tangent,
        /// +bitangent), then alternates between the -tangent and +tangent edges, stepping down the
        /// bitangent by boxScanDimension/numberOfScanLines per point. Example: side 0.02 and 2
        /// lines give local (t, b) points (0.01, 0.01), (-0.01, 0), (0.01, -0.01). The first point
        /// is a travel and every later one a scan.
        /// </summary>
        private static List<AzElRangeSpacing> SphereWScan(Vector3D inputSurfacePt, Vector3D measuredDir, double boxScanDimension, int numberOfScanLines, bool scanElevation, double pointSpacing)
        {
            Vector3D entryNormal = inputSurfacePt.Unit();
            measuredDir = measuredDir.Unit();
            if (measuredDir.Dot(entryNormal) > 0.0)
            {
                throw new Exception("Error, Normal Vector is in the wrong direction! ERROR_SF_NORMAL_DIR.");
            }
            var basis = entryNormal.TangentBasis(scanElevation);
            Vector3D tangent = basis.Item1;
            Vector3D bitangent = basis.Item2;
            Vector3D negTangent = tangent.Scale(-1.0);
            double half = boxScanDimension / 2.0;
            Vector3D cornerA = bitangent.Scale(half) + negTangent.Scale(half) + inputSurfacePt;
            Vector3D cornerB = tangent.Scale(half) + bitangent.Scale(half) + inputSurfacePt;
            if (numberOfScanLines < 2)
            {
                numberOfScanLines = 2;
            }
            int numPoints = numberOfScanLines + 1;
            double lineSpacing = boxScanDimension / (double)numberOfScanLines;
            List<AzElRangeSpacing> scanPoints = new List<AzElRangeSpacing>(1)
            {
                new AzElRangeSpacing(cornerB.ToAzElRange(), 0.0)
            };
            for (int i = 1; i < numPoints; i++)
            {
                Vector3D point = ((i % 2 == 0) ? (cornerB + bitangent.Scale(-i * lineSpacing)) : (cornerA + bitangent.Scale(-i * lineSpacing)));

                scanPoints.Add(new AzElRangeSpacing(point.ToAzElRange(), pointSpacing));
            }
            return scanPoints;
        }

        /// <summary>
        /// Star of spokes for tuning, optionally skipping a central zone. With the zone enabled,
        /// each spoke spans 2 * (radius + clearanceZone) and the skipped middle is 2 * max(radius -
        /// clearanceZone, 0). Example: radius 0.005 and clearance 0.001 give spokes of 0.012 with
        /// the middle 0.008 skipped, so 0.002 is scanned on each side. With clearance at or above
        /// radius, nothing is skipped.
        /// </summary>
        public static List<AzElRangeSpacing> TuningStarScan(AzElRange nominal, double radius, double clearanceZone, bool useClearanceZone, bool useDoubleLine, int numberOfScanLines, double pointSpacing)
        {
            if (useClearanceZone && clearanceZone <= 0.0)
            {
                throw new Exception("Clearance zone must be greater than 0 when enabled; 0 would jump the entire spoke and scan nothing.");
            }

            double[] val = new double[3];
            Vector3D inputSurfacePt = new Vector3D(nominal);
            Vector3D measuredDir = new Vector3D(Elementwise.Subtract(val, inputSurfacePt.Values));

            // Full spoke diameter includes clearance zone; scanning region is reduced by clearance zone on each side
            double effectiveClearance = useClearanceZone ? clearanceZone : 0.0;
            // Without the clearance zone this is just 2 * radius, so a zero or negative radius
            // throws here.
            double spokeDiameter = 2.0 * (radius + effectiveClearance);
            if (spokeDiameter <= 0.0)
            {
                throw new Exception("Spoke diameter cannot be less than or equal to 0.");
            }

            // Gap = 2 * clearance zone radius (0 when not clearing)
            double gap = useClearanceZone ? 2.0 * Math.Max(radius - clearanceZone, 0.0) : 0.0;

            return TuningStarScanCore(inputSurfacePt, measuredDir, spokeDiameter, gap, useDoubleLine, numberOfScanLines, pointSpacing);
        }

        //! 0.2mm = 200um lateral offset between the parallel lines of a double-line spoke
        private const double TuningStarDoubleLineSeparation = 0.2e-3;

        /// <summary>
        /// Builds spokes about the point's radial direction at angles starting from -π/2 and
        /// decreasing by π/numberOfScanLines. It always passes true to TangentBasis, the value
        /// SphereScan uses when scanElevation is set. Each spoke adds its rows through
        /// AddSpokeLine: either one line, reversed on odd spokes so the path snakes, or two offset
        /// lines that go out and back.
        /// </summary>
        private static List<AzElRangeSpacing> TuningStarScanCore(Vector3D inputSurfacePt, Vector3D measuredDir, double spokeDiameter, double gap, bool useDoubleLine, int numberOfScanLines, double pointSpacing)
        {
            Vector3D normal = inputSurfacePt.Unit();
            measuredDir = measuredDir.Unit();
            if (measuredDir.Dot(normal) > 0.0)
            {
                throw new Exception("Error, Normal Vector is in the wrong direction! ERROR_SF_NORMAL_DIR.");
            }
            Vector3D tangent = normal.TangentBasis(true).Item1;
            if (numberOfScanLines < 2)
            {
                numberOfScanLines = 2;
            }

            // Spokes are rotated about the surface normal
            Vector3D center = normal;
            Vector3D initialDir = tangent.Scale(spokeDiameter / 2.0);
            // Precomputed half-gap offset vector
            Vector3D gapOffset = tangent.Scale(gap / 2.0);
            Vector3D parallelDir = tangent.Scale(TuningStarDoubleLineSeparation);

            // Each spoke yields one measurement segment, or two when a clearance zone is used:
            //   Basic: [center+outer, center-outer]
            //   Clearance zone: [center+outer, center+gapOffset] | [center-gapOffset, center-outer]
            double angleStep = Math.PI / (double)numberOfScanLines;
            double angle = -Math.PI / 2.0;
            var scanPoints = new List<AzElRangeSpacing>();
            for (int i = 0; i < numberOfScanLines; i++)
            {
                // Outer spoke vector (full diameter direction)
                Vector3D outerVector = initialDir.RotateAbout(center, angle);
                // Half-gap vector (none if gap == 0)
                Vector3D? halfGapVector = gap > 0.0 ? gapOffset.RotateAbout(center, angle) : null;
                if (useDoubleLine)
                {
                    // Double line: each spoke is drawn twice, offset 0.2mm to either side along the perpendicular
                    double perpAngle = angle + Math.PI / 2.0;
                    Vector3D perpOffset = parallelDir.RotateAbout(center, perpAngle);
                    Vector3D oppositeOffset = perpOffset.Scale(-1.0);
                    // Two segments back-to-back: segment 1 walks +outer and segment 2 walks back
                    AddSpokeLine(scanPoints, inputSurfacePt, outerVector, halfGapVector, perpOffset, pointSpacing, false);
                    AddSpokeLine(scanPoints, inputSurfacePt, outerVector, halfGapVector, oppositeOffset, pointSpacing, true);
                }
                else
                {
                    // Single line: reverse every other spoke (i%2==1)
                    bool reversed = i % 2 == 1;
                    AddSpokeLine(scanPoints, inputSurfacePt, outerVector, halfGapVector, null, pointSpacing, reversed);
                }
                angle -= angleStep;
            }
            return scanPoints;
        }

        /// <summary>
        /// Appends one spoke as rows: a travel to center + outer, then a scan straight to center -
        /// outer. With a gap, it instead scans to center + halfGap, travels across to center -
        /// halfGap, then scans to center - outer. reversed negates both vectors so the spoke runs
        /// the other way, and perpVector shifts every row sideways. Each call adds 2 or 4 rows.
        /// </summary>
        private static void AddSpokeLine(List<AzElRangeSpacing> scanPoints, Vector3D center, Vector3D outerVector, Vector3D? halfGapVector, Vector3D? perpVector, double pointSpacing, bool reversed)
        {
            // Perpendicular offset (zero when not given)
            Vector3D perp = perpVector ?? Vector3D.Origin;
            // Direction multiplier: 1 for forward, -1 for reversed
            double dir = reversed ? -1.0 : 1.0;
            // Scaled outer & gap vectors relative to the start direction
            Vector3D scaledOuter = outerVector.Scale(dir);
            Vector3D? scaledGap = halfGapVector.HasValue ? halfGapVector.GetValueOrDefault().Scale(dir) : null;
            // Start of the spoke
            scanPoints.Add(new AzElRangeSpacing((center + scaledOuter + perp).ToAzElRange(), 0.0));
            if (scaledGap.HasValue)
            {
                // Interior points at ±halfGap for clearance zone mode
                scanPoints.Add(new AzElRangeSpacing((center + scaledGap.Value + perp).ToAzElRange(), pointSpacing));
                scanPoints.Add(new AzElRangeSpacing((center - scaledGap.Value + perp).ToAzElRange(), 0.0));
            }
            // End of the spoke
            scanPoints.Add(new AzElRangeSpacing((center - scaledOuter + perp).ToAzElRange(), pointSpacing));
        }

        /// <summary>
        /// Row count behind every index this class records (geometry hints, snapshot names, target
        /// ranges). It adds one while the mirror flag is set, so it can exceed _points.Count.
        /// </summary>
        internal int NumPoints => _points.Count + (HasMeasureMirrorFlag ? 1 : 0);

        /// <summary>
        /// Builds the Trajectory by iterating over list of target geometry.
        /// Records the index range of each target's trajectory.
        /// </summary>
        public TrajectoryRequestBuilder GeScan(IEnumerable<ITarget> targets, List<(int, int)> targetIndices,
            GeSnapshotOptions? snapshotOptions = null, List<string>? targetScanPathErrors = null)
        {
            // (1) Apply trajectory-wide snapshot options, if any
            if (snapshotOptions != null)
            {
                // Only the crop factor is taken from the options; raw is forced to false and the
                // image format stays unspecified.
                SetSnapshotSettings(raw: false, cropFactor: snapshotOptions.CropFactor);
            }

            // (2) Materialize targets
            IReadOnlyList<ITarget> targetList = targets as IReadOnlyList<ITarget> ?? targets.ToList();
            // The targets are materialized once, so the count used in generated names matches the
            // number of targets walked.
            int targetCount = targetList.Count;



            // (4) Iterate over ordered targets, snapshot those that need it, then add to trajectory
            var nameCounts = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

            // Each target gets an optional snapshot sequence first, then its own path.
            // targetIndices and targetScanPathErrors each get one entry appended per target, in
            // target order.
            for (int i = 0; i < targetCount; ++i)
            {
                // If targetScanPathErrors is not null, scan path errors are added to it.
                ITarget target = targetList[i];

                // (4a) Snapshot approach: move to nominal, settle, snapshot, then record index
                if (snapshotOptions != null && snapshotOptions.ShouldSnapshot?.Invoke(target) == true)
                {
                    // Build a per-trajectory unique name. This allows replicate measurements of
                    // the same target to be distinguishable when keys are sorted.
                    string rawName = string.IsNullOrWhiteSpace(target.Name) ? $"Target_{i + 1}_of_{targetCount}" : target.Name.Trim();

                    // Names are compared ignoring case. The first occurrence keeps its name and
                    // later ones get _2, _3 and so on; for example, targets named A, a, A yield A,
                    // a_2, A_3. Targets with blank names use their position instead.
                    string snapshotName;
                    if (nameCounts.TryGetValue(rawName, out int count))
                    {
                        nameCounts[rawName] = count + 1;
                        snapshotName = $"{rawName}_{count + 1}";
                    }
                    else
                    {
                        nameCounts[rawName] = 1;
                        snapshotName = rawName;
                    }

                    // (4a.i) Move to nominal
                    MoveTo(target.NominalCenter.ToAzElRange());

                    // (4a.ii) Settle time before snapshot
                    if (snapshotOptions.SettleTime > 0)
                    {
                        // SettleTime goes into the pause row's spacing column as given and is read
                        // as seconds.
                        Pause(snapshotOptions.SettleTime);
                    }

                    // (4a.iii) Snapshot
                    TakeSnapshot();

                    //! -1 to account for NumPoints being incremented after each TakeSnapshot() execution
                    snapshotOptions.TrajectoryIndexToName[NumPoints - 1] = snapshotName;
                }

                // (4b) Always build scan path for every target
                int startIndex = NumPoints + 1;
                // The per-target overload records the target's rows and attaches its geometry hint
                // with the same index convention.
                GeScan(target, out string scanError);
                int endIndex = NumPoints;

                // Start is NumPoints + 1 taken before the path and end is NumPoints after it, so a
                // target that adds no rows gives a start greater than its end.
                targetIndices.Add((startIndex, endIndex));
                // One error string is appended per target, whatever BuildTrajectory reported.
                targetScanPathErrors?.Add(scanError);
            }

            return this;
        }

        /// <summary>
        /// Build trajectory definition for a target
        /// </summary>
        public TrajectoryRequestBuilder GeScan(ITarget target, out string error)
        {
            // The target adds its rows to this builder through BuildTrajectory. Any hint it
            // returns has its start and end overwritten with NumPoints + 1 before and NumPoints
            // after. BeginGeometryHint, by contrast, stores NumPoints itself as the start.
            int startIndex = NumPoints + 1;
            target.BuildTrajectory(this, out error);
            int endIndex = NumPoints;

            GeometryHint? geoHint = target.GetGeometryHint();
            if (geoHint != null)
            {
                geoHint.StartIndex = startIndex;
                geoHint.EndIndex = endIndex;
                _geometryHints.Add(geoHint);
            }

            return this;
        }

        /// <summary>
        /// The first entry always becomes a move, whatever its spacing; later entries travel when
        /// spacing is at most 0 and scan otherwise. A NaN spacing fails that test and reaches
        /// ScanTo unchanged, so the row reads as a move. An empty list adds nothing.
        /// </summary>
        public TrajectoryRequestBuilder Scan(IReadOnlyList<AzElRangeSpacing> pts)
        {
            if (pts.Any())
                MoveTo((AzElRange)pts.First());
            foreach (AzElRangeSpacing aer in pts.Skip(1))
            {
                if (aer.PointSpacing <= 0.0)
                {
                    TravelTo((AzElRange)aer);
                }
                else
                {
                    ScanTo(aer);
                }
            }
            return this;
        }

        /// <summary>
        /// Read and parse failures are passed to ExceptionHelper.Dismiss, and the builder is
        /// returned unchanged. Errors while interpreting the parsed JSON are not caught here. A
        /// top-level "points" member selects the newer format, otherwise the target-based one is
        /// used.
        /// </summary>
        public TrajectoryRequestBuilder LoadJsonTrajectory(string trajectoryFileName)
        {
            JToken j;
            try
            {
                j = JToken.Parse(File.ReadAllText(trajectoryFileName))!;
                if (j is null)
                    throw new Exception("Json trajectory file was empty.");
            }
            catch (Exception ex)
            {
                ExceptionHelper.Dismiss(ex, $"Error parsing trajectory file {trajectoryFileName}");
                return this;
            }
            return j?["points"] == null ? LoadMv4xxJsonTrajectory(j!) : LoadMv5xxJsonTrajectory(j!);
        }

        /// <summary>
        /// Same format dispatch for an already parsed token, without the read and parse error
        /// handling.
        /// </summary>
        public TrajectoryRequestBuilder LoadJsonTrajectory(JToken j)
        { 
            return j?["points"] == null ? LoadMv4xxJsonTrajectory(j!) : LoadMv5xxJsonTrajectory(j!);
        }
        /// <summary>
        /// Each entry of "points" becomes one row, and a missing field reads as 0.0, so an entry
        /// without pointSpacing becomes a travel. A NaN spacing gives a move, zero or negative a
        /// travel, and positive a scan, the same rule LoadCsvTrajectory uses.
        /// </summary>
        private TrajectoryRequestBuilder LoadMv5xxJsonTrajectory(JToken j)
        {
            JToken? pts = j["points"];
            if (pts is null) throw new Exception("Trajectory json contained no points");
            foreach (JToken pt in pts)
            {
                double az = pt["az"]?.ParseDoubleOrNan() ?? 0.0;
                double el = pt["el"]?.ParseDoubleOrNan() ?? 0.0;
                double range = pt["range"]?.ParseDoubleOrNan() ?? 0.0;
                double pointSpacing = pt["pointSpacing"]?.ParseDoubleOrNan() ?? 0.0;
                if (double.IsNaN(pointSpacing))
                {
                    MoveTo(az, el, range);
                }
                else if (pointSpacing <= 0.0)
                {
                    TravelTo(az, el, range);
                }
                else
                {
                    ScanTo(az, el, range, pointSpacing);
                }
            }
            return this;
        }

        /// <summary>
        /// Reads the older target list, using only entries whose "$type" is ScanPathTarget. Each
        /// has Feature.Path.Segments, a list of segments that are lists of xyz points. Its
        /// PointSpacing list holds one array per segment, with one spacing per sub-segment. Points
        /// are Cartesian and converted through AzElRange(Vector3D).
        /// </summary>
        private TrajectoryRequestBuilder LoadMv4xxJsonTrajectory(JToken j)
        {
            try
            {
                JToken? jtargs = j["Targets"];
                if (jtargs == null)
                {
                    return this;
                }
                foreach (JToken target in jtargs)
                {
                    if (target["$type"]!.Value<string>() != "ScanPathTarget")
                    {
                        continue;
                    }
                    JToken? pts = target["Feature"]!["Path"]!["Segments"];
                    JToken? spacings = target["PointSpacing"];
                    // The first point of each target's first segment becomes a move, so every
                    // target begins with a move row.
                    Vector3D startPoint = new Vector3D(pts![0]![0]!.Values<double>().ToArray());
                    MoveTo(new AzElRange(startPoint));
                    Vector3D lastPoint = startPoint;

                    for (int i = 0; i < pts.Count(); i++)
                    {
                        JToken seg = pts[i]!;
                        JToken spacing = spacings![i]!;
                        Vector3D start = new Vector3D(seg[0]!.Values<double>().ToArray());
                        // A travel is inserted only when a segment does not start within 1e-6 of
                        // where the previous one ended; the first segment starts at startPoint and
                        // so gets none.
                        if (start.DistanceTo(lastPoint) > 1e-6)
                        {
                            TravelTo(new AzElRange(start));
                        }
                        for (int pointIndex = 1; pointIndex < seg.Count(); pointIndex++)
                        {
                            Vector3D current = new Vector3D(seg[pointIndex]!.Values<double>().ToArray());
                            // Reaching point pointIndex uses spacing entry pointIndex - 1, so a
                            // segment of n points needs n - 1 spacings.
                            ScanTo(new AzElRange(current), spacing[pointIndex - 1]!.Value<double>());
                            lastPoint = current;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The error is logged as a warning and rethrown, and rows added before the failure
                // remain in the builder.
                LogManager.GetLogger().Warn("Error parsing Mv4xx Json Trajectory: " + e.Message);
                throw;
            }
            return this;
        }

        /// <summary>
        /// Requires a header row containing Az, El, Range and PointSpacing columns. Each data row
        /// becomes one row under the same NaN, non-positive and positive spacing rule as the newer
        /// JSON format.
        /// </summary>
        public TrajectoryRequestBuilder LoadCsvTrajectory(string trajectoryFileName)
        {
            CsvReader csv = new CsvReader(trajectoryFileName, true, ',');
            if (!csv.Headers.Contains("Az") || !csv.Headers.Contains("El") || !csv.Headers.Contains("Range") || !csv.Headers.Contains("PointSpacing"))
            {
                throw new Exception("Trajectory file must have columns 'Az,El,Range,PointSpacing'");
            }
            for (int r = 0; r < csv.Count; r++)
            {
                double az = csv.DoubleCol("Az")[r];
                double el = csv.DoubleCol("El")[r];
                double range = csv.DoubleCol("Range")[r];
                double pointSpacing = csv.DoubleCol("PointSpacing")[r];
                if (double.IsNaN(pointSpacing))
                {
                    MoveTo(az, el, range);
                }
                else if (pointSpacing <= 0.0)
                {
                    TravelTo(az, el, range);
                }
                else
                {
                    ScanTo(az, el, range, pointSpacing);
                }
            }
            return this;
        }

        /// <summary>
        /// Applies tfm to every stored row by converting az, el and range to a Cartesian point,
        /// transforming it and converting back; the spacing column is kept. An invalid transform
        /// leaves the rows unchanged, and rows added afterwards are not transformed.
        /// </summary>
        public TrajectoryRequestBuilder TransformBy(Transform3D tfm)
        {
            if (!tfm.IsValid()) return this;

            foreach (double[] aer in _points)
            {
                // The range slice drops the spacing column and yields a new three-element array,
                // so results are written back into aer field by field.
                Vector3D tfmed = tfm * new Vector3D(new AzElRange(aer[..^1]));
                var result = new AzElRange(tfmed);
                aer[0] = result.Az;
                aer[1] = result.El;
                aer[2] = result.Range;
            }
            return this;
        }

        /// <summary>
        /// A row counts as a scan only when none of its four values is NaN and its spacing is
        /// positive; moves, travels, pauses and snapshots return false. The index is checked
        /// against the stored rows, not NumPoints.
        /// </summary>
        public bool IsIndexScan(int i)
        {
            if (i < 0 || i >= _points.Count)
                throw new IndexOutOfRangeException();

            return !double.IsNaN(_points[i][0]) &&
            !double.IsNaN(_points[i][1]) &&
            !double.IsNaN(_points[i][2]) &&
            !double.IsNaN(_points[i][3]) &&
            _points[i][3] > 0;
        }

        /// <summary>
        /// Multiplies the spacing column in place. On a pause row this scales the duration, while
        /// NaN and zero spacings stay NaN and zero for any finite factor.
        /// </summary>
        public void ScalePointSpacing(int index, double scaleFactor)
        {
            if (index < 0 || index >= _points.Count)
                throw new IndexOutOfRangeException();
            _points[index][3] *= scaleFactor;
        }

        /// <summary>
        /// Each row is [az, el, range, spacing], and the spacing column encodes the row kind: NaN
        /// for a move, 0 for a travel, positive for a scan. With NaN coordinates it holds a pause
        /// duration, or -1 for a snapshot. Rows are changed in place by the unwinder, TransformBy
        /// and ScalePointSpacing.
        /// </summary>
        private readonly List<double[]> _points = new List<double[]>();
        /// <summary>
        /// Hints carry their own start and end indices into the rows and are kept apart, so
        /// unwinding and transforms never touch them.
        /// </summary>
        private readonly List<GeometryHint> _geometryHints = new List<GeometryHint>();
        private readonly HashSet<string> _flags = new HashSet<string>();
        /// <summary>
        /// Used only to seed the unwinder's starting side; none of the movement calls update it.
        /// </summary>
        private AzElRange _currentPosition = AzElRange.Invalid;
    }
}
