using System;
using AlbeNex.LR.API;
using AlbeNex.LR.Common;
using Newtonsoft.Json;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Type-specific results for shiny sphere target
    /// </summary>
    internal class ShinySphereTargetResult : TargetResult, ILocationResult
    {
        /// <summary>
        /// Constructs a ShinySphereTargetResult
        /// </summary>
        public ShinySphereTargetResult() : base(null, null)
        {
        }

        /// <summary>
        /// Constructs a ShinySphereTargetResult
        /// </summary>
        /// <param name="target">Target to assoicate with this result</param>
        /// <param name="parent">Parent pose result (can be null)</param>
        public ShinySphereTargetResult(ShinySphereTarget target, PoseResult parent) : base(target, parent)
        {
        }

        /// <summary>
        /// Fitted center of target
        /// </summary>
        [LinearValue]
        [GEAPIOutputGeometry("Location")]
        public Point3D Location { get; set; }

        /// <summary>
        /// Measured quality
        /// </summary>
        [GEAPIOutputGeometry("Quality")]
        public double Quality { get; set; }
    }
}
