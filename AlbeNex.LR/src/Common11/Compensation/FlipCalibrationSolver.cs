/*
 * Base for solvers that compare each front sighting with its back sighting after flipping the back
 * one with FlipSight. AllResiduals compensates both sightings of every valid row and subtracts
 * them, giving an azimuth, elevation and range residual per row. Residuals keeps only the columns
 * listed in Axes, which subclasses set before each InternalSolve stage.
 */
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.Common11.Compensation;

internal abstract class FlipCalibrationSolver : CalibrationSolver
{
    protected List<Axis> Axes { get; set; } = [];
    protected FlipCalibrationSolver(string name, FlipData flipData, int maxOutliers) : base(name)
    {
        this.FlipData = flipData;
        this.MaxOutliers = maxOutliers;
    }
    protected FlipData FlipData { get; }
    protected int MaxOutliers { get; set; }
    protected int OutlierCount { get; set; }

    public override double[] Residuals(ScannerModel scannerModel)
    {
        var residuals = this.AllResiduals(scannerModel);
        var colResiduals = new double[Matrix.NumRows(residuals), this.Axes.Count];
        for (var i = 0; i < this.Axes.Count; i++)
        {
            // The integer value of each Axis selects the residual column, and the 2D array
            // flattens row by row: two rows with Axes [Az, El] give r0Az, r0El, r1Az, r1El.
            Matrix.SetCol(colResiduals, i, Matrix.GetCol<double>(residuals, (int)this.Axes[i]));
        }

        return colResiduals.Cast<double>().ToArray();
    }

    protected static double[] FlipSight(double[] aer)
    {
        var flipped = Elementwise.Copy(aer);
        // Azimuth shifts by π toward the other half of [-π, π], and elevation mirrors to -π minus
        // itself: [0.5, -1.0, 10] becomes [-2.642, -2.142, 10], and azimuth 0 goes to -π.
        flipped[0] += flipped[0] < 0 ? Math.PI : -Math.PI;
        flipped[1] = -Math.PI - flipped[1];
        return flipped;
    }
    protected double[,] AllResiduals(ScannerModel scannerModel)
    {
        var residuals = new List<double[]>();
        for (var row = 0; row < Matrix.NumRows(this.FlipData.Front); row++)
        {
            if (this.FlipData.Valid[row])
            {
                residuals.Add(Elementwise.Subtract(
                    scannerModel.Compensate(Matrix.GetRow(this.FlipData.Front, row)),
                    FlipSight(scannerModel.Compensate(Matrix.GetRow(this.FlipData.Back, row)))));
            }
        }

        var matResiduals = new double[residuals.Count, 3];
        for (var i = 0; i < residuals.Count; i++)
        {
            // Only column 0 is passed through Angle.Principal180; the elevation and range
            // differences are kept as computed.
            residuals[i][0] = Angle.Principal180(residuals[i][0]);
            Matrix.SetRow(matResiduals, i, residuals[i]);
        }

        return matResiduals;
    }
}
