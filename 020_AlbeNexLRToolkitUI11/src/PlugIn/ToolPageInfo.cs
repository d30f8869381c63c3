namespace AlbeNex.LR.ToolkitUI11.PlugIn;

using System;

/// <summary>
/// ViewModelInterface is optional and may be null. ViewModelIsSingleton defaults to false.
/// </summary>
internal class ToolPageInfo(Type vm, Type v, bool vmIsSingleton = false, Type? vmInterfaceType = null)
{
    public Type ViewModel { get; } = vm;

    public Type View { get; } = v;

    public bool ViewModelIsSingleton { get; } = vmIsSingleton;

    public Type? ViewModelInterface { get; } = vmInterfaceType;
}
