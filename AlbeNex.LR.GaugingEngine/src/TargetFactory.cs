/*
 * Picks a concrete ITarget type for a feature by reflection and builds it. Target classes declare
 * the feature types they measure with MeasuresFeaturesOfTypeAttribute. A feature type's position
 * in that list sets the class's priority, lowest first. Generate takes the best match and calls
 * its constructor with the feature.
 */
using System;
using AlbeNex.LR.Common;
using System.Collections.Generic;
using System.Linq;

namespace AlbeNex.LR.GaugingEngine
{
    static class TargetFactory
    {
        public static IEnumerable<Tuple<Type, int>> GetTargetTypesForFeature(IFeature feature)
        {
            var featureType = feature.GetType();
            // Only non-abstract, non-interface ITarget implementations in ITarget's own assembly
            // are considered.
            var targetTypes = typeof(ITarget).Assembly.GetTypes().Where((Type t) => typeof(ITarget).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface);
            var rc = new List<Tuple<Type, int>>();
            foreach (var targetType in targetTypes)
            {
                var attrs = targetType.GetCustomAttributes(typeof(MeasuresFeaturesOfTypeAttribute), false);
                if (attrs.Count() == 1)
                {
                    // Matching is by exact type, so a subclass of a listed feature type finds
                    // nothing. Example: a class marked with typeof(A), typeof(B) gives a B feature
                    // index 1. It then ranks behind any class that lists B first.
                    var i = Array.IndexOf(((MeasuresFeaturesOfTypeAttribute)attrs[0]).FeatureTypes, featureType);
                    if (i >= 0)
                    {
                        rc.Add((Tuple.Create(targetType, i)));
                    }
                }
            }
            rc.Sort((x, y) => x.Item2 < y.Item2 ? -1 : x.Item2 > y.Item2 ? 1 : 0); // Sorted lowest..highest
            return rc;
        }

        public static ITarget Generate(IFeature feature)
        {
            if (feature == null)
                throw new ArgumentNullException("feature").Log();
            try
            {
                var targetType = GetTargetTypesForFeature(feature).Select(tt => tt.Item1).FirstOrDefault();
                if (targetType != null)
                    return Activator.CreateInstance(targetType, feature) as ITarget;
            }
            catch(Exception ex) { throw ex.Log(); }      
            // Null is returned when no target type measures the feature.
            return null;
        }

        public static IEnumerable<ITarget> Generate(IEnumerable<IFeature> features)
        {
            // This is lazy: nothing is generated until the sequence is enumerated, and features
            // with no matching target yield null entries.
            return features.Select(f => Generate(f));
        }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    class MeasuresFeaturesOfTypeAttribute : Attribute
    {
        public MeasuresFeaturesOfTypeAttribute(params Type[] featureTypes)
        {
            foreach (var t in featureTypes)
            {
                if (!typeof(IFeature).IsAssignableFrom(t))
                    throw new ArgumentException("Must be a type that implements IFeature").Log();
            }
            FeatureTypes = (Type[])featureTypes.Clone();
        }

        public Type[] FeatureTypes { get; private set; }
    }
}
