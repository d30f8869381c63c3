using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using AlbeNex.LR.Controller.DiscoverableTargets;

// The catalog's search, the same in both generations: one source here, built into Controller5 too.
#if CONTROLLER6
namespace AlbeNex.LR.Controller6.DiscoverableTargets
#else
namespace AlbeNex.LR.Controller5.DiscoverableTargets
#endif
{
    partial class TargetCatalog
    {
        public IEnumerable<ITargetDescriptor> FindDescriptors(
            string nameFilter = null, 
            string localizedNameFilter = null, 
            Type[] inputGeometryTypeFilter = null, 
            Type[] outputGeometryTypeFilter = null, 
            string filename = null, 
            int[] versionFilter = null)
        {
           
            // This is an iterator, so an invalid pattern throws only when enumeration starts, not
            // at the call. Patterns are unanchored, so "Cyl" also matches "CylinderFit".
            Regex regexName = nameFilter != null ? new Regex(nameFilter) : null;
            Regex regexLocalizedName = localizedNameFilter != null ? new Regex(localizedNameFilter) : null;

            foreach (var targetDescriptor in _targetDescriptors)
            {
                var result = targetDescriptor;

                // An exception while testing one descriptor drops only that descriptor; the rest
                // are still yielded.
                try
                {
                    // Get all properties
                    var name = SafeGetProperty<string>(targetDescriptor, nameof(ITargetDescriptor.Name));
                    var localizedName = SafeGetProperty<string>(targetDescriptor, nameof(ITargetDescriptor.LocalizedName));
                    var inputGeometryType = SafeGetProperty<Type[]>(targetDescriptor, nameof(ITargetDescriptor.InputGeometryType));
                    var outputGeometryType = SafeGetProperty<Type[]>(targetDescriptor, nameof(ITargetDescriptor.OutputGeometryType));
                    var version = SafeGetProperty<int[]>(targetDescriptor, nameof(ITargetDescriptor.Version));
                    

                    // Filters must also exist in the tested element to be used. If any filter does an exception, it will be handled.
                    if (regexName != null && (name == null || !regexName.IsMatch(name)))
                        continue;

                    if (regexLocalizedName != null && (localizedName == null || !regexLocalizedName.IsMatch(localizedName)))
                        continue;

                    // A descriptor passes if it shares at least one type with the filter.
                    if (inputGeometryTypeFilter != null && (inputGeometryType == null || inputGeometryType.Intersect(inputGeometryTypeFilter).Count() == 0))
                        continue;

                    if (outputGeometryTypeFilter != null && (outputGeometryType == null || outputGeometryType.Intersect(outputGeometryTypeFilter).Count() == 0))
                        continue;

                    // This is an exact, case-sensitive comparison with the full path of the loaded
                    // assembly.
                    if (filename != null && targetDescriptor.GetType().Assembly.Location != filename)
                        continue;

                    if (versionFilter != null)
                    {
                        // Take the minimum between both lists since we compare them one by one.
                        int mi = System.Math.Min(versionFilter.Length, 4);

                        for (int i = 0; i < mi; i++)
                        {
                            if (version == null || i >= version.Length)
                                continue;

                            int reference = versionFilter[i];
                            int current = version[i];
                        }
                    }
                }
                catch
                {
                    result = null;
                }

                if (result != null)
                    yield return result;
            }
        }

        // Simplification de try/catch pour les GetGetMethod
        private T SafeGetProperty<T>(ITargetDescriptor td, string propertyName)
        {
            try
            {
                // The property is looked up on the runtime type and may have a non-public getter.
                // A missing property throws inside the try and gives default(T), i.e. null for the
                // reference types used here.
                return (T)td.GetType()
                            .GetProperty(propertyName)
                            .GetGetMethod(true)
                            .Invoke(td, null);
            }
            catch
            {
                return default(T);
            }
        }
    }
}
