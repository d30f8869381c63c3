using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace AlbeNex.LR.Common11.Compensation;

/// <summary>
/// The scanner's geometric error model: axis offsets and tilts (D1, D2, X0, Y0, Ax, Ay), mirror
/// terms (A1, A2, A3 with their azimuth harmonics), encoder harmonics (Az_*, El_*), the elevation
/// polynomials of the front (_Plus) and back (_Minus) sight and temperature slopes (_s) about the
/// reference head temperature Tc. Angles are in radians, lengths in metres.
/// <see cref="Compensate(double, double[])"/> turns a raw az, el, range reading into a corrected one;
/// the calibration solvers fit the parameters by name. While an MCM delta is active its values are
/// added to the matching parameters.
/// </summary>
internal class ScannerModel
{
    private static readonly Dictionary<string, PropertyInfo> ParamProperties = typeof(ScannerModel)
        .GetProperties(BindingFlags.Instance | BindingFlags.Public)
        .Where(p => p.GetCustomAttribute<ScannerModelParamAttribute>() != null)
        .ToDictionary(p => p.Name);

    private ScannerModelMcmDelta? _mcmDelta;

    public ScannerModel()
    {
    }

    public ScannerModel(ScannerModel other)
    {
        CopyFrom(other);
    }

    [ScannerModelParam]
    public double Tc { get; set; }

    [ScannerModelParam]
    public double A1 { get; set; }

    [ScannerModelParam]
    public double A1_s { get; set; }

    [ScannerModelParam]
    public double A1_A1 { get; set; }

    [ScannerModelParam]
    public double A1_B1 { get; set; }

    [ScannerModelParam]
    public double A1_A2 { get; set; }

    [ScannerModelParam]
    public double A1_B2 { get; set; }

    [ScannerModelParam]
    public double A1_A2_s { get; set; }

    [ScannerModelParam]
    public double A1_B2_s { get; set; }

    [ScannerModelParam]
    public double A1_A3 { get; set; }

    [ScannerModelParam]
    public double A1_B3 { get; set; }

    [ScannerModelParam]
    public double A1_A4 { get; set; }

    [ScannerModelParam]
    public double A1_B4 { get; set; }

    [ScannerModelParam]
    public double A1_A5 { get; set; }

    [ScannerModelParam]
    public double A1_B5 { get; set; }

    [ScannerModelParam]
    public double A1_A6 { get; set; }

    [ScannerModelParam]
    public double A1_B6 { get; set; }

    [ScannerModelParam]
    public double A1_A7 { get; set; }

    [ScannerModelParam]
    public double A1_B7 { get; set; }

    [ScannerModelParam]
    public double A1_A8 { get; set; }

    [ScannerModelParam]
    public double A1_B8 { get; set; }

    [ScannerModelParam]
    public double A1_A9 { get; set; }

    [ScannerModelParam]
    public double A1_B9 { get; set; }

    [ScannerModelParam]
    public double A2 { get; set; }

    [ScannerModelParam]
    public double A2_s { get; set; }

    [ScannerModelParam]
    public double A2_A3 { get; set; }

    [ScannerModelParam]
    public double A2_B3 { get; set; }

    [ScannerModelParam]
    public double A2_A5 { get; set; }

    [ScannerModelParam]
    public double A2_B5 { get; set; }

    [ScannerModelParam]
    public double A2_A7 { get; set; }

    [ScannerModelParam]
    public double A2_B7 { get; set; }

    [ScannerModelParam]
    public double A2_A9 { get; set; }

    [ScannerModelParam]
    public double A2_B9 { get; set; }

    [ScannerModelParam]
    public double A3 { get; set; }

    [ScannerModelParam]
    public double A3_s { get; set; }

    [ScannerModelParam]
    public double A3_A1 { get; set; }

    [ScannerModelParam]
    public double A3_B1 { get; set; }

    [ScannerModelParam]
    public double A3_A2 { get; set; }

    [ScannerModelParam]
    public double A3_B2 { get; set; }

    [ScannerModelParam]
    public double A3_A2_s { get; set; }

    [ScannerModelParam]
    public double A3_B2_s { get; set; }

    [ScannerModelParam]
    public double A3_A3 { get; set; }

    [ScannerModelParam]
    public double A3_B3 { get; set; }

    [ScannerModelParam]
    public double A3_A4 { get; set; }

    [ScannerModelParam]
    public double A3_B4 { get; set; }

    [ScannerModelParam]
    public double A3_A5 { get; set; }

    [ScannerModelParam]
    public double A3_B5 { get; set; }

    [ScannerModelParam]
    public double A3_A6 { get; set; }

    [ScannerModelParam]
    public double A3_B6 { get; set; }

    [ScannerModelParam]
    public double A3_A7 { get; set; }

    [ScannerModelParam]
    public double A3_B7 { get; set; }

    [ScannerModelParam]
    public double A3_A8 { get; set; }

    [ScannerModelParam]
    public double A3_B8 { get; set; }

    [ScannerModelParam]
    public double A3_A9 { get; set; }

    [ScannerModelParam]
    public double A3_B9 { get; set; }

    [ScannerModelParam]
    public double Ax { get; set; }

    [ScannerModelParam]
    public double Ax_s { get; set; }

    [ScannerModelParam]
    public double Ay { get; set; }

    [ScannerModelParam]
    public double Ay_s { get; set; }

    [ScannerModelParam]
    public double D1 { get; set; }

    [ScannerModelParam]
    public double D2 { get; set; }

    [ScannerModelParam]
    public double D2_s { get; set; }

    [ScannerModelParam]
    public double D2_A1 { get; set; }

    [ScannerModelParam]
    public double D2_B1 { get; set; }

    [ScannerModelParam]
    public double X0 { get; set; }

    [ScannerModelParam]
    public double Y0 { get; set; }

    [ScannerModelParam]
    public double Az_AzC { get; set; }

    [ScannerModelParam]
    public double Az_AzS { get; set; }

    [ScannerModelParam]
    public double Az_AzC_s { get; set; }

    [ScannerModelParam]
    public double Az_AzS_s { get; set; }

    [ScannerModelParam]
    public double Az_2AzC { get; set; }

    [ScannerModelParam]
    public double Az_2AzS { get; set; }

    [ScannerModelParam]
    public double Az_3AzC { get; set; }

    [ScannerModelParam]
    public double Az_3AzS { get; set; }

    [ScannerModelParam]
    public double Az_4AzC { get; set; }

    [ScannerModelParam]
    public double Az_4AzS { get; set; }

    [ScannerModelParam]
    public double Az_5AzC { get; set; }

    [ScannerModelParam]
    public double Az_5AzS { get; set; }

    [ScannerModelParam]
    public double Az_6AzC { get; set; }

    [ScannerModelParam]
    public double Az_6AzS { get; set; }

    [ScannerModelParam]
    public double Az_7AzC { get; set; }

    [ScannerModelParam]
    public double Az_7AzS { get; set; }

    [ScannerModelParam]
    public double Az_8AzC { get; set; }

    [ScannerModelParam]
    public double Az_8AzS { get; set; }

    [ScannerModelParam]
    public double Az_9AzC { get; set; }

    [ScannerModelParam]
    public double Az_9AzS { get; set; }

    [ScannerModelParam]
    public double El_2AzC { get; set; }

    [ScannerModelParam]
    public double El_2AzS { get; set; }

    [ScannerModelParam]
    public double El_2AzC_s { get; set; }

    [ScannerModelParam]
    public double El_2AzS_s { get; set; }

    [ScannerModelParam]
    public double El_4AzC { get; set; }

    [ScannerModelParam]
    public double El_4AzS { get; set; }

    [ScannerModelParam]
    public double El_6AzC { get; set; }

    [ScannerModelParam]
    public double El_6AzS { get; set; }

    [ScannerModelParam]
    public double El_8AzC { get; set; }

    [ScannerModelParam]
    public double El_8AzS { get; set; }

    [ScannerModelParam]
    public double El_ElS { get; set; }

    [ScannerModelParam]
    public double El_ElC { get; set; }

    [ScannerModelParam]
    public double El_ElS_s { get; set; }

    [ScannerModelParam]
    public double El_ElC_s { get; set; }

    [ScannerModelParam]
    public double A_Plus { get; set; }

    [ScannerModelParam]
    public double B_Plus { get; set; }

    [ScannerModelParam]
    public double D_Plus { get; set; }

    [ScannerModelParam]
    public double A_Minus { get; set; }

    [ScannerModelParam]
    public double B_Minus { get; set; }

    [ScannerModelParam]
    public double C_Minus { get; set; }

    [ScannerModelParam]
    public double D_Minus { get; set; }

    /// <summary>
    /// Copies every parameter and the active MCM delta.
    /// </summary>
    public void CopyFrom(ScannerModel other)
    {
        foreach (var prop in ParamProperties.Values)
            prop.SetValue(this, prop.GetValue(other));

        if (other._mcmDelta == null)
        {
            _mcmDelta = null;
        }
        else
        {
            _mcmDelta = new ScannerModelMcmDelta();
            _mcmDelta.CopyFrom(other._mcmDelta);
        }
    }

    public double GetValue(string name) => (double)Property(name).GetValue(this)!;

    public void SetValue(string name, double value) => Property(name).SetValue(this, value);

    public void OffsetValue(string name, double offset) => SetValue(name, GetValue(name) + offset);

    public void SetValueFrom(string name, ScannerModel other) => SetValue(name, other.GetValue(name));

    /// <summary>
    /// Root of the summed squared differences of the named parameters.
    /// </summary>
    public double RssDiff(ScannerModel other, IEnumerable<string> names) =>
        Math.Sqrt(names.Sum(n => Math.Pow(GetValue(n) - other.GetValue(n), 2)));

    /// <summary>
    /// Largest absolute difference of the named parameters (0 for none).
    /// </summary>
    public double MaxAbsDiff(ScannerModel other, IEnumerable<string> names) =>
        names.Select(n => Math.Abs(GetValue(n) - other.GetValue(n))).DefaultIfEmpty(0.0).Max();

    /// <summary>
    /// Zeroes every parameter except the temperature slopes (_s) and the reference temperature Tc.
    /// </summary>
    public void ResetNonTempSlopeParameters()
    {
        foreach (var prop in ParamProperties.Values.Where(p => !p.Name.EndsWith("_s") && p.Name != nameof(Tc)))
            prop.SetValue(this, 0.0);
    }

    public ScannerModelMcmDelta? McmDelta => _mcmDelta;

    public void ActivateMcm(ScannerModelMcmDelta deltas)
    {
        _mcmDelta = new ScannerModelMcmDelta();
        _mcmDelta.CopyFrom(deltas);
    }

    public void DeactivateMcm()
    {
        _mcmDelta = null;
    }

    /// <summary>
    /// Compensates one row [az, el, range, head temperature]; returns the corrected [az, el, range]
    /// with the temperature taken relative to Tc.
    /// </summary>
    public double[] Compensate(double[] azElRgHt)
    {
        var aer = new[] { azElRgHt[0], azElRgHt[1], azElRgHt[2] };
        Compensate(azElRgHt.Length > 3 ? azElRgHt[3] - Tc : 0.0, aer);
        return aer;
    }

    /// <summary>
    /// Undoes <see cref="Compensate(double[])"/> for a corrected [az, el, range, ...] row at the given
    /// head temperature; elements after the third are copied unchanged.
    /// </summary>
    public double[] UnCompensate(double[] aer, double headTemperature)
    {
        var result = (double[])aer.Clone();
        var shortCalc = new[] { aer[0], aer[1], aer[2] };
        UnCompensate(headTemperature - Tc, shortCalc);
        Array.Copy(shortCalc, result, 3);
        return result;
    }

    /// <summary>
    /// Corrects [az, el, range] in place; dTemperature is the head temperature minus Tc. A range that
    /// is not positive leaves the reading as it is, because several terms divide by it.
    /// </summary>
    public void Compensate(double dTemperature, double[] aer)
    {
        var (delA, delE, delR) = Corrections(dTemperature, aer[0], aer[1], aer[2]);
        aer[0] += delA;
        aer[1] += delE;
        aer[2] += delR;
    }

    /// <summary>
    /// Inverse of <see cref="Compensate(double, double[])"/>, in place: finds the raw reading whose
    /// compensation gives aer, by fixed-point iteration (the corrections are small).
    /// </summary>
    public void UnCompensate(double dTemperature, double[] aer)
    {
        double az = aer[0], el = aer[1], rg = aer[2];
        double rawAz = az, rawEl = el, rawRg = rg;
        for (int i = 0; i < 50; i++)
        {
            var (delA, delE, delR) = Corrections(dTemperature, rawAz, rawEl, rawRg);
            double nAz = az - delA, nEl = el - delE, nRg = rg - delR;
            bool converged = Math.Abs(nAz - rawAz) < 1e-15 && Math.Abs(nEl - rawEl) < 1e-15 && Math.Abs(nRg - rawRg) < 1e-13;
            rawAz = nAz; rawEl = nEl; rawRg = nRg;
            if (converged)
                break;
        }

        aer[0] = rawAz;
        aer[1] = rawEl;
        aer[2] = rawRg;
    }

    /// <summary>
    /// Builds a model from a calibration export (a flat object keyed by config path, e.g.
    /// "DesktopSettings/Compensation/Scanner Model/A+"); parameters not in it stay zero.
    /// </summary>
    public static ScannerModel FromCalibration(JObject? calibration)
    {
        var model = new ScannerModel();
        if (calibration == null)
            return model;

        foreach (var name in ParamProperties.Keys)
        {
            if (calibration[CalibrationKey(name)] is JValue { Type: JTokenType.Float or JTokenType.Integer } value)
                model.SetValue(name, value.Value<double>());
        }

        return model;
    }

    /// <summary>
    /// The parameters as a calibration export, keyed like <see cref="FromCalibration"/> reads them.
    /// </summary>
    public JObject ToCalibration()
    {
        var calibration = new JObject();
        foreach (var name in ParamProperties.Keys)
            calibration[CalibrationKey(name)] = GetValue(name);
        return calibration;
    }

    private static string CalibrationKey(string name)
    {
        // Property names can't hold - or +, the config keys end in them.
        if (name.EndsWith("_Minus"))
            name = name[..^"_Minus".Length] + "-";
        else if (name.EndsWith("_Plus"))
            name = name[..^"_Plus".Length] + "+";
        return "DesktopSettings/Compensation/Scanner Model/" + name;
    }

    private static PropertyInfo Property(string name) =>
        ParamProperties.TryGetValue(name, out var prop)
            ? prop
            : throw new ArgumentException($"'{name}' is not a scanner model parameter", nameof(name));

    /// <summary>
    /// The corrections of azimuth, elevation and range for a raw reading.
    /// </summary>
    private (double delA, double delE, double delR) Corrections(double dH, double az, double el, double r)
    {
        if (!(r > 0))
            return (0.0, 0.0, 0.0);

        var mcm = _mcmDelta;
        var a1 = A1 + (mcm?.A1 ?? 0.0);
        var a2 = A2 + (mcm?.A2 ?? 0.0);
        var a3 = A3 + (mcm?.A3 ?? 0.0);
        var d1 = D1 + (mcm?.D1 ?? 0.0);
        var ax = Ax + (mcm?.Ax ?? 0.0);
        var ay = Ay + (mcm?.Ay ?? 0.0);
        var x0 = X0 + (mcm?.X0 ?? 0.0);
        var y0 = Y0 + (mcm?.Y0 ?? 0.0);
        var az_azc = Az_AzC + (mcm?.Az_AzC ?? 0.0);
        var az_azs = Az_AzS + (mcm?.Az_AzS ?? 0.0);
        var az_2azc = Az_2AzC + (mcm?.Az_2AzC ?? 0.0);
        var az_2azs = Az_2AzS + (mcm?.Az_2AzS ?? 0.0);
        var el_els = El_ElS + (mcm?.El_ElS ?? 0.0);
        var el_elc = El_ElC + (mcm?.El_ElC ?? 0.0);
        var el_2azc = El_2AzC + (mcm?.El_2AzC ?? 0.0);
        var el_2azs = El_2AzS + (mcm?.El_2AzS ?? 0.0);
        var c_minus = C_Minus + (mcm?.C_Minus ?? 0.0);

        double sA(int n) => Math.Sin(n * az);
        double cA(int n) => Math.Cos(n * az);

        // G is half the angle from the zenith; alpha is the elevation folded into the front sight.
        double g = (Math.PI / 2 - el) / 2;
        double sinG = Math.Sin(g), cosG = Math.Cos(g);
        double cosEl = Math.Cos(el);
        double alpha = cosEl >= 0 ? el : -Math.PI - el;
        // The back-sight (minus) polynomial changes sign with the sight.
        int sight = cosEl >= 0 ? 1 : -1;

        double ayMag = ay + Ay_s * dH + x0 / r;
        double axMag = ax + Ax_s * dH - y0 / r;
        double d2Mag = D2 + D2_s * dH + D2_A1 * sA(1) + D2_B1 * cA(1);

        double a1Mag = a1 + A1_s * dH
            + A1_A1 * sA(1) + A1_B1 * cA(1)
            + (A1_A2 + A1_A2_s * dH) * sA(2) + (A1_B2 + A1_B2_s * dH) * cA(2)
            + A1_A3 * sA(3) + A1_B3 * cA(3) + A1_A4 * sA(4) + A1_B4 * cA(4)
            + A1_A5 * sA(5) + A1_B5 * cA(5) + A1_A6 * sA(6) + A1_B6 * cA(6)
            + A1_A7 * sA(7) + A1_B7 * cA(7) + A1_A8 * sA(8) + A1_B8 * cA(8)
            + A1_A9 * sA(9) + A1_B9 * cA(9);
        double a2Mag = a2 + A2_s * dH
            + A2_A3 * sA(3) + A2_B3 * cA(3) + A2_A5 * sA(5) + A2_B5 * cA(5)
            + A2_A7 * sA(7) + A2_B7 * cA(7) + A2_A9 * sA(9) + A2_B9 * cA(9);
        double a3Mag = a3 + A3_s * dH
            + A3_A1 * sA(1) + A3_B1 * cA(1)
            + (A3_A2 + A3_A2_s * dH) * sA(2) + (A3_B2 + A3_B2_s * dH) * cA(2)
            + A3_A3 * sA(3) + A3_B3 * cA(3) + A3_A4 * sA(4) + A3_B4 * cA(4)
            + A3_A5 * sA(5) + A3_B5 * cA(5) + A3_A6 * sA(6) + A3_B6 * cA(6)
            + A3_A7 * sA(7) + A3_B7 * cA(7) + A3_A8 * sA(8) + A3_B8 * cA(8)
            + A3_A9 * sA(9) + A3_B9 * cA(9);

        double delR = d1 * cosEl + d2Mag * (2 * sinG - 1);

        double delA = (-2 * a1Mag * sinG * sinG + 2 * a3Mag * sinG - ayMag * sA(1) + axMag * cA(1)) / cosEl
            - ((az_azs + Az_AzS_s * dH) * sA(1) + (az_azc + Az_AzC_s * dH) * cA(1))
            + (az_2azs * sA(2) + az_2azc * cA(2))
            - (Az_3AzS * sA(3) + Az_3AzC * cA(3))
            + (Az_4AzS * sA(4) + Az_4AzC * cA(4))
            - (Az_5AzS * sA(5) + Az_5AzC * cA(5))
            + (Az_6AzS * sA(6) + Az_6AzC * cA(6))
            - (Az_7AzS * sA(7) + Az_7AzC * cA(7))
            + (Az_8AzS * sA(8) + Az_8AzC * cA(8))
            - (Az_9AzS * sA(9) + Az_9AzC * cA(9));

        double delE = -2 * a2Mag - 2 * d1 * cosG * cosG / r - 2 * d2Mag * cosG / r
            + ayMag * cA(1) + axMag * sA(1)
            - (el_2azs + El_2AzS_s * dH) * sA(2) - (el_2azc + El_2AzC_s * dH) * cA(2)
            - El_4AzS * sA(4) - El_4AzC * cA(4)
            - El_6AzS * sA(6) - El_6AzC * cA(6)
            - El_8AzS * sA(8) - El_8AzC * cA(8)
            - (el_els + El_ElS_s * dH) * sinG - (el_elc + El_ElC_s * dH) * cosG
            - A_Plus * alpha * alpha - B_Plus * alpha - D_Plus * alpha * alpha * alpha
            - sight * (A_Minus * alpha * alpha + B_Minus * alpha + c_minus + D_Minus * alpha * alpha * alpha);

        return (delA, delE, delR);
    }
}
