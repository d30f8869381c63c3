using System.Runtime.InteropServices;

namespace AlbeNex.LR.UI10
{
    /// <summary>
    /// Result codes of the native video library (COM-style HRESULTs).
    /// </summary>
    internal static class HRESULT
    {
        public const int S_OK = 0;

        /// <summary>
        /// Throws the exception that belongs to a failure code (bit 31 set); success codes pass.
        /// </summary>
        public static void Check(int hr)
        {
            if (hr < 0)
            {
                Marshal.ThrowExceptionForHR(hr);
            }
        }
    }
}
