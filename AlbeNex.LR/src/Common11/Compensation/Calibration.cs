using System.Collections.Generic;
using System.Linq;
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.Common11.Compensation;

/// <summary>
/// FlipData contains the matched reference points for the front and
/// back views that were used in a two view calibration solve
/// </summary>
internal readonly struct FlipData
{
    /// <param name="front">nx4 matrix containing [az, el, rg, ht] reference points for each azelr point</param>
    /// <param name="back">nx4 matrix containing matched [az,e,rg, ht] points from front liberating repeat</param>
    /// <param name="info">nx2 matrix giving the [view, ReferenceID] for the front measurements</param>
    /// <param name="valid">bool array of valid AzElRgHt point attributes (for liberating fails)</param>
    public FlipData(double[ , ] front, double[ , ] back, int[ , ] info, bool[] valid)
    {
        Front = front;
        Back = back;
        Info = info;
        Valid = valid;
    }

    public double[ , ] Front { get; }

    public double[ , ] Back { get; }

    public int[ , ] Info { get; }

    public bool[] Valid { get; }
}

/// <summary>
/// FrontData contains the reference points for the single view that were
/// used in a single view calibration solve
/// </summary>
internal readonly struct FrontData
{
    /// <param name="data">nx4 matrix containing [az, el, rg, ht] reference points for each azelr point</param>
    /// <param name="info">nx2 matrix giving the [view, ReferenceID] for the front measurements</param>
    /// <param name="valid">bool array of valid AzElRgHt point attributes (for liberating fails)</param>
    public FrontData(double[ , ] data, int[ , ] info, bool[] valid)
    {
        Data = data;
        Info = info;
        Valid = valid;
    }

    public double[ , ] Data { get; }

    public int[ , ] Info { get; }

    public bool[] Valid { get; }
}

/// <summary>
/// TruthData contains the reference points and cordinates for each view
/// </summary>
internal readonly struct TruthData
{
    /// <param name="data">nx4 matrix containing [az, el, rg, ht] reference points for each azelr point</param>
    /// <param name="info">nx2 matrix giving the [view, ReferenceID] for the front measurements</param>
    public TruthData(double[ , ] data, int[ , ] info)
    {
        Data = data;
        Info = info;
    }

    public TruthData() : this(new double[0, 0], new int[0, 0])
    {
    }

    public double[ , ] Data { get; }

    public int[ , ] Info { get; }
}

internal class AngleCalibrationData
{
    public AngleCalibrationData(AzElRangeQuality aerq, double headTemp, int id = -1)
    {
        _aerq = aerq;
        _headTemp = headTemp;
        Id = id;
    }

    private AzElRangeQuality _aerq;

    private double _headTemp;

    public double[] AzElRg => _aerq.Values;

    public double[] AzElRgHt => [_aerq.Az, _aerq.El, _aerq.Range, _headTemp];

    /// <summary>
    /// A target counts as valid only when its quality is strictly above 50.
    /// </summary>
    public bool Valid => _aerq.Quality > 50.0;

    public int Id { get; }
}

internal class AngleCalibrationView
{
    public AngleCalibrationView(List<AngleCalibrationData> targets)
    {
        Targets = targets;
    }

    public List<AngleCalibrationData> Targets { get; init; }
}

internal static class AngleCalibrationDataExtensions
{
    /// <summary>
    /// Every front view is assumed to have as many targets as the first one. The back list must
    /// match front view for view and target for target, because rows are paired by index.
    /// </summary>
    internal static FlipData ParseDataToMatrices(List<AngleCalibrationView> front,
        List<AngleCalibrationView> back)
    {
        int nTarget = front[0].Targets.Count;
        int nRef = front.Count * nTarget;

        double[,] frontData = new double[nRef, 4];
        double[,] backData = new double[nRef, 4];
        int[,] info = new int[nRef, 2];
        bool[] validData = new bool[nRef];

        // vn always equals j, so each view fills a contiguous block of nTarget rows. For example,
        // with 3 targets per view, view 2 fills rows 6 to 8.
        int vn = 0;
        for (int j = 0; j < front.Count; j++)
        {
            for (int i = 0; i < nTarget; i++)
            {
                Matrix.SetRow(frontData, vn * nTarget + i, front[j].Targets[i].AzElRgHt);
                Matrix.SetRow(backData, vn * nTarget + i, back[j].Targets[i].AzElRgHt);
                Matrix.SetRow(info, vn * nTarget + i, [j, front[j].Targets[i].Id]);
                // A row is valid only when both its front and back measurements are valid.
                validData[vn * nTarget + i] = front[j].Targets[i].Valid && back[j].Targets[i].Valid;
            }

            vn++;
        }

        return new FlipData(frontData, backData, info, validData);
    }

    internal static FlipData SelectViews(this FlipData data, int[] viewNumbers)
    {
        return ExtractViews(data, viewNumbers);
    }

    internal static FlipData RemoveViews(this FlipData data, int[] viewNumbers)
    {
        return ExtractViews(data, viewNumbers, true);
    }

    private static FlipData ExtractViews(this FlipData data, int[] viewNumbers, bool removeViews = false)
    {
        // XOR with removeViews flips the match. Without it, rows whose view is in viewNumbers are
        // kept, and with it they are dropped. Row order is preserved.
        var inds = data.Info
            .GetCol(0)
            .Select((v, i) => (v, i))
            .Where(p => removeViews ^ viewNumbers.Contains(p.v))
            .Select(p => p.i)
            .ToArray();

        int n = inds.Length;
        // Throws rather than returning empty matrices when no rows are left.
        if (n == 0)
            throw new CalibrationSolverException("all data removed!");

        double[,] frontData = new double[n, 4];
        double[,] backData = new double[n, 4];
        int[,] info = new int[n, 2];
        bool[] validData = new bool[n];
        for (int i = 0; i < n; i++)
        {
            frontData.SetRow(i, data.Front.GetRow(inds[i]));
            backData.SetRow(i, data.Back.GetRow(inds[i]));
            info.SetRow(i, data.Info.GetRow(inds[i]));
            validData[i] = data.Valid[inds[i]];
        }

        return new FlipData(frontData, backData, info, validData);
    }

    internal static FrontData ParseDataToMatrix(this AngleCalibrationView data)
    {
        int n = data.Targets.Count;
        double[,] arr = new double[n, 4];
        int[,] info = new int[n, 2];
        bool[] valid = new bool[n];

        for (int i = 0; i < n; i++)
        {
            arr.SetRow(i, data.Targets[i].AzElRgHt);
            // A single view is always recorded as view 0.
            info.SetRow(i, [0, data.Targets[i].Id]);
            valid[i] = data.Targets[i].Valid;
        }

        return new FrontData(arr, info, valid);
    }

    internal static FrontData ConvertData(this FlipData data, bool keepValidReference = false)
    {
        // Front and Info are shared with the FlipData, not copied. Only Valid is copied unless
        // keepValidReference is set, so changing the validity flags then affects both.
        return new FrontData(data.Front, data.Info, keepValidReference ? data.Valid : data.Valid.Copy());
    }

    internal static TruthData ConvertToTruth(this FlipData data)
    {
        return new TruthData(data.Front, data.Info);
    }

    internal static TruthData ConvertToTruth(this FrontData data)
    {
        return new TruthData(data.Data, data.Info);
    }
}
