/*
 * Converts controller output geometries into their API classes and maps geometry types in both
 * directions, all through the one table s_map. ToApi looks up the runtime type of its argument,
 * then calls that API class's non-public constructor that takes the controller object. The two
 * type helpers read the same table forward and backward.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CT = AlbeNex.LR.Controller.DiscoverableTargets;
namespace AlbeNex.LR.API.DiscoverableTargets
{
    /// <summary>
    /// This helper class consolidates the code to translate between controller and API InputOutput geometries and quality data
    /// </summary>
    internal static class OutputGeometryHelper
    {
        /// <summary>
        /// Map of controller to API input output geometry types.
        /// </summary>
        public static Dictionary<Type, Type> s_map = new Dictionary<Type, Type>()
        {
            { typeof(CT.PointOutputGeometry), typeof(LROutputGeometryPointGroup) },
            { typeof(CT.VectorOutputGeometry), typeof(LROutputGeometryVectorGroup) },
            { typeof(CT.FrameOutputGeometry), typeof(LROutputGeometryFrameGroup) },
            { typeof(CT.SinglePointOutputGeometry), typeof(LROutputGeometryPoint) },
            { typeof(CT.SingleVectorOutputGeometry), typeof(LROutputGeometryVector) },
            { typeof(CT.CircleOutputGeometry), typeof(LROutputGeometryCircle) },
            { typeof(CT.TargetOutputGeometry), null },
        };

        /// <summary>
        /// Only exact runtime types match, so a subclass of a mapped controller type throws. Null
        /// or unmapped input throws a logged ArgumentException, while the base
        /// TargetOutputGeometry, mapped to null, returns null.
        /// </summary>
        internal static IOutputGeometry ToApi(this CT.TargetOutputGeometry from)
        {
            if (from != null)
            {
                var type = from.GetType();
                if (s_map.ContainsKey(type))
                {
                    // this code will only be true if the user returned a built-in output geometry
                    IOutputGeometry r = null;
                    var t_api = s_map[type];
                    if (t_api != null)
                    {
                        // Finds a non-public instance constructor taking exactly the runtime type
                        // of from. If none exists, r stays null and null is returned.
                        var ctorInfo = t_api.GetConstructor(BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new Type[] { from.GetType() }, null);
                        if (ctorInfo != null)
                        {
                            r = (IOutputGeometry)ctorInfo.Invoke(new object[] { from });
                        }
                    }
                    return r;
                }
            }
            throw AlbeNex.LR.Common.ExceptionHelper.Log(new ArgumentException("No matching output geometry type", "from"));
        }

        internal static Type OutputGeometryApiToInternal(this Type t)
        {
            foreach (var kv in s_map)
            {
                // Called with null, this returns CT.TargetOutputGeometry, the one key whose value
                // is null.
                if (kv.Value == t)
                {
                    return kv.Key;
                }
            }
            return null;
        }

        internal static Type OutputGeometryInternalToApi(this Type t)
        {
            // Returns null both for unmapped types and for CT.TargetOutputGeometry.
            if (s_map.ContainsKey(t))
            {
                return s_map[t];
            }
            return null;
        }
    }
}
