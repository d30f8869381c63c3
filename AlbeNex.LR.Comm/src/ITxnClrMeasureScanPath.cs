namespace AlbeNex.LR.Comm
{
    using AlbeNex.LR.MathLib;

    /// <summary>
    /// This interface represents the transaction from the CLR to the controller that represents scan and path data.
    /// </summary>
    internal interface ITxnClrMeasureScanPath : ITxn
    {
        /// <summary>
        /// Ordered point list. Each point has a matching velocity at the same index.
        /// </summary>
        int NumberOfPoints { get; }

        bool Doppler { get; set; }

        int Stacking { get; set; }

        void ClearPoints();

        /// <summary>
        /// Adds one point and its velocity, which keeps the two lists the same length.
        /// </summary>
        void AppendPoint(AzElRange aer, double velocity);

        void InsertPoint(int index, AzElRange aer, double velocity);

        void RemovePoint(int index);

        /// <summary>
        /// Replaces every point. Both arrays are expected to be the same length.
        /// </summary>
        void SetPoints(AzElRange[] points, double[] velocities);

        void SetPoint(int index, AzElRange aer, double velocity);

        /// <summary>
        /// Index is zero-based and below NumberOfPoints.
        /// </summary>
        AzElRange GetPointAt(int index);

        double GetVelocityAt(int index);
    }
}
