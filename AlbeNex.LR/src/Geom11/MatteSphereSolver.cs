using System;
using System.Collections.Generic;
using System.Linq;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Geom;
using AlbeNex.LR.Common11.Settings;
using AlbeNex.LR.UI11.Geom;

namespace AlbeNex.LR.Geom11
{
    /// <summary>
    /// This type contains all the tunable parameters of the MatteSphereSolver class.  It encapsulates all 
    /// the  parameters which were formerly contained within the 'Trinocular.xml' file, and which were 
    /// not surfaced to any public API or UI.  Normally detail of this sort would not be giving its own  
    /// strong type because there aren't that many and they're used only in very narrow context.  This
    /// is a permitted exception to the rule because they're a somewhat awkward group, difficult to pass 
    /// without this type; and also to serve as a reminder of how unnatural, and perhaps inappropriate, 
    /// they are.  They should not be buiding parameters to 'Trinocular.xml'.
    /// </summary>
    internal class MatteSphereSolverSettings
    {
        /// <summary>
        /// Gets or sets the fixed number of standard deviations by which the final fit is filtered.
        /// Any point falling more than this value to either side of the mean will be omitted.
        /// </summary>
        public double StdMultiplier { get; set; } = 0.75;

        /// <summary>
        /// Gets or sets the minimum number of points which are required to achieve the initial solution.
        /// </summary>
        public int FitPointCountRequired { get; set; } = 100;

        /// <summary>
        /// Ctor, single initializes with default values.
        /// </summary>
        public MatteSphereSolverSettings()
        {
        }

        /// <summary>
        /// Ctor taking settings; the default values are kept.
        /// </summary>
        /// <param name="settings"></param>
        public MatteSphereSolverSettings(DesktopSettings settings)
        {
            // nothing is read from the settings; the initializers have set the defaults
        }
    }

    /// <summary>
    /// Type encapsulating a solver for the Matte sphere artifact.
    /// </summary>
    internal class MatteSphereSolver
    {
        /// <summary>
        /// The settings are fixed at construction, and every step of Fit reads its thresholds from
        /// them.
        /// </summary>
        private readonly MatteSphereSolverSettings _settings;
        private List<Vector3D> InitialFilteredData { get; set; } = new List<Vector3D>();
        private List<Vector3D> FilteredData { get; set; } = new List<Vector3D>();
        private LeastSquaresSphere Model { get; set; } = new LeastSquaresSphere();
        private readonly ILog _logger = LogManager.GetLogger(typeof (MatteSphereSolver));

        /// <summary>
        /// Length-1 constructor, suitable for use by the ScanCapture workflow.
        /// </summary>
        /// <param name="aer"></param>
        /// <param name="nominalAzElRange"></param>
        /// <param name="nominalRadius"></param>
        /// <param name="options"></param>
        public MatteSphereSolver(IEnumerable<ScanPoint> aer, AzElRange nominalAzElRange, double nominalRadius,
                                 MatteSphereSolverSettings options = null)
        {
            _settings = options ?? new MatteSphereSolverSettings();

            // Avoids enumerating the source twice when it is already an array.
            var data = aer as ScanPoint[] ?? aer.ToArray();

            ScanAer = data.Select(p => (AzElRange) p).ToArray();

            NominalAzElRange = nominalAzElRange;
            NominalRadius = nominalRadius;
            // The whole solve runs in the constructor, so a failed fit throws from construction
            // and no instance is created.
            Fit();
        }

        /// <summary>
        /// Length-2 constructor, suitable for use by the GPM workflow.
        /// </summary>
        /// <param name="aer"></param>
        /// <param name="nominalAzElRange"></param>
        /// <param name="nominalRadius"></param>
        /// <param name="options"></param>
        public MatteSphereSolver(IEnumerable<AzElRangeQualityIndex> aer, AzElRange nominalAzElRange, double nominalRadius,
                                 MatteSphereSolverSettings options = null) 
        {
            _settings = options ?? new MatteSphereSolverSettings();

            var data = aer as AzElRangeQualityIndex[] ?? aer.ToArray();

            ScanAer = data.Select(p => (AzElRange) p).ToArray();

            NominalAzElRange = nominalAzElRange;
            NominalRadius = nominalRadius;
            Fit();
        }

        /// <summary>
        /// Length-2 constructor for automating the GSPA, and disambiguating from previous.
        /// </summary>
        /// <param name="aer"></param>
        /// <param name="nominalAzElRange"></param>
        /// <param name="nominalRadius"></param>
        /// <param name="options"></param>
        public MatteSphereSolver(IEnumerable<AzElRangeQuality> aer, AzElRange nominalAzElRange, double nominalRadius,
                                 MatteSphereSolverSettings options = null)
        {
            _settings = options ?? new MatteSphereSolverSettings();

            var data = aer as AzElRangeQuality[] ?? aer.ToArray();

            ScanAer = data.Select(p => (AzElRange) p).ToArray();

            NominalAzElRange = nominalAzElRange;
            NominalRadius = nominalRadius;
            Fit();
        }

        /// <summary>
        /// These two 'AzElRange' members must die.  They differ from the ones encapsulated
        /// into Settings because the margin by which they are widened is never really the same.
        /// They should always be overridden via the constructor.
        /// </summary>
        private AzElRange[] ScanAer { get; }
        private AzElRange NominalAzElRange { get; }
        private double NominalRadius { get; }
        private AzElRange SurfacePoint { get; set; }
        private double FitTolerance { get; set; }
        private double FilterTolerance { get; set; }

        /// <summary>
        /// Get the final solution after a solution has been achieved.
        /// </summary>
        public AzElRange Result { get; private set; }

        /// <summary>
        /// Gets the quality value of the final solution, which meausres the overall RMS improvvement
        /// due to the solving process.  Smaller values mean greater improvement.
        /// </summary>
        public double Quality { get; private set; }

        /// <summary>
        /// Driver function for the solving process.
        /// </summary>
        private void Fit()
        {
            // The steps must run in this order; each one reads state that the previous step wrote,
            // such as SurfacePoint, the tolerances and Model.
            using (new Common11.Utils.ScopedTimer(_logger, LogLevel.Debug, nameof(Fit)))
            {
                FilterByDistance();
                UpdateTolerances();
                RansacInitialSolution();
                FilterByError();
                DilationRefit();
            }
        }

        /// <summary>
        /// Finds the scan point closest to the nominal line of sight and keeps the points
        /// whose range lies within the nominal radius of it.
        /// </summary>
        private void FilterByDistance()
        {
            var nominalXyz = NominalAzElRange.ToPoint3D();
            var ptsXyz = ScanAer.Select(p => new Vector3D(p)).ToList();
            var origin = new Vector3D(0, 0, 0);

            // The distance of each point from the line through the origin and the nominal point,
            // paired with the point's index.
            var distances = ptsXyz.Select((pt, index) => 
                new {dist = LinePointDist3D(nominalXyz, origin, pt), index});

            // First throws InvalidOperationException when the scan is empty.
            var d = distances.OrderBy(x => x.dist).First();

            var surfaceIndex = d.index;

            // Keeps the nominal direction but takes the range of the scan point nearest the line
            // of sight.
            SurfacePoint = new AzElRange(NominalAzElRange.Az, NominalAzElRange.El, ScanAer[surfaceIndex].Range);

            // Keeps the points whose range differs from the surface range by no more than the
            // nominal radius.
            InitialFilteredData =
                Util.IndexWhere(ScanAer.Select(pt => Math.Abs(pt.Range - SurfacePoint.Range)),
                                r => r <= NominalRadius).Select(i => ptsXyz[i]).ToList();

            // Rejects the scan when fewer points than FitPointCountRequired (100 by default)
            // remain.
            if (InitialFilteredData.Count < _settings.FitPointCountRequired)
                throw new Exception($"{nameof(FilterByDistance)}(): Not enough data left after filtering!");
        }

        /// <summary>
        /// The tolerances grow with the surface range, in two linear pieces joined at 2. For
        /// example, range 1 gives a fit tolerance of 2.206e-4, and range 10 gives 4.53e-4.
        /// </summary>
        private void UpdateTolerances()
        {
            FitTolerance = SurfacePoint.Range < 2
                               ? -7.0e-5*SurfacePoint.Range + 2.906e-4
                               : 3.78e-5*SurfacePoint.Range + 7.5e-5;

            FilterTolerance = SurfacePoint.Range < 2
                                  ? -3.5e-5*SurfacePoint.Range + 2.278e-4
                                  : 3.78e-5*SurfacePoint.Range + 8.22e-5;
        }

        private void RansacInitialSolution()
        {
            var ransac = InitialFilteredData.RobustLeastSquaresSphere(NominalRadius, FitTolerance);

            // A null model means the robust fit found no solution; this is reported as an
            // exception instead of continuing with an empty sphere.
            Model = ransac.Model 
                    ?? throw new Exception("Unable to converge initial solution.");
        }

        private void FilterByError()
        {
            // The first pass drops the points whose error against the robust model is larger than
            // FilterTolerance.
            FilteredData = Util.IndexWhere(Model.Err(InitialFilteredData), e => Math.Abs(e) <= FilterTolerance)
                               .Select(i => InitialFilteredData[i]).ToList();

            // The sphere is refitted on the survivors, and the errors against that refit are used
            // to set the second threshold.
            var errorsMaybe = FilteredData.LeastSquaresSphere().Err(FilteredData).ToArray();

            // With the default multiplier of 0.75, only points within 0.75 standard deviations of
            // zero error are kept.
            var stdErrThreshold = _settings.StdMultiplier * 
                                  errorsMaybe.StandardDeviation();

            FilteredData = Util.IndexWhere(errorsMaybe, e => Math.Abs(e) <= stdErrThreshold)
                               .Select(i => FilteredData[i]).ToList();

            if (FilteredData.Count < _settings.FitPointCountRequired)
                throw new Exception($"{nameof(FilterByError)}(): Not enough data left after " + "filtering.");

            Model = FilteredData.LeastSquaresSphere();
        }

        /// <summary>
        /// Shifts the center along the line of sight by the difference between the fitted and
        /// nominal radius, then fixes the radius at the nominal value.
        /// </summary>
        private void DilationRefit()
        {
            Model = new LeastSquaresSphere(Model.Point - NominalAzElRange.ToPoint3D().Unit()
                                           * (Model.Radius - NominalRadius), NominalRadius);

            // The errors are taken over all the initially filtered points, not only the points
            // left by FilterByError.
            var errorsMaybe = Model.Err(InitialFilteredData).ToArray();
            var stdErrThreshold = errorsMaybe.StandardDeviation();

            var fittedData =
                Util.IndexWhere(errorsMaybe, e => Math.Abs(e) <= stdErrThreshold)
                    .Select(i => InitialFilteredData[i]).ToList();

            var finalErrors = Model.Err(fittedData).ToArray();

            if (fittedData.Count == 0)
                throw new Exception("No return data after final fit.");

            // The quality is scaled by the fraction of points kept. For example, with Rms/sqrt(n)
            // = 1e-3 the term is 40 + 30 = 70, and keeping half the points gives 35.
            Quality = (40 - 10*Math.Log10(finalErrors.Rms() / Math.Sqrt(finalErrors.Length)))
                       * ((double) finalErrors.Length / InitialFilteredData.Count);

            Result = Model.Point.ToAzElRange();
        }

        /// <summary>
        /// Computes the distance of <paramref name="pt"/> from the line through <paramref name="x1"/>
        /// and <paramref name="x2"/>, as the area of the triangle they span divided by the length of the base.
        /// </summary>
        /// <param name="x1">Nominal point</param>
        /// <param name="x2">(0, 0, 0)</param>
        /// <param name="pt">carrier of the surface point</param>
        /// <returns>distance of 'pt' from the line through 'x1' and 'x2'</returns>
        private static double LinePointDist3D(Vector3D x1, Vector3D x2, Vector3D pt)
        {
            // The cross product of (pt - x1) and (pt - x2) has a magnitude equal to twice the
            // triangle's area.
            var a = pt - x1;
            a = a.Cross(pt - x2);

            var c = a.Norm();

            a = x2 - x1;

            // Dividing by the base |x2 - x1| gives the height, which is the distance of pt from
            // the line; it is infinite or NaN when x1 equals x2.
            return c / a.Norm();
        }
    }
}
