/*
 * Checks whether an enum value is defined in a given enum type, and by default throws a logged
 * ArgumentException when it is not.
 */
using System;
using System.Linq;

namespace AlbeNex.LR.Common
{
    #region enum helpers
    internal static class EnumExtensionHelper
    {
        public static bool CheckValueDefined(this Enum en, Enum value, bool throwOnFail = true)
        {
            // Both the members and the value are compared as int, so value 3 passes only if some
            // member of the enum type equals 3.
            bool isValidValue = Enum.GetValues(en.GetType()).Cast<int>().Contains((int)Convert.ChangeType(value, typeof(int)));
            if (throwOnFail && !isValidValue)
            {
                throw new ArgumentException($"{value} is not a valid value for enum type {en.GetType().Name}").Log();

            }
            return isValidValue;
        }
    }
    #endregion
}
