using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller.Actions
{
    /// <summary>
    /// Describes an ISurfaceVectorIntersectAction for the MV300. Using this action on the mv200 is unsupported.		
    /// </summary>
    internal interface ISurfaceVectorIntersectActionMV300 : ISurfaceVectorIntersectAction
    {
        /// <summary>
        ///Quality threshold
        /// </summary>
        [Mv300]
        float QualityThreshold { get; set; }
    }
}
