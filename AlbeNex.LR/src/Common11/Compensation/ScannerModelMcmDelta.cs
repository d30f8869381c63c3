using System;
using System.Linq;
using System.Reflection;

namespace AlbeNex.LR.Common11.Compensation;

/// <summary>
/// All properties with this attribute will be copied in the <see cref="ScannerModelMcmDelta.CopyFrom"/> method.
/// Purpose is to avoid forgetting to update the copy function if new params are added.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
internal class ScannerModelParamAttribute : Attribute
{
}

/// <summary>
/// The delta tfm for MCM.
/// </summary>
internal class ScannerModelMcmDelta
{
    [ScannerModelParam]
    public double A1
    {
        get;
        set;
    }

    [ScannerModelParam]
    public double A2
    {
        get;
        set;
    }

    [ScannerModelParam]
    public double A3
    {
        get;
        set;
    }

    [ScannerModelParam]
    public double D1
    {
        get;
        set;
    }

    [ScannerModelParam]
    public double Ax
    {
        get;
        set;
    }

    [ScannerModelParam]
    public double Ay
    {
        get;
        set;
    }

    [ScannerModelParam]
    public double X0
    {
        get;
        set;
    }

    [ScannerModelParam]
    public double Y0
    {
        get;
        set;
    }

    [ScannerModelParam]
    public double Az_AzC
    {
        get;
        set;
    }

    [ScannerModelParam]
    public double Az_AzS
    {
        get;
        set;
    }

    [ScannerModelParam]
    public double Az_2AzC
    {
        get;
        set;
    }

    [ScannerModelParam]
    public double Az_2AzS
    {
        get;
        set;
    }

    [ScannerModelParam]
    public double El_ElS
    {
        get;
        set;
    }

    [ScannerModelParam]
    public double El_ElC
    {
        get;
        set;
    }

    [ScannerModelParam]
    public double El_2AzC
    {
        get;
        set;
    }

    [ScannerModelParam]
    public double El_2AzS
    {
        get;
        set;
    }

    [ScannerModelParam]
    public double C_Minus
    {
        get;
        set;
    }

    /// <summary>
    /// Separate function from clone in case there is ever a reason to only copy/clone certain properties.
    /// Can also be more efficient if its method resetting existing dt instead of instantiating a new one.
    /// </summary>
    /// <param name="other">other dt whose values you want to copy</param>
    public void CopyFrom(ScannerModelMcmDelta other)
    {
        // Only public instance properties marked ScannerModelParam are copied. A new parameter
        // without the attribute is silently left out. A null other makes GetValue throw.
        foreach (PropertyInfo prop in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.GetCustomAttribute<ScannerModelParamAttribute>() != null))
        {
            // Values are doubles, so this is a plain value copy with no shared state between the
            // two objects.
            prop.SetValue(this, prop.GetValue(other));
        }
    }
}
