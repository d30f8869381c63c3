/*
 * Immutable pairing of a display name, the control type to show and the view model that supplies
 * the settings for one motion scan choice.
 */
using System;

namespace AlbeNex.LR.ToolkitUI11.ViewModels;

using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;

internal class MotionScanType
{
    public MotionScanType(string name, Type controlType, IMotionScanViewModel viewModel)
    {
        Name = name;
        ControlType = controlType;
        ViewModel = viewModel;
    }

    public string Name { get; }
    public Type ControlType { get; }
    public IMotionScanViewModel ViewModel { get; }
}
