/*
 * Looks up localized strings in the assembly's embedded resource table, turns literal backslash-n
 * sequences into real newlines, and returns a fixed placeholder when a key has no entry. Both
 * overloads share one lazily created resource manager, and the second also fills format
 * placeholders from its arguments.
 */
namespace AlbeNex.LR.Controller
{
    using System.Reflection;
    using System.Resources;

    internal class ControllerLocalizer
    {
        /// <summary>
        /// Created on the first lookup by either overload and reused for every later lookup.
        /// </summary>
        private static ResourceManager s_resources;

        public static string GetLocalStr(string strID)
        {
            if (s_resources == null)
            {
                s_resources = new ResourceManager("AlbeNex.LR.Controller.Properties.Resources", Assembly.GetExecutingAssembly());
            }

            string locStr = s_resources.GetString(strID);
            if (locStr != null)
            {
                // Handle the gnarly escaped characters.
                locStr = locStr.Replace(@"\n", "\n");  // newline
            }

            if (locStr == null)
            {
                return "<Missing String Table Entry>";
            }
            else
            {
                return locStr;
            }
        }

        public static string GetLocalStr(string strID, params object[] args)
        {
            if (s_resources == null)
            {
                s_resources = new ResourceManager("AlbeNex.LR.Controller.Properties.Resources", Assembly.GetExecutingAssembly());
            }

            string locStr = s_resources.GetString(strID);
            if (locStr != null)
            {
                // Handle the gnarly escaped characters.
                locStr = locStr.Replace(@"\n", "\n");  // newline
            }

            if (locStr != null)
            {
                // For example, "Axis {0}" with args 2 gives "Axis 2"; the placeholder returned for
                // a missing key is never formatted.
                return string.Format(locStr, args);
            }
            else
            {
                return "<Missing String Table Entry>";
            }
        }
    }
}
