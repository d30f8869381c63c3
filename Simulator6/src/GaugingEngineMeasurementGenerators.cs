/*
 * Simulates gauging-engine measurements by filling a target result from its target's nominal
 * feature geometry rather than from real sensing. GenerateResultsData picks a generator by the
 * result's runtime type. Most generators copy feature values and fixed quality numbers into the
 * result, and many build a scan path from the target and synthesise scan data with a simulated
 * laser radar. Each successful generator then marks the result successful and parks the radar at
 * the feature. Scan synthesis first analyses every path point to set shared unwrap and flip state,
 * then applies that state to each point while scanning segment by segment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using AlbeNex.LR.CabinetLib;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.GaugingEngine;
using AlbeNex.LR.MathLib;
using API = AlbeNex.LR.API;

namespace Simulator6
{
    static partial class GaugingEngineMeasurementGenerators
    {
        /// <summary>
        /// Ordered table of (type predicate, generator) pairs searched front to back with the first
        /// match winning. Because the predicates use IsAssignableFrom, a result type derived from
        /// any listed type also matches that entry, so a more derived type must appear before its
        /// base to get its own generator.
        /// </summary>
        private static Tuple<Func<Type, bool>, Action<TargetResult, ITarget, LaserRadar>>[] s_Generators = 
        {
                Tuple.Create<Func<Type, bool>, Action<TargetResult, ITarget, LaserRadar>>(
                                     x => typeof(StudTargetResult).IsAssignableFrom(x),
                                     StudTargetResultGenerator),

                Tuple.Create<Func<Type, bool>, Action<TargetResult, ITarget, LaserRadar>>(
                                     x => typeof(SlotTargetResult).IsAssignableFrom(x),
                                     SlotTargetResultGenerator),

                Tuple.Create<Func<Type, bool>, Action<TargetResult, ITarget, LaserRadar>>(
                                     x => typeof(HoleTargetResult).IsAssignableFrom(x),
                                     HoleTargetResultGenerator),

                Tuple.Create<Func<Type, bool>, Action<TargetResult, ITarget, LaserRadar>>(
                                     x => typeof(PVITargetResult).IsAssignableFrom(x),
                                     PVITargetResultGenerator),

                Tuple.Create<Func<Type, bool>, Action<TargetResult, ITarget, LaserRadar>>(
                                     x => typeof(SurfacePointTargetResult).IsAssignableFrom(x),
                                     SurfacePointTargetResultGenerator),

                Tuple.Create<Func<Type, bool>, Action<TargetResult, ITarget, LaserRadar>>(
                                     x => typeof(ShinySphereTargetResult).IsAssignableFrom(x),
                                     ShinySphereTargetResultGenerator),

                Tuple.Create<Func<Type, bool>, Action<TargetResult, ITarget, LaserRadar>>(
                                     x => typeof(MatteSphereTargetResult).IsAssignableFrom(x),
                                     MatteSphereTargetResultGenerator),

                Tuple.Create<Func<Type, bool>, Action<TargetResult, ITarget, LaserRadar>>(
                                     x => typeof(EdgeTargetResult).IsAssignableFrom(x),
                                     EdgeTargetResultGenerator),

                Tuple.Create<Func<Type, bool>, Action<TargetResult, ITarget, LaserRadar>>(
                                     x => typeof(PolygonTargetResult).IsAssignableFrom(x),
                                     PolygonTargetResultGenerator),
                                     
                Tuple.Create<Func<Type, bool>, Action<TargetResult, ITarget, LaserRadar>>(
                                     x => typeof(ThreadedHoleTargetResult).IsAssignableFrom(x),
                                     ThreadedHoleTargetResultGenerator),

                Tuple.Create<Func<Type, bool>, Action<TargetResult, ITarget, LaserRadar>>(
                                     x => typeof(RectangleTargetResult).IsAssignableFrom(x),
                                     RectangleTargetResultGenerator),
                                     
                Tuple.Create<Func<Type, bool>, Action<TargetResult, ITarget, LaserRadar>>(
                                     x => typeof(ScanPathTargetResult).IsAssignableFrom(x),
                                     ScanPathTargetResultGenerator),

                // Leave this last because it is the base class for other target types
                Tuple.Create<Func<Type, bool>, Action<TargetResult, ITarget, LaserRadar>>(
                                     x => typeof(TargetResult).IsAssignableFrom(x),
                                     UnknownTargetResultGenerator)
        };

        /// <summary>
        /// Dispatch keys on the runtime type of result only; each generator then converts target
        /// with "as", so the caller must pass a target of the kind that matches the result, or the
        /// generator's first Feature access fails on null.
        /// </summary>
        public static void GenerateResultsData(this TargetResult result, ITarget target, LaserRadar laserRadar, bool noDelay = false)
        {
            if (!noDelay)
            {
                // Fixed one-second pause that imitates measurement time; passing noDelay skips it.
                Thread.Sleep(1000);
            }

            // The timer starts after the pause, so Timing measures only the generator's own work
            // and excludes the one-second sleep.
            PerfTimer timer = new PerfTimer(true);

            foreach (var tup in s_Generators)
            {
                if (tup.Item1(result.GetType()))
                {
                    tup.Item2(result, target, laserRadar);
                    // Stops after the first matching generator, so the catch-all entry runs only
                    // when no earlier predicate accepted the type.
                    break;
                }
            }

            result.Timing = timer.Stop();
        }

        /// <summary>
        /// Reports the nominal stud geometry as measured, then scans the target's own scan path at
        /// a forced uniform spacing of 0.0001, ignoring the spacing the target returned as Item2.
        /// </summary>
        public static void StudTargetResultGenerator(TargetResult result, ITarget target, LaserRadar lr)
        {
            StudTargetResult studResult = (StudTargetResult)result;
            StudTarget studTarget = target as StudTarget;

            studResult.Location = studTarget.Feature.Location;
            studResult.Axis = studTarget.Feature.Axis;
            studResult.Radius = studTarget.Feature.Radius;

            ScanPathTarget sp = new ScanPathTarget();
            sp.Feature.Path.Append(studTarget.CreateScanPath().Item1);
            sp.PointSpacingType = PointSpacing.PointSpacingDefintion.Uniform;
            sp.UniformPointSpacing = 0.0001;
            // The sign of the feature azimuth becomes the preferred unwrap direction; a feature at
            // exactly zero azimuth gives 0, which lets CheckUnwrapDrivePoints choose the sign from
            // the mean azimuth of the path.
            studResult.ScanData = GenerateScanPathResults(sp, lr, false, Math.Sign(studTarget.Feature.Location.ToAzElRange().Az));

            // Success is set before the final move, and the move leaves the simulated radar
            // pointed at the feature location in internal azimuth, elevation and range form.
            studResult.SetSuccess();
            lr.MoveLaserRadar(studTarget.Feature.Location.ToAzElRange().ToInternalAER());
        }

        /// <summary>
        /// Slot version of the same pattern: copies location, normal, tangent, length and width,
        /// then scans at a forced uniform 0.0001 spacing.
        /// </summary>
        public static void SlotTargetResultGenerator(TargetResult result, ITarget target, LaserRadar lr)
        {
            SlotTargetResult slotResult = (SlotTargetResult)result;
            SlotTarget slotTarget = target as SlotTarget;

            slotResult.Location = slotTarget.Feature.Location;
            slotResult.Normal = slotTarget.Feature.Normal;
            slotResult.Tangent = slotTarget.Feature.Tangent;
            slotResult.Length = slotTarget.Feature.Length;
            slotResult.Width = slotTarget.Feature.Width;

            ScanPathTarget sp = new ScanPathTarget();
            sp.Feature.Path.Append(slotTarget.CreateScanPath().Item1);
            sp.PointSpacingType = PointSpacing.PointSpacingDefintion.Uniform;
            sp.UniformPointSpacing = 0.0001;
            slotResult.ScanData = GenerateScanPathResults(sp, lr, false, Math.Sign(slotTarget.Feature.Location.ToAzElRange().Az));

            slotResult.SetSuccess();
            lr.MoveLaserRadar(slotTarget.Feature.Location.ToAzElRange().ToInternalAER());
        }

        /// <summary>
        /// Hole version: copies location, normal and radius, reports a fixed quality of 99.9, and
        /// scans at forced uniform spacing.
        /// </summary>
        public static void HoleTargetResultGenerator(TargetResult result, ITarget target, LaserRadar lr)
        {
            HoleTargetResult holeResult = (HoleTargetResult)result;
            HoleTarget holeTarget = target as HoleTarget;

            holeResult.Location = holeTarget.Feature.Location;
            holeResult.Normal = holeTarget.Feature.Normal;
            holeResult.Radius = holeTarget.Feature.Radius;
            holeResult.Quality = 99.9;

            ScanPathTarget sp = new ScanPathTarget();
            sp.Feature.Path.Append(holeTarget.CreateScanPath().Item1);
            sp.PointSpacingType = PointSpacing.PointSpacingDefintion.Uniform;
            sp.UniformPointSpacing = 0.0001;
            holeResult.ScanData = GenerateScanPathResults(sp, lr, false, Math.Sign(holeTarget.Feature.Location.ToAzElRange().Az));

            holeResult.SetSuccess();
            lr.MoveLaserRadar(holeTarget.Feature.Location.ToAzElRange().ToInternalAER());
        }

        /// <summary>
        /// PVI version: keeps the target's spacing value but forces the spacing type to Uniform,
        /// unlike the hole, slot and stud generators, which replace the value with 0.0001.
        /// </summary>
        public static void PVITargetResultGenerator(TargetResult result, ITarget target, LaserRadar lr)
        {
            PVITargetResult pviResult = (PVITargetResult)result;
            PVITarget pviTarget = target as PVITarget;

            pviResult.Location = pviTarget.Feature.Location;
            API.Vector3D normal = pviTarget.Feature.Normal;
            // A zero-length normal is treated as absent.
            if (normal.Norm() > 0)
            {
                pviResult.Normal = pviTarget.Feature.Normal;
            }
            else
            {
                // Fallback normal is the reversed unit vector from the origin to the location,
                // pointing back toward the instrument; a location of (0, 0, 2) gives a normal of
                // (0, 0, -1).
                pviResult.Normal = -new API.Vector3D(pviTarget.Feature.Location.ToArray()).Unit();
            }
            pviResult.Quality = 99.8;

            //  ---  create scan path for PVI target
            ScanPathTarget sp = new ScanPathTarget();
            // get scan path and point spacing from target
            //  and append it to created scan path
            Tuple<ScanPath, PointSpacing> scanPath = pviTarget.CreateScanPath();
            // Only the path (Item1) is appended here; Item2 is used just for its
            // UniformPointSpacing value below.
            sp.Feature.Path.Append(scanPath.Item1);
            // set ScanPathTarget.PointSpacingType to 'Uniform'
            sp.PointSpacingType = PointSpacing.PointSpacingDefintion.Uniform;
            // set ScanPathTarget.UniformPointSpacing to 'UniformPointSpacing' of point spacing returned
            sp.UniformPointSpacing = scanPath.Item2.UniformPointSpacing;
            // --- end of create scan path for PVI target

            pviResult.ScanData = GenerateScanPathResults(sp, lr, false, Math.Sign(pviTarget.Feature.Location.ToAzElRange().Az));

            pviResult.SetSuccess();
            lr.MoveLaserRadar(pviTarget.Feature.Location.ToAzElRange().ToInternalAER());
        }

        /// <summary>
        /// Surface points get no scan data: only location and a fixed quality of 99.7, then the
        /// radar moves to the point.
        /// </summary>
        public static void SurfacePointTargetResultGenerator(TargetResult result, ITarget target, LaserRadar lr)
        {
            SurfacePointTargetResult spResult = (SurfacePointTargetResult)result;
            SurfacePointTarget spTarget = target as SurfacePointTarget;

            spResult.Location = spTarget.Feature.Location;
            spResult.Quality = 99.7;

            spResult.SetSuccess();
            lr.MoveLaserRadar(spTarget.Feature.Location.ToAzElRange().ToInternalAER());
        }

        /// <summary>
        /// Shiny sphere results likewise carry only the nominal location and a fixed quality, with
        /// no radius or scan data.
        /// </summary>
        public static void ShinySphereTargetResultGenerator(TargetResult result, ITarget target, LaserRadar lr)
        {
            ShinySphereTargetResult sizResult = (ShinySphereTargetResult)result;
            ShinySphereTarget sizTarget = target as ShinySphereTarget;

            sizResult.Location = sizTarget.Feature.Location;
            sizResult.Quality = 99.7;

            sizResult.SetSuccess();
            lr.MoveLaserRadar(sizTarget.Feature.Location.ToAzElRange().ToInternalAER());
        }

        /// <summary>
        /// Produces a failed matte sphere result: zero location and radius, NaN quality and an
        /// error message, with no scan and no radar move.
        /// </summary>
        public static void MatteSphereTargetResultGenerator_Fail(TargetResult result, ITarget target, LaserRadar lr)
        {
            MatteSphereTargetResult mszResult = (MatteSphereTargetResult)result;

            mszResult.Location = new API.Point3D(0, 0, 0);
            mszResult.Radius = 0;
            mszResult.Quality = double.NaN;

            mszResult.SetError("SamplingSphereFit failed.");
        }

        /// <summary>
        /// Matte sphere generator: scans with the target's full PointSpacing object, not a forced
        /// uniform one, then replaces every scanned point with where its line of sight meets the
        /// nominal sphere.
        /// </summary>
        public static void MatteSphereTargetResultGenerator(TargetResult result, ITarget target, LaserRadar lr)
        {
            MatteSphereTargetResult mszResult = (MatteSphereTargetResult)result;
            MatteSphereTarget mszTarget = target as MatteSphereTarget;

            mszResult.Location = mszTarget.Feature.Location;
            mszResult.Quality = 99.7;

            mszResult.Radius = mszTarget.Feature.Radius;

            ScanPathTarget sp = new ScanPathTarget();
            var scanPath = mszTarget.CreateScanPath();
            sp.Feature.Path.Append(scanPath.Item1);
            sp.PointSpacing = scanPath.Item2;
            ScanData sd = GenerateScanPathResults(sp, lr, false, Math.Sign(mszTarget.Feature.Location.ToAzElRange().Az));

            mszResult.ScanData = new ScanData();
            // Nominal sphere built from the feature centre and radius in internal coordinates; the
            // synthetic points are projected onto it.
            var s = new AsiSphere(mszTarget.Feature.Location.ToInternalPoint(), mszTarget.Feature.Radius);
            // Each scanned point defines a ray from the origin (the instrument) through its
            // azimuth and elevation; only the direction is used, its range is discarded.
            foreach (var pt in sd.GetScanDataAERQI())
            {
                var u = new AsiUnitVector3D(AsiPoint3D.Origin, new AsiPoint3D(new AzElRange(pt.Az, pt.El, pt.Range)));
                var l = new AsiLine(AsiPoint3D.Origin, u);
                var intersections = l.Intersect(s);
                // Chooses the replacement point by how many times the ray meets the sphere; every
                // case keeps the original quality and index.
                switch (intersections.Length)
                {
                    // no intersection, some kind of anomily, keep the original point
                    case 0:
                        mszResult.ScanData.AddScanData(new[] { pt });
                        break;

                    case 1:
                        {
                            // One intersection means the ray just grazes the sphere, so that
                            // touching point is used.
                            var ptIn = intersections[0].ToAzElRange();
                            mszResult.ScanData.AddScanData(new[] { new API.AzElRangeQualityIndex(ptIn.Az, ptIn.El, ptIn.Range, pt.Quality, pt.Index) });
                            break;
                        }
                    case 2:
                        // With two intersections the nearer one is the face visible from the
                        // instrument; for a sphere of radius 10 centred at range 1000 on the ray,
                        // the hits are at 990 and 1010 and 990 is kept.
                        double distance1 = intersections[0].Distance(AsiPoint3D.Origin);
                        double distance2 = intersections[1].Distance(AsiPoint3D.Origin);
                        var aer = (distance1 < distance2 ? intersections[0] : intersections[1]).ToAzElRange();
                        mszResult.ScanData.AddScanData(new[] { new API.AzElRangeQualityIndex(aer.Az, aer.El, aer.Range, pt.Quality, pt.Index) });
                        break;
                }
            }

            mszResult.SetSuccess();
            lr.MoveLaserRadar(mszTarget.Feature.Location.ToAzElRange().ToInternalAER());
        }

        /// <summary>
        /// Edge version reports the feature's EdgePoint as the location, but takes the unwrap sign
        /// from Feature.Location; the final move goes to the reported EdgePoint.
        /// </summary>
        public static void EdgeTargetResultGenerator(TargetResult result, ITarget target, LaserRadar lr)
        {
            EdgeTargetResult edgeResult = (EdgeTargetResult)result;
            EdgeTarget edgeTarget = target as EdgeTarget;

            edgeResult.Location = edgeTarget.Feature.EdgePoint;
            edgeResult.Quality = 98.6;

            ScanPathTarget sp = new ScanPathTarget();
            var scanPath = edgeTarget.CreateScanPath();
            sp.Feature.Path.Append(scanPath.Item1);
            sp.PointSpacing = scanPath.Item2;
            edgeResult.ScanData = GenerateScanPathResults(sp, lr, false, Math.Sign(edgeTarget.Feature.Location.ToAzElRange().Az));

            edgeResult.SetSuccess();
            lr.MoveLaserRadar(edgeResult.Location.ToAzElRange().ToInternalAER());
        }

        /// <summary>
        /// Polygon version copies location, normal, axis and radius, and scans with the target's
        /// own PointSpacing object.
        /// </summary>
        public static void PolygonTargetResultGenerator(TargetResult result, ITarget target, LaserRadar lr)
        {
            PolygonTargetResult polygonResult = (PolygonTargetResult)result;
            PolygonTarget polygonTarget = target as PolygonTarget;

            polygonResult.Location = polygonTarget.Feature.Location;
            polygonResult.Normal = polygonTarget.Feature.Normal;
            polygonResult.Axis = polygonTarget.Feature.Axis;
            polygonResult.Radius = polygonTarget.Feature.Radius;
            polygonResult.Quality = 98.6;

            ScanPathTarget sp = new ScanPathTarget();
            var scanPath = polygonTarget.CreateScanPath();
            sp.Feature.Path.Append(scanPath.Item1);
            sp.PointSpacing = scanPath.Item2;
            polygonResult.ScanData = GenerateScanPathResults(sp, lr, false, Math.Sign(polygonTarget.Feature.Location.ToAzElRange().Az));

            polygonResult.SetSuccess();
            lr.MoveLaserRadar(polygonResult.Location.ToAzElRange().ToInternalAER());
        }

        /// <summary>
        /// Threaded hole version: copies location, axis and radius and scans at a forced uniform
        /// 0.0001 spacing; it sets no quality.
        /// </summary>
        public static void ThreadedHoleTargetResultGenerator(TargetResult result, ITarget target, LaserRadar lr)
        {
            ThreadedHoleTargetResult threadedHoleResult = (ThreadedHoleTargetResult)result;
            ThreadedHoleTarget threadedHoleTarget = target as ThreadedHoleTarget;

            threadedHoleResult.Location = threadedHoleTarget.Feature.Location;
            threadedHoleResult.Axis = threadedHoleTarget.Feature.Axis;
            threadedHoleResult.Radius = threadedHoleTarget.Feature.Radius;

            ScanPathTarget sp = new ScanPathTarget();
            sp.Feature.Path.Append(threadedHoleTarget.CreateScanPath().Item1);
            sp.PointSpacingType = PointSpacing.PointSpacingDefintion.Uniform;
            sp.UniformPointSpacing = 0.0001;
            threadedHoleResult.ScanData = GenerateScanPathResults(sp, lr, false, Math.Sign(threadedHoleTarget.Feature.Location.ToAzElRange().Az));

            threadedHoleResult.SetSuccess();
            lr.MoveLaserRadar(threadedHoleTarget.Feature.Location.ToAzElRange().ToInternalAER());
        }

        /// <summary>
        /// Rectangle version: copies the same five geometry values as the slot generator but keeps
        /// the target's own PointSpacing.
        /// </summary>
        public static void RectangleTargetResultGenerator(TargetResult result, ITarget target, LaserRadar lr)
        {
            RectangleTargetResult rectangleResult = (RectangleTargetResult)result;
            RectangleTarget rectangleTarget = target as RectangleTarget;

            rectangleResult.Location = rectangleTarget.Feature.Location;
            rectangleResult.Normal = rectangleTarget.Feature.Normal;
            rectangleResult.Tangent = rectangleTarget.Feature.Tangent;
            rectangleResult.Length = rectangleTarget.Feature.Length;
            rectangleResult.Width = rectangleTarget.Feature.Width;

            ScanPathTarget sp = new ScanPathTarget();
            var scanPath = rectangleTarget.CreateScanPath();
            sp.Feature.Path.Append(scanPath.Item1);
            sp.PointSpacing = scanPath.Item2;
            rectangleResult.ScanData = GenerateScanPathResults(sp, lr, false, Math.Sign(rectangleTarget.Feature.Location.ToAzElRange().Az));

            rectangleResult.SetSuccess();
            lr.MoveLaserRadar(rectangleResult.Location.ToAzElRange().ToInternalAER());
        }

        /// <summary>
        /// Catch-all for any TargetResult with no specific generator: the result is only marked as
        /// an error and the radar does not move.
        /// </summary>
        public static void UnknownTargetResultGenerator(TargetResult result, ITarget target, LaserRadar lr)
        {
            result.SetError("Unknown target type");
        }

        /// <summary>
        /// Synthesises scan data by driving the simulated radar through every segment of the path;
        /// each scanned line is stored under its own group index.
        /// </summary>
        private static ScanData GenerateScanPathResults(ScanPathTarget target, LaserRadar lr, bool flipAllowed = false, int azSign = 0)
        {
            // this will correct any points that do not go the right way around in Az, what it does not do is make sure the arm does 
            //  not hit hard limits, that would be the caller's responsiblity
            var unwrapInfo = new UnwrapInfo(flipAllowed, azSign);
            // Must run before any UnwrapPoint call, because it sets the Unwrap, Flip and AzSign
            // values that every per-point unwrap reads.
            CheckUnwrapDrivePoints(target, unwrapInfo);

            ScanData result = new ScanData();

            // Holds the last point reached, already unwrapped, so each scanned line starts where
            // the previous one ended, including across segment boundaries.
            AzElRange previousPoint = null;

            bool isDual = true;
            // With isDual fixed to true the rate is 2000 divided by Stacking; a Stacking of 4
            // gives 500.
            double dataRate = 4000.0 / target.Stacking / (isDual ? 2 : 1);  //for simulator, something different but same idea

            // Group indices start at 1 and increase by one per scanned line, including the lines
            // that join segments.
            int groupIndex = 1;
            for (int segments = 0; segments < target.Feature.Path.SegmentCount; segments++)
            {
                // Segments with no points are skipped entirely and leave previousPoint unchanged.
                var points = target.Feature.Path.SegmentPointsAER(segments).ToArray();
                if (points.Length == 0)
                {
                    continue;
                }

                // dists[k] is the point spacing for the span from points[k] to points[k+1], hence
                // the offset - 1 lookup below.
                var dists = target.SegmentPointSpacings(segments).ToArray();

                // First point is where to start moving to.
                var currentPoint = points[0].ToInternalAER();
                // UnwrapPoint changes the point in place, so the move or scan below uses the
                // adjusted azimuth and elevation.
                UnwrapPoint(currentPoint, unwrapInfo);
                // First uitme through we need to move to the location, not measure a line;
                // Note: drive to location, do not wait
                if (segments == 0)
                {
                    // The first segment only drives to its start point without waiting, so no data
                    // is recorded for that approach.
                    lr.MoveLaserRadar(currentPoint);
                }
                else
                {
                    // measure a line from previous point to first point (which is in the Current place)
                    IEnumerable<AzElRangeQuality> line = lr.ScanPath_ScanLine(previousPoint, currentPoint, Math.PI / 2, dataRate, groupIndex);
                    // Later segments measure the connecting line from the previous segment's end
                    // at a fixed speed of PI/2, and that data is kept as its own group.
                    result.AddScanData(line.Select(pt => new API.AzElRangeQuality(pt.Az, pt.El, pt.Range, pt.Quality)), groupIndex++);
                }

                previousPoint = currentPoint;

                // Note that we start at index 1 for the points here as we already are at index 0
                for (int offset = 1; offset < points.Length; offset++)
                {
                    // This point is where to move to now and obtain data on the way there
                    currentPoint = points[offset].ToInternalAER();
                    UnwrapPoint(currentPoint, unwrapInfo);

                    // Spacing of the span ending at the current point; it sets the scan speed and
                    // so how many samples the span yields.
                    var overlap = dists[offset - 1];
                    // Velocity is derived so that the span takes about as long as the number of
                    // samples needed at this spacing.
                    var velocity = CalculateVelocity(previousPoint, currentPoint, overlap, dataRate);

                    // synch with the tracker
                    IEnumerable<AzElRangeQuality> line = lr.ScanPath_ScanLine(previousPoint, currentPoint, velocity, dataRate, groupIndex, false);
                    // Each point is converted to the API type, keeping azimuth, elevation, range
                    // and quality.
                    result.AddScanData(line.Select(pt => new API.AzElRangeQuality(pt.Az, pt.El, pt.Range, pt.Quality)), groupIndex++);
                    previousPoint = currentPoint;
                }
            }
            // Holds every group scanned for every non-empty segment, in path order.
            return result;
        }

        /// <summary>
        /// Decides, once for the whole path, whether to flip or unwrap and which azimuth sign to
        /// prefer, storing the outcome in unwrapInfo.
        /// </summary>
        private static void CheckUnwrapDrivePoints(ScanPathTarget target, UnwrapInfo unwrapInfo)
        {
            ScanPath p = target.Feature.Path;
            List<API.AzElRange> points = new List<API.AzElRange>();
            for (int i = 0; i < p.SegmentCount; i++)
            {
                points.AddRange(p.SegmentPointsAER(i));
            }

            // 185 degrees in radians; 2*PI - maxAz is 175 degrees, the outer bound of the side
            // bands tested below.
            double maxAz = Math.PI + 5.0 * Math.PI / 180.0;

            // if we have any wrap around in our points, then unwrap them
            unwrapInfo.Unwrap = Enumerable.Zip(points.Skip(1), points, (x, y) => Math.Abs(x.Az - y.Az) > Math.PI).Any(b => b);
            // Azimuths mapped into the 0 to 2*PI range so their mean can show which side of the
            // instrument the path lies on.
            var sumAz = points.Select(x => Constrain360(x.Az)).Sum();
            // fg means some point lies between 90 and 175 degrees, and fl means some point lies
            // between -175 and -90 degrees.
            bool fg = points.Any(x => x.Az > Math.PI / 2 && x.Az < 2 * Math.PI - maxAz);
            bool fl = points.Any(x => x.Az < -Math.PI / 2 && x.Az > maxAz - 2 * Math.PI);
            // Flip stays on only if it was allowed on entry and the path reaches into both rear
            // side bands.
            unwrapInfo.Flip = fg && fl && unwrapInfo.Flip;
            // Flipping and unwrapping are exclusive; an active flip cancels unwrap.
            unwrapInfo.Unwrap &= !unwrapInfo.Flip;
            // A zero incoming sign is replaced from the mean azimuth: points at -10 and -20
            // degrees map to 350 and 340, whose mean of 345 exceeds 180, giving -1. With no points
            // the mean is NaN, the comparison fails, and the sign becomes +1.
            unwrapInfo.AzSign = unwrapInfo.AzSign == 0 ? sumAz / points.Count > Math.PI ? -1 : +1 : unwrapInfo.AzSign;
        }
        /// <summary>
        /// Adjusts one point in place using the decisions CheckUnwrapDrivePoints made.
        /// </summary>
        private static void UnwrapPoint(AzElRange pt, UnwrapInfo unwrapInfo)
        {
            if (unwrapInfo.Flip)
            {
                // Flip moves azimuth half a turn toward zero and reflects elevation: an azimuth of
                // 100 degrees becomes -80 degrees.
                pt.Az += pt.Az > 0 ? -Math.PI : Math.PI;
                pt.El = -pt.El - Math.PI;
            }

            if (unwrapInfo.Unwrap && Math.Sign(pt.Az) != unwrapInfo.AzSign)
            {
                // Unwrap moves a point whose azimuth sign disagrees with AzSign by a full turn:
                // with AzSign -1, 10 degrees becomes -350 degrees.
                pt.Az += pt.Az > 0 ? -2 * Math.PI : 2 * Math.PI;
            }
        }
        /// <summary>
        /// Only one 2*PI shift is applied, so inputs from -2*PI up to 0 land in 0 to 2*PI.
        /// </summary>
        private static double Constrain360(double az)
        {
            if (az < 0)
            {
                return az + 2 * Math.PI;
            }
            return az;
        }

        /// <summary>
        /// Returns the angular speed needed to cover the span between two points in the time needed
        /// to collect its samples at the given spacing and rate.
        /// </summary>
        private static double CalculateVelocity(AzElRange from, AzElRange to, double pointSpacing, double dataRate)
        {
            if (pointSpacing == 0)
            {
                // Zero spacing falls back to the same fixed speed used for connecting lines.
                return Math.PI / 2;
            }

            var A = from.ToAsiPoint3D();
            var B = to.ToAsiPoint3D();
            var dist = A.Distance(B);
            var lenA = A.X * A.X + A.Y * A.Y + A.Z * A.Z;
            var lenB = B.X * B.X + B.Y * B.Y + B.Z * B.Z;
            // Angle between the two position vectors, with the cosine clamped to -1..1 so rounding
            // cannot push Acos out of range.
            var mag = Math.Acos(Math.Max(-1.0, Math.Min(1.0, ((A.X * B.X) + (A.Y * B.Y) + (A.Z * B.Z)) / Math.Sqrt(lenA * lenB))));

            // Sample count is the chord length over the spacing, rounded up and at least 1; a 0.01
            // chord at 0.0001 spacing gives 100 samples.
            int numberOfOverlapPoints = (int)Math.Ceiling(dist / pointSpacing);
            if (numberOfOverlapPoints < 1)
            {
                numberOfOverlapPoints = 1;
            }

            double timeInSeconds = numberOfOverlapPoints / dataRate;
            // Continuing that example at 2000 samples per second, 100 samples take 0.05 s, so a
            // 0.001 rad angle gives 0.02 rad/s.
            return mag / timeInSeconds;
        }

        /// <summary>
        /// Mutable settings shared by one scan-path run; Flip first means that flipping is allowed,
        /// and after the check it means that flipping is active.
        /// </summary>
        internal class UnwrapInfo
        {
            public UnwrapInfo(bool flipAllowed, int azSign)
            {
                this.Flip = flipAllowed;
                this.AzSign = azSign;
            }

            public bool Flip { get; set; }
            /// <summary>
            /// Set only by CheckUnwrapDrivePoints, when consecutive points jump by more than PI in
            /// azimuth and no flip is active.
            /// </summary>
            public bool Unwrap { get; set; }
            /// <summary>
            /// Preferred azimuth sign, -1 or +1 after the check; 0 on entry asks the check to
            /// choose one.
            /// </summary>
            public int AzSign { get; set; }
        }
    }
}
