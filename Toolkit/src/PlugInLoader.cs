using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AlbeNex.LR.Common;
using AlbeNex.LR.ToolkitUI;

namespace AlbeNex.LR.Toolkit
{
    /// <summary>
    /// Finds the Toolkit plug-ins: every *TKPlugIn.dll in the given folders, every class in it
    /// with a parameterless constructor that implements IToolkitPlugIn or IToolkitPlugInInternal.
    /// </summary>
    internal class PlugInLoader
    {
        public List<object> Load(IEnumerable<string> folders)
        {
            var plugIns = new List<object>();
            var loaded = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var folder in folders.Where(Directory.Exists))
            {
                foreach (var file in Directory.GetFiles(folder, "*TKPlugIn.dll").OrderBy(f => f, StringComparer.Ordinal))
                {
                    if (!loaded.Add(Path.GetFileName(file)))
                        continue;
                    try
                    {
                        var assembly = Assembly.LoadFrom(file);
                        foreach (var type in LoadableTypes(assembly).Where(IsPlugIn))
                            plugIns.Add(Activator.CreateInstance(type, true));
                    }
                    catch (Exception ex)
                    {
                        // A plug-in that cannot be loaded is left out; the others still load.
                        LogManager.GetLogger().Error("Cannot load Toolkit plug-in " + file, ex);
                    }
                }
            }

            return plugIns;
        }

        // Where a framework part is missing (WPF under Mono) the types that need it fail to load;
        // a plug-in class that does not need them is still found.
        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null);
            }
        }

        private static bool IsPlugIn(Type type)
        {
            return type.IsClass && !type.IsAbstract
                && (typeof(IToolkitPlugIn).IsAssignableFrom(type) || typeof(IToolkitPlugInInternal).IsAssignableFrom(type))
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }
    }
}
