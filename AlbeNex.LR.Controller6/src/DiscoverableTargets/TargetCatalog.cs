/*
 * Finds classes that implement ITargetDescriptor in plug-in assemblies beside this class's own
 * assembly, creates one instance of each, and keeps the instances in one shared list.
 * LoadLocalTargets lists the matching files and passes each path to the file overload of
 * LoadTargetsInAssembly. That overload loads the assembly and hands it to the Assembly overload,
 * which creates the descriptors and drops duplicates. FindDescriptor and LoadedTargets read the
 * same list. Load failures are caught and reported as -1 instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using AlbeNex.LR.Controller.DiscoverableTargets;
using AlbeNex.LR.Common;
using System.Text.RegularExpressions;

namespace AlbeNex.LR.Controller6.DiscoverableTargets
{
    partial class TargetCatalog : ITargetCatalog
    {
        private static ILog _log = LogManager.GetLogger();

        /// <summary>
        /// Shared by every load call and lookup, in load order; FindDescriptor returns the first
        /// entry that matches.
        /// </summary>
        private List<ITargetDescriptor> _targetDescriptors = new List<ITargetDescriptor>();
        /// <summary>
        /// When true, LoadLocalTargets returns 0 without scanning.
        /// </summary>
        private bool _bLoadedOnce;
        private int _embeddedTargets;
        public ITargetDescriptor[] LoadedTargets
        {
            get
            {
                // Returns a copy, so callers cannot add or remove entries in the catalog's own
                // list.
                return _targetDescriptors.ToArray();
            }
        }

        public int EmbeddedMark
        {
            get { return _embeddedTargets; }
            set {_embeddedTargets = value;}
        }

        /// <summary>
        /// Returns the first loaded descriptor whose Name matches and whose type came from exactly
        /// the assembly path strFile (ordinal, case-sensitive comparison), or null when none
        /// matches.
        /// </summary>
        public ITargetDescriptor FindDescriptor(string strName, string strFile, int[] ver)
        {
            foreach (ITargetDescriptor itd in _targetDescriptors)
            {
                if (itd.Name == strName && itd.GetType().Assembly.Location == strFile)
                {
                    for (int i=0; i<4; i++)
                    {
                        int jjj = ver[i];
                        int nnn = itd.Version[i];
                    }
                    return itd;
                }
            }
            return null;
        }

        /// <summary>
        /// loadMask is usually string "*TargetPlugIn.dll"
        /// </summary>
        public int LoadLocalTargets(string loadMask)
        {
            if (this._bLoadedOnce == true)
                return 0;

            // Location is the assembly's file path; only its directory is searched for plug-ins.
            string targetPlugInLocalFolder = this.GetType().Assembly.Location;
            if (targetPlugInLocalFolder == null || targetPlugInLocalFolder.Length == 0)
                return 0;

            string localPath = Path.GetDirectoryName(targetPlugInLocalFolder);
            if (localPath == null || localPath.Length == 0)
                return 0;

            if (loadMask == null || loadMask.Length == 0)
            {
                TargetCatalog._log.DebugFormat("Discoverable target filename mask '{0}' is invalid. Resetting default to '{1}", loadMask, "*TargetPlugIn.dll");
                loadMask = "*TargetPlugIn.dll";
            }

            // Searches the top directory only, with * and ? wildcards: "*TargetPlugIn.dll" matches
            // "FooTargetPlugIn.dll".
            string[] fileList = Directory.GetFiles(localPath, loadMask);
            int totalTargetsLoaded = 0;

            foreach (string fileName in fileList)
            {
                int localTargetCount = 0;
                // Skips any full path whose lowercase form contains "msvc", including in the
                // folder part.
                if (!fileName.ToLower().Contains("msvc"))
                {
                    int numLoaded = LoadTargetsInAssembly(fileName, out localTargetCount);
                    // A file that fails returns -1 and adds nothing, and duplicates are never
                    // counted: files that load 3, -1 and 2 new descriptors give 5.
                    if (numLoaded >= 0)
                        totalTargetsLoaded += numLoaded;
                }
            }

            return totalTargetsLoaded;
        }

        public int LoadTargetsInAssembly(string strCurFile, out int numDuplicates)
        {
            numDuplicates = 0;
            int targetsLoaded = 0;
            try
            {
                // Any failure here, such as a missing file or a bad image, becomes -1 through the
                // catch below.
                Assembly asm = Assembly.LoadFrom(strCurFile);
                targetsLoaded = LoadTargetsInAssembly(asm, out numDuplicates);
            }
            catch (Exception ex)
            {
                ExceptionHelper.Dismiss(ex, "Target load failure");
                targetsLoaded = -1;
            }

            return targetsLoaded;
        }

        public int LoadTargetsInAssembly(Assembly asm, out int numDuplicates)
        {
            numDuplicates = 0;
            int targetsLoaded = 0;

            try
            {
                // GetTypes throws if any type in the assembly cannot be loaded, which fails the
                // whole assembly with -1.
                Type[] types = asm.GetTypes();

                foreach (Type t in types)
                {
                    // Interfaces are matched by simple name only, so an ITargetDescriptor
                    // interface from any namespace qualifies; the cast below skips a type that
                    // implements another one. Abstract types and interfaces are skipped; a type
                    // without a parameterless constructor throws and fails the whole assembly,
                    // while descriptors added before it stay in the list.
                    var target = t.FindInterfaces(Module.FilterTypeName, nameof(ITargetDescriptor));

                    if (target != null && target.Length != 0 && !t.IsAbstract)
                    {
                        ITargetDescriptor td = (Activator.CreateInstance(t) as ITargetDescriptor);
                        if (td == null)
                            continue;

                        // Eliminate duplicates
                        bool foundDuplicate = false;
                        foreach (ITargetDescriptor itd in _targetDescriptors)
                        {
                            // Duplicates are judged by assembly-qualified type name, so the same
                            // class seen in a second load is counted once. Since only
                            // non-duplicates are added, each duplicate found raises numDuplicates
                            // by one.
                            if (itd.GetType().AssemblyQualifiedName == td.GetType().AssemblyQualifiedName)
                            {
                                numDuplicates++;
                                foundDuplicate = true;
                            }
                        }

                        // No duplicate instance of same targetDescriptor ? Add it to internal list.
                        if (foundDuplicate == false)
                        {
                            _targetDescriptors.Add(td);
                            ++targetsLoaded;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.Dismiss(ex, "Target load failure");
                // -1 replaces the count even when this call had already added some descriptors to
                // the list.
                targetsLoaded = -1;
            }

            return targetsLoaded;
        }
    }
}
