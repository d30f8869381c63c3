namespace AlbeNex.LR.ToolkitUI11.PlugIn;

using System;

/// <summary>
/// A view model a toolkit registers with the host, with its page when it has one (View is null
/// for view models and services that have no page of their own). An instantiated view model is
/// registered as a singleton. ViewModelInterface is optional and may be null: when given, the type
/// is registered as that service interface instead of as itself.
/// </summary>
internal class ToolPageInfo(Type vm, Type? v = null, bool instantiated = false, Type? serviceInterface = null)
{
    public Type ViewModel { get; } = vm;

    public Type? View { get; } = v;

    public bool ViewModelIsSingleton { get; } = instantiated;

    public Type? ViewModelInterface { get; } = serviceInterface;
}
