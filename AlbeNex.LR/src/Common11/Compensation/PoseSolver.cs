using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.Common11.Compensation;

internal abstract class PoseSolver
{
    internal struct PoseSolverResults
    {
        public PoseSolverResults()
        {
        }

        public double[,] CartesianErrors { get; set; } = new double[0, 0];
        public double[,] SphericalErrors { get; set; } = new double[0, 0];
        public double[] Distance3dErrors { get; set; } = Array.Empty<double>();
        public (string, double)[] Results { get; set; } = Array.Empty<(string, double)>();

    }

    /// <summary>
    /// Solves for pose, which will be returned as PoseSolverResults.
    /// </summary>
    /// <param name="flipData">Interferometer measurement data from one iteration of the IDZ flip routine.</param>
    /// <param name="parameters">Calibration (compensation) parameters.</param>
    /// <param name="removeOutliers">True to exclude marked outliers from calculations</param>
    /// <returns>Pose sovle results </returns>
    public static (PoseSolverResults AllPoses, PoseSolverResults KnownFrontSights) SolvePose(
        FlipData flipData,
        ScannerModel parameters,
        bool removeOutliers = true)
    {
        PoseSolverResults allPoses = ComputeErrors(flipData, parameters, removeOutliers, false);
        PoseSolverResults frontSightsOnly = ComputeErrors(flipData, parameters, removeOutliers, true);
        return (allPoses, frontSightsOnly);
    }

    private static PoseSolverResults ComputeErrors(FlipData flipData, ScannerModel parameters, bool removeOutliers, bool frontSightOnly)
    {
        // Rows of Front, Back and Valid are laid out view by view, so view v and target t sit at
        // row v * numTargets + t. For example, with 5 targets, view 2 target 3 is row 13.
        int numView = flipData.Info.GetCol(0).Unique().Length;
        int numTargets = flipData.Info.GetCol(1).Unique().Length;

        // When back sights are included, rows 0..numTargets-1 hold front sights and rows
        // numTargets..2*numTargets-1 hold back sights. Row t and row t + numTargets are the same
        // target.
        var data = new Vector3D[(frontSightOnly ? 1 : 2) * numTargets, numView];
        var valid = new bool[(frontSightOnly ? 1 : 2) * numTargets, numView];

        for (int view = 0; view < numView; view++)
        {
            for (int targ = 0; targ < numTargets; targ++)
            {
                data[targ, view] = new AzElRange(parameters.Compensate(flipData.Front.GetRow(view * numTargets + targ))).ToPoint3D();
                valid[targ, view] = !removeOutliers || flipData.Valid[view * numTargets + targ];
            }

            if (!frontSightOnly)
            {
                for (int targ = 0; targ < numTargets; targ++)
                {
                    data[targ + numTargets, view] = new AzElRange(parameters.Compensate(flipData.Back.GetRow(view * numTargets + targ))).ToPoint3D();
                    // A back sight shares the front sight's validity flag, so dropping an outlier
                    // drops both sights of that target in that view.
                    valid[targ + numTargets, view] = !removeOutliers || flipData.Valid[view * numTargets + targ];
                }
            }
        }

        for (int view = 0; view < numView; view++)
        {
            // A view with fewer than 3 valid front sights, or 6 valid points with both sights, is
            // cleared completely. It then takes no part in the pose fit, the averages or the error
            // statistics. UpdatePoses uses the same threshold.
            if (valid.GetCol(view).Count(b => b) < (frontSightOnly ? 3 : 6))
            {
                valid.SetCol(view, new bool[valid.NumRows()]);
            }
        }

        return ComputeErrorsInternal(data, valid, frontSightOnly);
    }

    private static PoseSolverResults ComputeErrorsInternal(Vector3D[,] xyzData,
bool[,] valid, bool frontSightOnly)
    {
        var vg11PoseSolverResults = new PoseSolverResults();
        int numTarg = xyzData.NumRows();
        int numView = xyzData.NumCols();

        // The nominal view is the first fully valid column, or else the one with the fewest
        // invalid targets. Its points define the reference frame for the first pass.
        int nomIdx = SelectNomView(valid);
        var poseArray = new Transform3D[numView];
        Vector3D[] nomPoints = xyzData.GetCol(nomIdx);
        bool[] nomValid = valid.GetCol(nomIdx);
        // Update poses, holding nominal fixed
        (Vector3D[] avgBoomPts, Vector3D[,] bestPts) = UpdatePoses(xyzData, valid, nomPoints, nomValid, poseArray, frontSightOnly, nomIdx);
        // Iterate until convergence
        var prevPts = new Vector3D[avgBoomPts.Length];
        for (int i = 0; i < avgBoomPts.Length; i++)
        {
            // These are new instances, so later updates to avgBoomPts leave the previous
            // iteration's points unchanged.
            prevPts[i] = new Vector3D(avgBoomPts[i]);
        }
        double minDisplacement = double.MaxValue;
        // Keeps a snapshot of the initial pass so there is a fallback if no later iteration
        // improves on it.
        var bestResults = CopyPoseRes((avgBoomPts, bestPts));

        bool converge = false;
        const double convergenceTol = 1e-8;
        const int maxIterations = 10;
        const double errorTol = .000001;
        for (int iter = 0; iter < maxIterations; iter++)
        {
            (avgBoomPts, bestPts) = UpdatePoses(xyzData, valid, prevPts, nomValid, poseArray, frontSightOnly);
            // Converged means no coordinate of any averaged point moved by more than 1e-8 since
            // the last iteration.
            converge = !avgBoomPts
.Where((t, j) => (prevPts[j] - t).Values.Any(d => Math.Abs(d) > convergenceTol)).Any();
            double maxDisplacement = (from translations in avgBoomPts.Select((t, j) => (prevPts[j] - t).Values) from d in translations select d).Select(Math.Abs).Max();
            if (converge)
            {
                break;
            }

            // Keeps the iteration with the smallest maximum movement, for use if the loop runs out
            // of iterations.
            if (maxDisplacement < minDisplacement)
            {
                bestResults = CopyPoseRes((avgBoomPts, bestPts));
                minDisplacement = maxDisplacement;
            }

            for (int i = 0; i < avgBoomPts.Length; i++)
            {
                prevPts[i] = new Vector3D(avgBoomPts[i]);
            }
        }

        // If we failed to converge, then solution must either be returned with a warning, or else not returned
        if (!converge)
        {
            // If no iteration got below 1e-6, the caller receives default results: empty arrays
            // and an empty Results list.
            if (minDisplacement > errorTol)
            {
                return vg11PoseSolverResults;
            }
            else
            {
                (avgBoomPts, bestPts) = CopyPoseRes(bestResults);
            }
        }
        // Compute errors
        var diffs = new List<double[]>();
        var sphericalErrors = new List<double[]>();
        for (int targ = 0; targ < numView; targ++)
        {
            for (int view = 0; view < numTarg; view++)
            {
                // Only valid entries contribute. Each error is a fitted point minus the averaged
                // position of that target.
                if (valid[view, targ])
                {
                    diffs.Add((bestPts[view, targ] - avgBoomPts[view]).Values);
                    // Spherical errors are differences of the az/el/range components, taken in the
                    // same order as the Az, El and Rg labels below.
                    sphericalErrors.Add((bestPts[view, targ].ToAzElRange().Values).Subtract(avgBoomPts[view].ToAzElRange().Values));
                }
            }
        }

        vg11PoseSolverResults.CartesianErrors = new double[diffs.Count, 3];
        vg11PoseSolverResults.SphericalErrors = new double[diffs.Count, 3];
        for (int iix = 0; iix < diffs.Count; iix++)
        {
            vg11PoseSolverResults.CartesianErrors.SetRow(iix, diffs[iix]);
            vg11PoseSolverResults.SphericalErrors.SetRow(iix, sphericalErrors[iix]);
        }

        vg11PoseSolverResults.Distance3dErrors = new double[vg11PoseSolverResults.CartesianErrors.NumRows()];
        for (int iix = 0; iix < vg11PoseSolverResults.CartesianErrors.NumRows(); iix++)
        {
            // The 3D error is the Euclidean length of the XYZ residual. For example, (3, 4, 0)
            // gives 5.
            vg11PoseSolverResults.Distance3dErrors[iix] = new Vector3D(vg11PoseSolverResults.CartesianErrors.GetRow(iix)).Norm();
        }

        double[] cartStd = vg11PoseSolverResults.CartesianErrors.StandardDeviation();
        double[] sphericalStd = vg11PoseSolverResults.SphericalErrors.StandardDeviation();

        // The suffix keeps the front-sight-only statistics distinguishable from the all-poses
        // statistics when both lists are reported.
        var frontSightOnlyString = frontSightOnly ? "FrontSightOnly" : string.Empty;
        vg11PoseSolverResults.Results = new[]
        {
            ("PoseError3dStd" + frontSightOnlyString, vg11PoseSolverResults.Distance3dErrors.StandardDeviation()),
            ("PoseErrorXStd" + frontSightOnlyString, cartStd[0]),
            ("PoseErrorYStd" + frontSightOnlyString, cartStd[1]),
            ("PoseErrorZStd" + frontSightOnlyString, cartStd[2]),
            ("PoseErrorAzStd" + frontSightOnlyString, sphericalStd[0]),
            ("PoseErrorElStd" + frontSightOnlyString, sphericalStd[1]),
            ("PoseErrorRgStd" + frontSightOnlyString, sphericalStd[2]),
        };
        return vg11PoseSolverResults;
    }

    private static (Vector3D[] StationPts,
  Vector3D[,] TrackerTargetPts) CopyPoseRes((Vector3D[] StationPts, Vector3D[,] TrackerTargetPts) res)
    {
        var copy1 = new Vector3D[res.StationPts.Length];
        for (int i = 0; i < res.StationPts.Length; i++)
        {
            copy1[i] = new Vector3D(res.StationPts[i]);
        }

        var copy2 = new Vector3D[res.TrackerTargetPts.NumRows(), res.TrackerTargetPts.NumCols()];
        for (int i = 0; i < res.TrackerTargetPts.NumRows(); i++)
        {
            for (int j = 0; j < res.TrackerTargetPts.NumCols(); j++)
            {
                copy2[i, j] = new Vector3D(res.TrackerTargetPts[i, j]);
            }
        }

        return (copy1, copy2);
    }
    /// <summary>
    /// selects which column to be the nominal view in the matrix.
    /// </summary>
    /// <param name="valid"> matrix of which targets to include </param>
    /// <returns> column index to be the nominal view </returns>
    private static int SelectNomView(bool[,] valid)
    {
        var vg11PoseSolverResults = -1;
        var invalidCountList = new List<int>();
        for (var j = 0; j < valid.NumCols(); j++)
        {
            // Stops at the first column with no invalid entries. Until then, one count is added
            // per column, so a list index equals a column index.
            if (valid.GetCol(j).Any(b => !b))
            {
                invalidCountList.Add(valid.GetCol(j).Count(b => !b));
            }
            else
            {
                vg11PoseSolverResults = j;
                break;
            }
        }

        // IndexOf returns the first minimum, so ties go to the lowest column. Min throws if valid
        // has no columns.
        return vg11PoseSolverResults != -1 ? vg11PoseSolverResults : invalidCountList.ToList().IndexOf(invalidCountList.Min());
    }
    /// <summary>
    /// Does the math to update poses in the stability test.
    /// </summary>
    /// <param name="data"> A set of points to be transformed. </param>
    /// <param name="valid"> matrix of which targets to include </param>
    /// /// <param name="nomData"> A set of points to used as reference for data's transformations </param>
    /// /// <param name="nomValid"> matrix of which targets to include on nomData</param>
    /// /// <param name="poseArray"> Array of transformations </param>
    /// /// <param name="skipView"> view to skip transforms</param>
    /// <returns> averaged pionts, and matrix of sets of tranformed targets</returns>
    private static (Vector3D[] AvgBoomPts, Vector3D[,] TransformedTargs) UpdatePoses(Vector3D[,] data,
        bool[,] valid, Vector3D[] nomData, bool[] nomValid, Transform3D[] poseArray,
        bool frontSightOnly, int skipView = -1)
    {
        int numTargs = data.NumRows();
        int numView = data.NumCols();

        var transformedTargs = new Vector3D[numTargs, numView];
        for (var i = 0; i < numTargs; i++)
        {
            for (var j = 0; j < numView; j++)
            {
                transformedTargs[i, j] = new Vector3D(data[i, j]);
            }
        }
        for (var j = 0; j < numView; j++)
        {
            // Update transform unless data should be skipped
            if (j != skipView)
            {
                // Views below the point threshold keep their previous pose, and their raw
                // coordinates stay in transformedTargs.
                if (valid.GetCol(j).Count(b => b) >= (frontSightOnly ? 3 : 6))
                {
                    Vector3D[] col = data.GetCol(j);
                    (Vector3D[] measValid, Vector3D[] nomValidJ) = GetValidPoints(col, valid.GetCol(j), nomData, nomValid);
                    // The previous pose for this view is passed to the least-squares fit together
                    // with the paired measured and nominal points.
                    var lsq = new LeastSquaresTransform(measValid, nomValidJ, poseArray[j]);
                    poseArray[j] = lsq.Transform;
                    transformedTargs.SetCol(j, col.Select((m, _) => lsq.Transform * m).ToArray());
                }
            }
        }

        return (ComputeAveragePoints(transformedTargs, valid, frontSightOnly), transformedTargs);
    }
    /// <summary>
    /// Computes the average of the Vector3D points of all targets for all views.
    /// </summary>
    /// <remarks>
    /// Each row represents a single target across all views.
    /// Each column represents a all the targets for a single view.
    /// We then average across each row, for all the targets of a single view, therefore we get the position of every target relative to the instrument for a given view.
    /// </remarks>
    /// <param name="data">The position of the targets, column for each view.</param>
    /// <param name="valid">Rows are targets, columns are views.</param>
    /// <param name="frontSightOnly">T if there are only front sights.</param>
    /// <returns>Position of the targets in space.</returns>
    private static Vector3D[] ComputeAveragePoints(Vector3D[,] data, bool[,] valid, bool frontSightOnly)
    {
        var numTargs = data.NumRows();
        // With back sights, the second half of the rows mirrors the first half.
        var halfTargs = frontSightOnly ? numTargs : numTargs / 2;
        Vector3D[] vg11PoseSolverResults = new Vector3D[numTargs];
        for (var i = 0; i < halfTargs; i++)
        {
            List<Vector3D> cat = frontSightOnly ?
                GetValidPoints(data.GetRow(i), valid.GetRow(i)) :
                GetValidPoints(data.GetRow(i), data.GetRow(i + halfTargs), valid.GetRow(i));
            // Throws through GetValidPoints if a target has no valid point in any view.
            vg11PoseSolverResults[i] = cat.Average();
            if (!frontSightOnly)
            {
                vg11PoseSolverResults[i + halfTargs] = cat.Average();
            }
        }
        return vg11PoseSolverResults;
    }
    /// <summary>
    /// Returns the Vector3D points where valid returns true for all the targets. 
    /// </summary>
    /// <param name="front"> An array of Vector3D points </param>
    /// <param name="valid"> An array of bools marking which points are valid </param>
    /// <returns> A list of valid Vector3D points</returns>
    private static List<Vector3D> GetValidPoints(Vector3D[] front, bool[] valid)
    {
        List<Vector3D> vg11PoseSolverResults = front.Where((_, i) => valid[i]).ToList();
        if (vg11PoseSolverResults.Count != 0)
        {
            return vg11PoseSolverResults;
        }

        throw new CalibrationSolverException("pose solver has target with no valid points");
    }

    /// <summary>
    /// Returns the Vector3D points where valid returns true for all the targets. 
    /// </summary>
    /// <param name="front"> An array of Vector3D points </param>
    /// <param name="back"> An array of Vector3D points </param>
    /// <param name="valid"> An array of bools marking which points are valid </param>
    /// <returns> A list of valid Vector3D points</returns>
    private static List<Vector3D> GetValidPoints(Vector3D[] front, Vector3D[] back, bool[] valid)
    {
        List<Vector3D> vg11PoseSolverResults = front.Where((_, i) => valid[i]).ToList();
        vg11PoseSolverResults.AddRange(back.Where((_, i) => valid[i]).ToList());
        if (vg11PoseSolverResults.Count != 0)
        {
            return vg11PoseSolverResults;
        }

        throw new CalibrationSolverException("pose solver has target with no valid points");
    }
    /// <summary>
    /// Gets the valid points for each input array 
    /// </summary>
    /// <param name="measData"> Measured Vector 3d points </param>
    /// <param name="valid"> Array of valid targets </param>
    /// <param name="nomData"> Vector3d points of the reference </param>
    /// /// <param name="nomValid"> Array of valid reference targets </param>
    /// <returns> Measured points that line up with reference </returns>
    private static (Vector3D[] MeasData, Vector3D[] nomData) GetValidPoints(Vector3D[] measData, bool[] valid, Vector3D[] nomData, bool[] nomValid)
    {
        // Keeps only indices valid in both arrays, so the two outputs stay paired element by
        // element.
        return (measData.Where((_, i) => valid[i] && nomValid[i]).ToArray(), nomData.Where((_, i) => valid[i] && nomValid[i]).ToArray());
    }
}
