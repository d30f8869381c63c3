/*
 * Provides the controller and connection creation used by ConnectionManager's default constructor.
 * MonitorControllerFactory creates a controller and registers it with the app's controller monitor
 * service, and it unregisters the controller on release. LrConnectionFactory gives each new
 * LrConnection a fresh controller from that factory along with the release method as a callback.
 */
using Microsoft.Extensions.DependencyInjection;
using AlbeNex.LR.Api.Grpc;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.UI11;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Services.KeyHooks;

namespace AlbeNex.LR.LrAgentLib;

internal sealed class MonitorControllerFactory : IControllerFactory
{
    /// <summary>
    /// Shared instance used by ConnectionManager's default constructor.
    /// </summary>
    public static MonitorControllerFactory Instance { get; } = new();

    /// <summary>
    /// This is resolved when the singleton is first constructed, so Lib.Services must already be
    /// set up by then.
    /// </summary>
    private readonly IControllerMonitorService _controllerMonitor =
        Lib.Services.GetRequiredService<IControllerMonitorService>();

    public Controller CreateController()
    {
        var controller = new Controller();
        _controllerMonitor.AddControllerInstance(controller);
        return controller;
    }

    public void ReleaseController(Controller controller)
    {
        _controllerMonitor.RemoveControllerInstance(controller);
    }
}

internal sealed class LrConnectionFactory : ILrConnectionFactory
{
    private IControllerFactory _controllerFactory;

    public LrConnectionFactory(IControllerFactory controllerFactory)
    {
        _controllerFactory = controllerFactory;
    }

    public LrConnection Create(string address, string client, LrConnectionType connectionType)
    {
        // A new controller is created for every connection, and the release callback is passed
        // along so the connection can hand that controller back.
        return new LrConnection(
            address,
            client,
            connectionType,
            _controllerFactory.CreateController(),
            _controllerFactory.ReleaseController);
    }
}
