using System;

namespace AlbeNex.LR.Controller.Actions
{
    /// <summary>
    /// Describes a sphere fit measurement
    /// </summary>
    internal interface ISphereFitAction : IAction
    {
        /// <summary>
        /// The initial/required guess of the radius in inches
        /// </summary>
        [Mv200]
        [Mv300]
        double Radius { get; set; }

        /// <summary>
        /// Range of movement around the nominal coordinate.  Used to define the boundaries of the grid measured
        /// </summary>
        [Mv200]
        [Mv300]
        double Range { get; set; }

        /// <summary>
        /// Azimuth location of the sphere center in the tracker coordinate frame
        /// </summary>
        double Azimuth { get; set; }

        /// <summary>
        /// Elevation location of the sphere center in the tracker coordinate frame
        /// </summary>
        double Elevation { get; set; }

        /// <summary>
        /// Defines the averaging factor. Higher levels of stacking increase acquisition time and may eliminate invalid data.
        /// </summary>
        [Mv200]
        [Mv300]
        int Stacking { get; set; }

        /// <summary>
        /// Defines the lowest data quality to use in sphere fitting.
        /// </summary>
        [Mv200]
        [Mv300]
        double QualityThreshold { get; set; }

        /// <summary>
        /// User defined metadata assigned to this action. Not used by TMACS
        /// </summary>
        string Label { get; set; }
    }
}
