/*
 * Fetches localized text by ID from the assembly's embedded resources through one lazily created,
 * shared ResourceManager, either returning the text or reporting whether a non-empty entry exists.
 */
using System;
using System.Resources;
using System.Reflection;
namespace MVConfigurator
{
    class Localizer
    {
        private static ResourceManager s_resources;

        public static string GetLocalStr(string strID)
        {
            if (s_resources == null)
            {
                s_resources = new ResourceManager("MVConfigurator.Properties.Resources", Assembly.GetExecutingAssembly());
            }
            if (s_resources == null)
            {
                return strID;
            }
            string InputString = s_resources.GetString(strID);
            if (InputString != null)
                InputString = InputString.Replace("\\n", "\n");

            // A missing ID yields this placeholder, not null or the ID.
            return InputString ?? "<String Table Entry Not Found>";
        }

        //checks to see if a local string is readily usable.
        public static bool CheckLocalStr(string strID)
        {
            if (s_resources == null)
            {
                s_resources = new ResourceManager("MVConfigurator.Properties.Resources", Assembly.GetExecutingAssembly());
            }
            if (s_resources == null)
            {
                return false;
            }
            string InputString = s_resources.GetString(strID);
            // An entry that exists but is empty still counts as unusable.
            if (string.IsNullOrEmpty(InputString))
            {
                return false;
            }
            return true;
        }


    }
}
