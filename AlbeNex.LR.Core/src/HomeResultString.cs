/*
 * Turns a homing result code into readable text, taking each message from the Resources strings.
 * Success and bypass each give a single message. Otherwise, every checked error flag that is set
 * adds its own message, and the messages are joined into one string.
 */
namespace AlbeNex.LR.Core
{
    using AlbeNex.LR.Core.Properties;
    using System.Collections.Generic;

    internal static class HomeResultString
    {
        /// <summary>
        /// The separator goes only between messages, so it appears only when two or more error
        /// flags are set.
        /// </summary>
        public static string GetString(HomeResultCode code, string separator = " ")
        {
            // Success is matched by exact equality rather than by a bit test.
            if (code == HomeResultCode.HomeSuccess)
            {
                return Resources.HomeSuccess;
            }
            else if ((code & HomeResultCode.HomeStatusBypass) != 0)
            {
                // A set bypass bit overrides any error bits also set in the code, and those errors
                // are then not reported.
                return Resources.HomeStatusBypass;
            }

            // Messages are added in the order of the checks below. For example, a code with
            // HomeErrorElCal1 and HomeErrorAzIndex0 set gives the AzIndex0 text, the separator,
            // then the ElCal1 text.
            List<string> descriptions = new List<string>();
            if ((code & HomeResultCode.HomeErrorFsIndex1) != 0)
            {
                descriptions.Add(Resources.HomeErrorFsIndex1);
            }
            if ((code & HomeResultCode.HomeErrorFsIndex2) != 0)
            {
                descriptions.Add(Resources.HomeErrorFsIndex2);
            }
            if ((code & HomeResultCode.HomeErrorAzIndex0) != 0)
            {
                descriptions.Add(Resources.HomeErrorAzIndex0);
            }
            if ((code & HomeResultCode.HomeErrorAzCal1) != 0)
            {
                descriptions.Add(Resources.HomeErrorAzCal1);
            }
            if ((code & HomeResultCode.HomeErrorAzCal2) != 0)
            {
                descriptions.Add(Resources.HomeErrorAzCal2);
            }
            if ((code & HomeResultCode.HomeErrorAzIndex1) != 0)
            {
                descriptions.Add(Resources.HomeErrorAzIndex1);
            }
            if ((code & HomeResultCode.HomeErrorAzIndex2) != 0)
            {
                descriptions.Add(Resources.HomeErrorAzIndex2);
            }
            if ((code & HomeResultCode.HomeErrorElIndex0) != 0)
            {
                descriptions.Add(Resources.HomeErrorElIndex0);
            }
            if ((code & HomeResultCode.HomeErrorElCal1) != 0)
            {
                descriptions.Add(Resources.HomeErrorElCal1);
            }
            if ((code & HomeResultCode.HomeErrorElCal2) != 0)
            {
                descriptions.Add(Resources.HomeErrorElCal2);
            }
            if ((code & HomeResultCode.HomeErrorElIndex1) != 0)
            {
                descriptions.Add(Resources.HomeErrorElIndex1);
            }
            if ((code & HomeResultCode.HomeErrorElIndex2) != 0)
            {
                descriptions.Add(Resources.HomeErrorElIndex2);
            }
            if (descriptions.Count > 0)
            {
                return string.Join(separator, descriptions);
            }
            // Reached when the code is neither success nor bypass and none of the checked error
            // bits is set. This text is fixed English, not a resource string.
            return "Unknown Error Encountered";
        }
    }
}
