using System.Collections.Generic;
using System.Linq;
using AlbeNex.LR.API;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// The mutators as extension methods on targets and target results, and the point helpers the
    /// engine uses on the SDK geometry types.
    /// </summary>
    internal static class TargetExtensions
    {
        /// <summary>
        /// Reorders the targets for the shortest travel from startingLocation (the first target
        /// when the location is not valid).
        /// </summary>
        public static IEnumerable<ITarget> OptimizeOrder(this IEnumerable<ITarget> targets, Point3D startingLocation = default(Point3D), bool preserveSource = false)
        {
            return new OptimizeTargetOrderMutator(startingLocation, preserveSource).Mutate(targets);
        }

        /// <summary>
        /// Transforms every target's feature by tfm; with saveTransform the source targets are
        /// kept and transformed copies are returned.
        /// </summary>
        public static IEnumerable<ITarget> Transform(this IEnumerable<ITarget> targets, Transform3D tfm, bool saveTransform = false)
        {
            return new TargetTransformMutator(tfm.ToInternalTransform(), saveTransform).Mutate(targets).ToList();
        }

        /// <summary>
        /// Moves the targets so that origin becomes the coordinate origin.
        /// </summary>
        public static IEnumerable<ITarget> Transform(this IEnumerable<ITarget> targets, Point3D origin, bool saveTransform = false)
        {
            var shift = new Transform3D(Point3D.Origin - (Vector3D)origin, Vector3D.UnitI, Vector3D.UnitJ);
            return targets.Transform(shift, saveTransform);
        }

        /// <summary>
        /// Transforms the result's geometry by tfm; with saveTransform a transformed copy is
        /// returned and the result itself is kept.
        /// </summary>
        public static TargetResult Transform(this TargetResult result, Transform3D tfm, bool saveTransform = false)
        {
            return new TargetResultTransformMutator(tfm.ToInternalTransform(), saveTransform).Mutate(result);
        }

        /// <summary>
        /// Converts a hole, PVI, scan-path or rectangular-area target into a scan-path target
        /// (null for other target types).
        /// </summary>
        public static ITarget ToScanPathTarget(this ITarget target, bool preserveSource = false, bool preserveTargetGuid = false)
        {
            return new TargetToScanPathTargetMutator(preserveSource, preserveTargetGuid).Mutate(target);
        }

        /// <summary>
        /// Distance of the point from the origin.
        /// </summary>
        public static double Norm(this Point3D p)
        {
            return ((Vector3D)p).Norm();
        }

        /// <summary>
        /// Unit vector from the origin towards the point.
        /// </summary>
        public static Vector3D Unit(this Point3D p)
        {
            return ((Vector3D)p).Unit();
        }

        /// <summary>
        /// True when no coordinate is NaN.
        /// </summary>
        public static bool IsValid(this Point3D p)
        {
            return !(double.IsNaN(p.X) || double.IsNaN(p.Y) || double.IsNaN(p.Z));
        }

        public static AlbeNex.LR.MathLib.AzElRange ToAzElRangeInternal(this Point3D p)
        {
            return p.ToAzElRange().ToInternalAER();
        }

        public static bool IsValid(this AzElRangeSpacing p)
        {
            return ((AzElRange)p).IsValid();
        }

        public static Point3D ToPoint3D(this AzElRangeSpacing p)
        {
            return ((AzElRange)p).ToPoint3D();
        }
    }
}
