namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// This interface represents the transaction from the CLR to the controller that represents azimuth/elevation and
    /// range data.
    /// </summary>
    internal interface ITxnClrMeasureSpiral : ITxnClrMeasure
    {
        /// <summary>
        /// Spiral parameters: number of lines, points, spacings and angles.
        /// </summary>
        int NumLines { get; }

        /// <summary>
        /// An integer target type, separate from the TargetType inherited from ITxnClrMeasure.
        /// </summary>
        int TgtType { get; }

        int Stacking { get; }

        int NumPoints { get; }
            
        float LineSpacing { get; }
            
        float PointSpacing { get; }

        float RadialOffset { get; }

        float StartAngle { get; }

        float TermRadius { get; }
        
        /// <summary>
        /// Whether the run is a scan.
        /// </summary>
        bool IsScan { get; } 
    }
}
