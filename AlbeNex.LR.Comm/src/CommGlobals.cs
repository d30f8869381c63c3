using AlbeNex.LR.Core;

namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// Static class containing Comm library globals
    /// </summary>
    static class CommGlobals
    {
        /// <summary>
        /// Controls whether the API server is operating in manual or automation mode
        /// </summary>
        static public UserInteractionMode AutomationMode { get; set; }

    }
}
