using AlbeNex.LR.Comm11;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;

namespace AlbeNex.LR.UI11.Contracts.Services;

/// <summary>Tracks the controllers of the application and which one has the focus.</summary>
internal interface IControllerMonitorService
{
    event EventHandler<DataEventArgs<Controller>>? ControllerAdded;
    event EventHandler<DataEventArgs<Controller>>? ControllerRemoved;
    event EventHandler<ValueChangedEventArgs<Controller>>? FocusedControllerChanging;
    event EventHandler<ValueChangedEventArgs<Controller>>? FocusedControllerChanged;

    Controller? FocusedController { get; set; }

    void AddControllerInstance(Controller controller);

    void RemoveControllerInstance(Controller controller);

    Controller GetAvailableController();
}

/// <summary>The controller that the view models of a UI scope work on.</summary>
internal interface IControllerContext
{
    Controller Controller { get; }
}
