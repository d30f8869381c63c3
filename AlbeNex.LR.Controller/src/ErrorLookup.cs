using System.Resources;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller
{
	internal class ErrorLookup
	{
		private static ResourceManager s_resources;

		public static string ErrorToString ( ClrError err )
		{
			// look up the error in the resource file
			if (s_resources == null)
				s_resources = new ResourceManager("AlbeNex.LR.Controller.Properties.Resources", typeof(IClrController).Assembly);

			// Keyed by the enum member name, so renaming a member loses its message. ClrError gives
			// one value several names and ToString returns any of them, so each name of the value
			// is tried until the table has one.
			var resourceValue = s_resources.GetString(err.ToString());
			foreach (string name in System.Enum.GetNames(typeof(ClrError)))
			{
				if (resourceValue == null && System.Enum.Parse(typeof(ClrError), name).Equals(err))
					resourceValue = s_resources.GetString(name);
			}
			// A missing resource gives null here, so callers get "".
			return resourceValue ?? "";
		}
	}
}
