using System.Collections.Generic;
using System.Linq;
using System;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Core;
using AlbeNex.LR.Controller.DiscoverableTargets;
using System.Windows.Media;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.API.DiscoverableTargets
{
    /// <summary>
    /// Base class for Input Geometry api wrappers
    /// </summary>
    public abstract class LRInputGeometryBase : IInputGeometry
    {
        /// <summary>
        /// Each concrete API geometry rebuilds a fresh internal object here; the API instance
        /// itself is never handed to a target.
        /// </summary>
        internal abstract TargetInputGeometry ToInternal();
    }

    /// <summary>
    /// Using reflection, map i/o between API types and internal versions
    /// </summary>
    internal static class InputGeometryHelper
    {
        /// <summary>
        /// API type audit list to verify all internal-to-API mappings work together  
        /// </summary>
        public static Dictionary<Type, Type> s_map = new Dictionary<Type, Type>()
        {
            { typeof(InputGeometryPointGroup),     typeof(LRInputGeometryPointGroup) },
            { typeof(InputGeometryPointToPoint),   typeof(LRInputGeometryPointToPoint) },
            { typeof(InputGeometryVectorGroup),    typeof(LRInputGeometryVectorGroup) },
            { typeof(InputGeometryGroupPointGroup),typeof(LRInputGeometryGroupPointGroup) },
            { typeof(InputGeometryPoint),          typeof(LRInputGeometryPoint) },
            { typeof(InputGeometryVector),         typeof(LRInputGeometryVector) },
            { typeof(InputGeometryCircle),         typeof(LRInputGeometryCircle) },
        };

        /// <summary>
        /// Convert the internal class into its API counterpart
        /// </summary>
        /// <param name="from">Internal input geometry object</param>
        /// <returns>API input geometry object</returns>
        internal static IInputGeometry ToApi(this TargetInputGeometry from)
        {
            // Lookup is by exact runtime type, so a subclass of a mapped internal geometry type is
            // not found and falls through to the exception.
            var t = from.GetType();
            if (s_map.ContainsKey(t))
            {
                // Each API wrapper must declare a non-public instance constructor taking exactly
                // its internal type; without one, conversion throws instead of returning.
                var constructors = s_map[t].GetConstructor(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null,
                    new Type[] { from.GetType() }, null);
                if (constructors != null)
                {
                    return constructors.Invoke(new object[] { from }) as IInputGeometry;
                }
            }        
            // Reached both for an unmapped type and for a mapped type lacking the matching
            // constructor.
            throw new ArgumentException("No matching input geometry type", "from").Log();
        }

        /// <summary>
        /// Find the internal type associated with a given API type
        /// </summary>
        /// <param name="t">API type</param>
        /// <returns>Internal type</returns>
        internal static Type InputGeometryApiToInternal(this Type t)
        {
            // Reverse lookup is a linear scan; each API type appears once as a value, so the first
            // match is the only one. Returns null for an unmapped type, which callers pass on
            // unchecked.
            foreach (var item in s_map)
            {
                if (item.Value == t)
                {
                    return item.Key;
                }
            }
            return null;
        }
        /// <summary>
        /// Find the API type associated with a given internal type
        /// </summary>
        /// <param name="t">Internal type</param>
        /// <returns>API type</returns>
        internal static Type InputGeometryInternalToApi(this Type t)
        {
            if (s_map.ContainsKey(t))
            {
                return s_map[t];
            }
            return null;
        }
    }

    /// <summary>
    /// API point group geometry, created by user and passed to target
    /// </summary>
    public class LRInputGeometryPointGroup : LRInputGeometryBase
    {
        public List<AzElRange> Points { get; set; }

        /// <summary>
        /// Create empty group
        /// </summary>
        public LRInputGeometryPointGroup()
        {
            Points = new List<AzElRange>();
        }
        /// <summary>
        /// Create group with values from given list
        /// </summary>
        /// <param name="pts">One or more points</param>
        public LRInputGeometryPointGroup(IEnumerable<AzElRange> pts)
        {
            Points = new List<AzElRange>();
            // Copies the caller's sequence into a new list, so later changes to the source
            // collection do not affect this group; a null sequence throws.
            Points.AddRange(pts);
        }

        /// <summary>
        /// For internal use only
        /// </summary>
        /// <param name="from"></param>
        internal LRInputGeometryPointGroup(InputGeometryPointGroup from)
        {
            Points = new List<AzElRange>();
            // Each internal point is converted into a new API point rather than shared.
            Points.AddRange(from.Points.Select(x => x.ToApiAER()));
        }

        /// <summary>
        /// Convert the API types back to their internal counterparts
        /// </summary>
        /// <returns>Internal geometry pushed to LR internal class</returns>
        internal override TargetInputGeometry ToInternal()
        {
            var ret = new InputGeometryPointGroup();
            ret.Points.AddRange(Points.Select(x => x.ToInternalAER()));

            return ret;
        }
    }
    /// <summary>
    /// API point-to-point pairs geometry, created by user and passed to target
    /// </summary>
    public class LRInputGeometryPointToPoint : LRInputGeometryBase
    {
        public List<Tuple<AzElRange, AzElRange>> PointPairs { get; set; }

        public LRInputGeometryPointToPoint()
        {
            PointPairs = new List<Tuple<AzElRange, AzElRange>>();
        }

        public LRInputGeometryPointToPoint(IEnumerable<Tuple<AzElRange, AzElRange>> ptPairs)
        {
            PointPairs = new List<Tuple<AzElRange, AzElRange>>();
            PointPairs.AddRange(ptPairs);
        }

        internal LRInputGeometryPointToPoint(InputGeometryPointToPoint from)
        {
            PointPairs = new List<Tuple<AzElRange, AzElRange>>();
            // Internal pairs are two-element arrays; element 0 becomes Item1 and element 1 becomes
            // Item2, and an array shorter than two throws.
            PointPairs.AddRange(from.PointPairs.Select(x => new Tuple<AzElRange, AzElRange>(x[0].ToApiAER(), x[1].ToApiAER())));
        }

        internal override TargetInputGeometry ToInternal()
        {
            var ret = new InputGeometryPointToPoint();
            // Rebuilds each tuple as a two-element array in the same order, matching the layout
            // read by the internal constructor.
            ret.PointPairs.AddRange(PointPairs.Select(x => new[] { x.Item1.ToInternalAER(), x.Item2.ToInternalAER() }));

            return ret;
        }
    }
    /// <summary>
    /// API vector group geometry, created by user and passed to target
    /// </summary>
    public class LRInputGeometryVectorGroup : LRInputGeometryBase
    {
        public List<AzElRangeVector> Vectors { get; set; }

        /// <summary>
        /// Create empty group
        /// </summary>
        public LRInputGeometryVectorGroup()
        {
            Vectors = new List<AzElRangeVector>();
        }

        /// <summary>
        /// Create group with values from given list
        /// </summary>
        /// <param name="vecs">One or more vectors</param>
        public LRInputGeometryVectorGroup(IEnumerable<AzElRangeVector> vecs)
        {
            Vectors = new List<AzElRangeVector>();
            Vectors.AddRange(vecs);
        }

        internal LRInputGeometryVectorGroup(InputGeometryVectorGroup from)
        {
            Vectors = new List<AzElRangeVector>();
            Vectors.AddRange(from.Vectors.Select(x => x.ToApiAERV()));
        }

        internal override TargetInputGeometry ToInternal()
        {
            var ret = new InputGeometryVectorGroup();
            ret.Vectors.AddRange(Vectors.Select(x => x.ToInternalAERV()));
            return ret;
        }
    }

    /// <summary>
    /// API group of point groups geometry, created by user and passed to target
    /// </summary>
    public class LRInputGeometryGroupPointGroup : LRInputGeometryBase
    {
        public List<List<AzElRange>> Groups { get; set; }

        public LRInputGeometryGroupPointGroup()
        {
            Groups = new List<List<AzElRange>>();
        }

        internal LRInputGeometryGroupPointGroup(InputGeometryGroupPointGroup from)
        {
            Groups = new List<List<AzElRange>>();
            // Inner lists are copied one by one so group boundaries survive the conversion, e.g.
            // groups of 3 and 2 points stay two groups of 3 and 2.
            foreach (var item in from.Groups)
            {
                var l = new List<AzElRange>();
                l.AddRange(item.Select(x => x.ToApiAER()));
                Groups.Add(l);
            }
        }

        internal override TargetInputGeometry ToInternal()
        {
            var ret = new InputGeometryGroupPointGroup();
            foreach (var item in Groups)
            {
                var l = new List<MathLib.AzElRange>();
                l.AddRange(item.Select(x => x.ToInternalAER()));
                ret.Groups.Add(l);
            }
            return ret;
        }
    }

    /// <summary>
    /// API single points geometry, created by user and passed to target
    /// </summary>
    public class LRInputGeometryPoint : LRInputGeometryBase
    {
        public AzElRange Point { get; set; }

        public LRInputGeometryPoint()
        {
            Point = new AzElRange();
        }

        public LRInputGeometryPoint(AzElRange pt)
        {
            Point = pt;
        }

        internal LRInputGeometryPoint(InputGeometryPoint from)
        {
            Point = from.Point.ToApiAER();
        }

        internal override TargetInputGeometry ToInternal()
        {
            return new InputGeometryPoint(Point.ToInternalAER());
        }
    }

    /// <summary>
    /// API vector geometry, created by user and passed to target
    /// </summary>
    public class LRInputGeometryVector : LRInputGeometryBase
    {
        public AzElRangeVector Vector { get; set; }

        public LRInputGeometryVector()
        {
            Vector = new AzElRangeVector();
        }

        public LRInputGeometryVector(AzElRangeVector vec)
        {
            Vector = vec;
        }

        internal LRInputGeometryVector(InputGeometryVector from)
        {
            Vector = from.Vector.ToApiAERV();
        }

        internal override TargetInputGeometry ToInternal()
        {
            return new InputGeometryVector(Vector.ToInternalAERV());
        }
    }

    /// <summary>
    /// API circle geometry, created by user and passed to target
    /// </summary>
    public class LRInputGeometryCircle : LRInputGeometryBase
    {
        /// <summary>
        /// Unlike the other geometries these are public fields, not properties, so they do not take
        /// part in property-based binding or reflection.
        /// </summary>
        public AzElRangeVector Vector;
        public double Radius;

        public LRInputGeometryCircle()
        {
            Vector = new AzElRangeVector();
            // Default circle has zero radius; no check on the radius is made here or in the other
            // constructors.
            Radius = 0;
        }

        public LRInputGeometryCircle(AzElRangeVector vec, double rad)
        {
            Vector = vec;
            Radius = rad;
        }

        internal LRInputGeometryCircle(InputGeometryCircle from)
        {
            Vector = from.Vector.ToApiAERV();
            Radius = from.Radius;
        }

        internal override TargetInputGeometry ToInternal()
        {
            return new InputGeometryCircle(Vector.ToInternalAERV(), Radius);
        }
    }
}
