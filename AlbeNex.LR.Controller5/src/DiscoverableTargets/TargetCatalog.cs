/*
 * Finds plug-in assemblies next to this assembly, creates one instance of each concrete type that
 * implements an interface named ITargetDescriptor, and keeps those instances in a list.
 * LoadLocalTargets picks the files and hands each one to the file overload of
 * LoadTargetsInAssembly, which loads it and passes it on to the Assembly overload. That overload
 * creates the instances and adds the ones not already held. FindDescriptor and LoadedTargets then
 * read the shared list.
 */
using AlbeNex.LR.Controller.DiscoverableTargets;
using System.Text.RegularExpressions;
using System.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.Controller5.DiscoverableTargets
{
    /// <summary>
    /// This class encapsulates dynamic loading of discoverable targets.
    /// </summary>
    internal partial class TargetCatalog : AlbeNex.LR.Controller.DiscoverableTargets.ITargetCatalog
    {
        /// <summary>
        /// Descriptors in the order they were added; LoadTargetsInAssembly never adds a second
        /// instance of a type with the same assembly-qualified name.
        /// </summary>
        List<AlbeNex.LR.Controller.DiscoverableTargets.ITargetDescriptor> _targetDescriptors = new List<AlbeNex.LR.Controller.DiscoverableTargets.ITargetDescriptor>();     
        static private ILog _log = LogManager.GetLogger();

        /// <summary>
        /// Implementation of ITargetCatalog.LoadedTargets
        /// </summary>
        public AlbeNex.LR.Controller.DiscoverableTargets.ITargetDescriptor[] LoadedTargets
        {
            // Hands out a new array, so callers cannot change the catalog's list through it.
            get { return _targetDescriptors.ToArray(); }
        }

        /// <summary>
        /// Whether we have loaded once or not
        /// </summary>
        bool _bLoadedOnce = false;

        /// <summary>
        /// Implementation of ITargetCatalog.FindDescriptor
        /// </summary>
        public AlbeNex.LR.Controller.DiscoverableTargets.ITargetDescriptor FindDescriptor(string strName, string strFile, int[] ver)
        {
            foreach (AlbeNex.LR.Controller.DiscoverableTargets.ITargetDescriptor td in _targetDescriptors)
            {
                // Returns the first descriptor whose name matches and whose defining assembly's
                // path equals strFile exactly, as a case-sensitive string comparison; otherwise
                // null.
                if (td.Name == strName)
                {
                    Assembly asmTd = td.GetType().Assembly;
                    if (asmTd.Location == strFile)
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            int iVTarget = ver[i];
                            int iVTd = td.Version[i];
                        }
                        return td;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Implementation of ITargetCatalog.LoadLocalTargets
        /// </summary>
        public int LoadLocalTargets(string loadMask)
        {
            // When _bLoadedOnce is set, no search is made and zero is reported.
            if (_bLoadedOnce)
                return 0;

            string strFileName = this.GetType().Assembly.Location;
            // Without a file path for this assembly there is no directory to search, so nothing is
            // loaded.
            if (strFileName == null || strFileName.Length == 0)
                return 0;
            string strDir = Path.GetDirectoryName(strFileName);
            if (strDir == null || strDir.Length == 0)
                return 0;

            // A null or empty mask falls back to matching files that end in TargetPlugIn.dll.
            if (loadMask == null || loadMask.Length == 0)
            {
                _log.DebugFormat("Discoverable target filename mask '{0}' is invalid. Resetting default to '{1}", loadMask, "*TargetPlugIn.dll");
                loadMask = "*TargetPlugIn.dll";
            }
            string[] astrLocalFiles = Directory.GetFiles(strDir, loadMask);
            int iNumTargets = 0;
            foreach (string strCurFile in astrLocalFiles)
            {
                int numDuplicates = 0;
                // Any file whose path contains "msvc", in any letter case, is passed over.
                if (strCurFile.ToLower().Contains("msvc"))
                    continue;
                // A file that fails to load returns -1 and adds nothing to the total. For example,
                // files yielding 3 and -1 give a result of 3. The duplicate count for each file is
                // not used here.
                int iNumLoadedTargets = LoadTargetsInAssembly(strCurFile, out numDuplicates);
                if (iNumLoadedTargets < 0)
                    continue;
                iNumTargets += iNumLoadedTargets;
            }
            return iNumTargets;
        }

        /// <summary>
        /// Load targets in assembly specified by file (dll).
        /// </summary>
        public int LoadTargetsInAssembly(string strCurFile, out int numDuplicates)
        {
            numDuplicates = 0;
            int iNumTargets = 0;
            try
            {
                Assembly asmCur = 
                    Assembly.LoadFrom(strCurFile);
                iNumTargets = 
                    LoadTargetsInAssembly(asmCur, out numDuplicates);
            }
            catch (Exception ex)
            {
                // Load errors are reported and turned into -1 rather than thrown, so one bad file
                // does not stop the scan.
                MError.Dismiss("Target load failure", ex);
                iNumTargets = -1;
            }
            return iNumTargets;
        }

        /// <summary>
        /// Load targets in assembly specified by reference.
        /// </summary>
        public int LoadTargetsInAssembly(Assembly asm, out int numDuplicates)
        {
            numDuplicates = 0;
            int iNumTargets = 0;
            try
            {
                Type[] atypCur = asm.GetTypes();
                foreach (Type t in atypCur)
                {
                    // Matches any interface whose simple name is ITargetDescriptor, whatever its
                    // namespace. The cast below then drops types whose interface is not this
                    // catalog's.
                    Type[] atypIfs = t.FindInterfaces(Module.FilterTypeName, "ITargetDescriptor");
                    if (atypIfs != null && atypIfs.Length > 0 && !t.IsAbstract)
                    {
                        // This needs a public parameterless constructor. If creation throws, the
                        // whole assembly reports -1, but descriptors added before the failure stay
                        // in the list.
                        AlbeNex.LR.Controller.DiscoverableTargets.ITargetDescriptor td = Activator.CreateInstance(t) as AlbeNex.LR.Controller.DiscoverableTargets.ITargetDescriptor;
                        if (td == null)
                            continue;
                        bool bDuplicate = false;
                        foreach (AlbeNex.LR.Controller.DiscoverableTargets.ITargetDescriptor TargetXX in _targetDescriptors)
                        {
                            // Identity is the assembly-qualified type name. Loading the same
                            // assembly twice adds nothing the second time, and each of its types
                            // raises numDuplicates by one.
                            if (TargetXX.GetType().AssemblyQualifiedName == td.GetType().AssemblyQualifiedName)
                            {
                                numDuplicates++;
                                bDuplicate = true;
                            }
                        }

                        if (!bDuplicate)
                        {
                            _targetDescriptors.Add(td);
                            iNumTargets++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MError.Dismiss("Target load failure", ex);
                iNumTargets = -1;
            }
            return iNumTargets;
        }


        /// <summary>
        /// Implementation of ITargetCatalog.EmbeddedMark
        /// </summary>
        int _embeddedTargets = 0;
        /// <summary>
        /// A stored number with no checks or side effects; reading it returns the last value set,
        /// or zero.
        /// </summary>
        public int EmbeddedMark
        {
            get { return _embeddedTargets; }
            set { _embeddedTargets = value; }
        }
    }
}
