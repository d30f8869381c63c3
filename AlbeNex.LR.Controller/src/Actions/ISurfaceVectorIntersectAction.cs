namespace AlbeNex.LR.Controller.Actions
{
    /// <summary>
    /// Describes an ISurfaceVectorIntersectAction. This action is only valid on MV200 and MV300. For MV400 the ISurfaceVectorIntersectActionMV300 interface is available.		
    /// </summary>
    internal interface ISurfaceVectorIntersectAction : IAction
    {
        /// <summary>
        /// User defined metadata assigned to this action. Not used by TMACS
        /// </summary>
        string Label { get; set; }

        /// <summary>
        ///Start of Plane Intersection - Range from the center of the tracker's reference frame in inches
        /// </summary>
        double Range1 { get; set; }
        /// <summary>
        ///Start of Plane Intersection - Azimuth from the center of the tracker's reference frame in degrees
        /// </summary>
        double Azimuth1 { get; set; }
        /// <summary>
        ///Start of Plane Intersection - Elevation from the center of the tracker's reference frame in degrees
        /// </summary>
        double Elevation1 { get; set; }

        /// <summary>
        ///End of Plane Intersection - Range in inches from the center of the tracker's reference frame.
        /// </summary>
        double Range2 { get; set; }
        /// <summary>
        ///End of Plane Intersection - Azimuth from the center of the tracker's reference frame in degrees
        /// </summary>
        double Azimuth2 { get; set; }
        /// <summary>
        ///End of Plane Intersection - Elevation from the center of the tracker's reference frame in degrees
        /// </summary>
        double Elevation2 { get; set; }

        /// <summary>
        ///The width in inches defining the scanning box. This is the height of the box. 
        ///The width of the box is defined by the line contained by the circle based on the Start of Plane Intersection and End of Plane Intersection.
        /// </summary>
        [Mv200]
        [Mv300]
        double BoxDimension { get; set; }
        /// <summary>
        ///Requested number of records to accumulate for each measurement
        /// </summary>
        [Mv200]
        [Mv300]
        int Stacking { get; set; }
        /// <summary>
        ///Defines the number of points in the plane.
        /// </summary>
        [Mv200]
        [Mv300]
        int NumPoints { get; set; }
    }
}
