/*
 * Looks up localized strings by key and falls back to the key itself when there is no loader, the
 * lookup returns null or empty, or it throws a COMException. The loader is created once, from the
 * assembly's own .pri file, then the app's resources.pri, then the default loader.
 */
using Microsoft.Windows.ApplicationModel.Resources;
using System.Reflection;

namespace AlbeNex.LR.Toolkit11.Helpers;

internal static class ResourceExtensions
{
    /// <summary>
    /// Built during static initialization. A COMException during creation leaves it null, so every
    /// later lookup returns the key unchanged.
    /// </summary>
    private static readonly ResourceLoader? Loader = TryCreateResourceLoader();

    public static string GetLocalized(this string resourceKey)
    {
        try
        {
            var value = Loader?.GetString(resourceKey);
            return string.IsNullOrEmpty(value) ? resourceKey : value;
        }
        catch (System.Runtime.InteropServices.COMException)
        {
            return resourceKey;
        }
    }

    private static ResourceLoader? TryCreateResourceLoader()
    {
        try
        {
            return CreateResourceLoader();
        }
        catch (System.Runtime.InteropServices.COMException)
        {
            return null;
        }
    }

    private static ResourceLoader CreateResourceLoader()
    {
        var executingAssemblyName = Assembly.GetExecutingAssembly().GetName().Name
            ?? "AlbeNex.LR.Toolkit11";
        var assemblyPri = Path.Combine(AppContext.BaseDirectory, $"{executingAssemblyName}.pri");
        if (File.Exists(assemblyPri))
        {
            return new ResourceLoader(assemblyPri, "Resources");
        }

        var appPri = Path.Combine(AppContext.BaseDirectory, "resources.pri");
        if (File.Exists(appPri))
        {
            return new ResourceLoader(appPri, "Resources");
        }

        return new ResourceLoader();
    }
}
