using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace AlbeNex.LR.Controller.DiscoverableTargets
{
    /// <summary>
    /// An interface to a registry for all available discoverable targets. Searches for names comparing strings not ignoring case. Searches for name-matching should trim both query
    /// and catalog-entries. Searches for filename apply Path.GetFileName to both search and registered strings and then compares the values not ignoring case.
    /// 
    /// Duplicate targets that were rejected due to same name and version are not recorded.
    /// </summary>
    internal interface ITargetCatalog
    {
        /// <summary>
        /// Gets the loaded targets.
        /// </summary>
        /// <value>The loaded targets.</value>
        ITargetDescriptor[] LoadedTargets { get; }

        /// <summary>
        /// Read/write marker on the catalog; its meaning is set by the implementation.
        /// </summary>
        int EmbeddedMark { get; set; }

        /// <summary>
        /// Finds the descriptor restricted by an exact-matching name and file, ignoring case.  Returns null if none.   Either name or file are allowed to be null.  Filename applies to target assembly file.
        /// </summary>
        /// <param name="strName">Name of the descriptor to look for.  If null then will find descriptors with any name.</param>
        /// <param name="strFile">File name that the descriptor must reside within (ignoring any path).  If null then will find any descriptors regardless of what file they are specified in.</param>
        /// <param name="ver">Specifying ver == null allows finding descriptors with any version.  If !=null then specifies an exact-matching version to find.</param>
        /// <returns>IEnumerable&lt;ITargetDescriptor&gt;.</returns>
        ITargetDescriptor FindDescriptor(string strName, string strFile, int[] ver);

        /// <summary>
        /// Finds descriptors or targets.  All parameters are optional and default values (eg null) not further restricting the search.  String parameters use StringComparer.OrdinalIgnorCase. Version vector searching must be an exact match.
        /// </summary>
        /// <param name="nameFilter">The name filter.  Realtime API: see ITargetDescriptor.Name.</param>
        /// <param name="localizedNameFilter">The localized name filter.  Realtime API: See ITargetDescriptor.LocalizeNam</param>
        /// <param name="inputGeometryTypeFilter">The input geometry type filter.  Realtime API: See ITargetDescriptor.InputGeometry</param>
        /// <param name="outputGeometryTypeFilter">The output geometry type filter.  Realtime API: See ITargetDescriptor.OutputGeometryType</param>
        /// <param name="filename">The filename filter.  Realtime API: See ITargetDescriptor.FileName</param>
        /// <param name="versionFilter">The version filter.  Realtime API: See ITargetDescriptor.Version</param>
        /// <returns>An IEnumerable&lt;ITargetDescriptor&gt; for all targets matching the filter.</returns>
        IEnumerable<ITargetDescriptor> FindDescriptors(string nameFilter = null, string localizedNameFilter = null, System.Type[] inputGeometryTypeFilter = null, System.Type[] outputGeometryTypeFilter = null, string filename = null, int[] versionFilter = null);

        /// <summary>
        /// Tries to find targets in all .dlls in the file system that can be enumerated by the thread-calling directory mask provided. 
        /// </summary>
        /// <param name="loadMask"></param>
        /// <returns></returns>
        int LoadLocalTargets(string loadMask);

        /// <summary>
        /// Searches the specified file for embedded targets, and adds any it finds to the catalog.  If a target descriptor of the same name.version is already registered then leave the existing one registered and don't re-register duplicate descriptors.
        /// </summary>
        /// <param name="strCurFile">File (may include path).</param>
        /// <param name="numDuplicates">Number of targets found that were already registered with the same version.  Can be null.</param>
        /// <returns>the number of new target descriptors added to the catalog.  Return 0 if file did not contain any a valid targets or if only discovered targets with previously already registered name/versions.</returns>
        int LoadTargetsInAssembly(string strCurFile, out int numDuplicates);

        /// <summary>
        /// Searches the specified file for embedded targets, and adds any it finds to the catalog.  If a target descriptor of the same name.version is already registered then leave the existing one registered and don't re-register duplicate descriptors.
        /// </summary>
        /// <param name="asm">The assembly to search for targets in.</param>
        /// <param name="numDuplicates">Number of targets found that were already registered with the same version.</param>
        /// <returns>the number of new target descriptors added to the catalog.  Return 0 if file did not contain any a valid targets or if only discovered targets with previously already registered name/versions.</returns>
        int LoadTargetsInAssembly(Assembly asm, out int numDuplicates);
    }
}
