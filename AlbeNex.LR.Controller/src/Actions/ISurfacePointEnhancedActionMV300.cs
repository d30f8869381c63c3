using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller.Actions
{
    /// <summary>
    /// Describes the interface ISurfacePointEnhancedAction on an MV300
    /// </summary>
    /// Usage of this action on an MV200 is unsupported
    internal interface ISurfacePointEnhancedActionMV300 : ISurfacePointEnhancedAction
    {
        /// <summary>
        ///Quality threshold
        /// </summary>
        [Mv300]
        float QualityThreshold { get; set; }
    }
}
