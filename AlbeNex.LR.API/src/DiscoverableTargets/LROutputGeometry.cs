using System.Collections.Generic;
using System.Linq;
using CT = AlbeNex.LR.Controller.DiscoverableTargets;
namespace AlbeNex.LR.API.DiscoverableTargets
{
    /// <summary>
    /// Implementation of API OutputGeometry that represents a pts group
    /// </summary>
    public class LROutputGeometryPointGroup : IOutputGeometry
    {
        /// <summary>
        /// The pts quality data
        /// </summary>
        public IEnumerable<AzElRangeQuality> Points { get; private set; }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="pts">pts quality data</param>
        public LROutputGeometryPointGroup(IEnumerable<AzElRangeQuality> pts)
        {
            // The input is copied into a new list, so later changes to the caller's sequence do
            // not show. A null input gives an empty group, never a null Points.
            var l = new List<AzElRangeQuality>();
            if (pts != null)
            {
                l.AddRange(pts);
            }
            this.Points = l;
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="from">controller geometry to convert to API geometry</param>
        internal LROutputGeometryPointGroup(CT.PointOutputGeometry from)
        {
            // A null from throws NullReferenceException here. Only a null Points collection is
            // treated as empty.
            var l = new List<AzElRangeQuality>();
            if (from.Points != null)
            {
                // Each controller point is converted eagerly, so a failure in the conversion
                // surfaces during construction.
                l.AddRange((from.Points.Select(x => x.ToApiAERQ())));
            }

            this.Points = l;
        }
    }

    /// <summary>
    /// Implementation of API OutputGeometry that represents a vector group
    /// </summary>
    public class LROutputGeometryVectorGroup : IOutputGeometry
    {
        /// <summary>
        /// vector quality data
        /// </summary>
        public IEnumerable<AzElRangeVectorQuality> Vectors;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="vecs">vector quality data</param>
        public LROutputGeometryVectorGroup(IEnumerable<AzElRangeVectorQuality> vecs)
        {
            // The copy keeps the group apart from the caller's sequence, and null gives an empty
            // list. Vectors is a public field and can still be reassigned afterwards.
            var l = new List<AzElRangeVectorQuality>();
            if (vecs != null)
            {
                l.AddRange(vecs);
            }

            Vectors = l;
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="from">controller geometry to convert to API geometry</param>
        internal LROutputGeometryVectorGroup(CT.VectorOutputGeometry from)
        {
            // A null Vectors on the controller side becomes an empty list rather than null.
            var l = new List<AzElRangeVectorQuality>();
            if (from.Vectors != null)
            {
                l.AddRange(from.Vectors.Select(x => x.ToApiAERVQ()));
            }

            this.Vectors = l;
        }
    }

    /// <summary>
    /// Implementation of API OutputGeometry that represents a frame group
    /// </summary>
    public class LROutputGeometryFrameGroup : IOutputGeometry
    {
        /// <summary>
        /// The frames quality data
        /// </summary>
        public IEnumerable<FrameQuality> Frames { get; private set; }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="frames">the frame quality data</param>
        public LROutputGeometryFrameGroup(IEnumerable<FrameQuality> frames)
        {
            // A null input gives an empty Frames list, and the copy stops outside changes from
            // showing.
            var l = new List<FrameQuality>();
            if (frames != null)
            {
                l.AddRange(frames);
            }

            this.Frames = l;
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="from">controller geometry to convert to API geometry</param>
        internal LROutputGeometryFrameGroup(CT.FrameOutputGeometry from)
        {
            // A null Frames on the controller side becomes an empty list, and each frame is
            // converted eagerly.
            var l = new List<FrameQuality>();
            if (from.Frames != null)
            {
                l.AddRange(from.Frames.Select(x => x.ToApiFrameQuality()));
            }

            this.Frames = l;
        }
    }

    /// <summary>
    /// Implementation of API OutputGeometry that represents a point
    /// </summary>
    public class LROutputGeometryPoint : IOutputGeometry
    {
        /// <summary>
        /// The point quality data
        /// </summary>
        public AzElRangeQuality Point { get; private set; }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="pt">point quality data</param>
        public LROutputGeometryPoint(AzElRangeQuality pt)
        {
            // The value is stored as given, with no null substitution, unlike the internal
            // constructor.
            this.Point = pt;
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="from">controller geometry to convert to API geometry</param>
        internal LROutputGeometryPoint(CT.SinglePointOutputGeometry from)
        {
            // A missing controller point becomes a default AzElRangeQuality, so Point is never
            // null on this path.
            if (from.Point != null)
            {
                this.Point = from.Point.ToApiAERQ();
            }
            else
            {
                this.Point = new AzElRangeQuality();
            }
        }
    }

    /// <summary>
    /// Implementation of API OutputGeometry that represents a vector
    /// </summary>
    public class LROutputGeometryVector : IOutputGeometry
    {
        /// <summary>
        /// The vector quality data
        /// </summary>
        public AzElRangeVectorQuality Vector { get; private set; }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="vec">vec quality data</param>
        public LROutputGeometryVector(AzElRangeVectorQuality vec)
        {
            // The value is stored as given, with no null substitution, unlike the internal
            // constructor.
            this.Vector = vec;
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="from">controller geometry to convert to API geometry</param>
        internal LROutputGeometryVector(CT.SingleVectorOutputGeometry from)
        {
            // A missing controller vector becomes a default AzElRangeVectorQuality, so Vector is
            // never null on this path.
            if (from.Vector != null)
            {
                this.Vector = from.Vector.ToApiAERVQ();
            }
            else
            {
                this.Vector = new AzElRangeVectorQuality();
            }
        }
    }

    /// <summary>
    /// Implementation of API OutputGeometry that represents a circle
    /// </summary>
    public class LROutputGeometryCircle : IOutputGeometry
    {
        /// <summary>
        /// The circle's axis
        /// </summary>
        public AzElRangeVectorQuality Vector { get; private set; }

        /// <summary>
        /// The circle's radius
        /// </summary>
        public double Radius { get; private set; }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="vec">vec quality data</param>
        /// <param name="rad">radius</param>
        public LROutputGeometryCircle(AzElRangeVectorQuality vec, double rad)
        {
            this.Vector = vec;
            this.Radius = rad;
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="from">controller geometry to convert to API geometry</param>
        internal LROutputGeometryCircle(CT.CircleOutputGeometry from)
        {
            // Unlike the other conversions, there is no null check here, so a null from.Vector
            // fails during conversion.
            this.Vector = from.Vector.ToApiAERVQ();
            this.Radius = from.Radius;
        }
    }
}
