/*
 * Groups the operations a caller runs on a Controller it passes in: adding and removing
 * DeviceState change handlers, disconnecting it and disposing it.
 */
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Common11.Utils;

namespace AlbeNex.LR.LrAgentLib
{
internal interface IControllerLifecycle
{
    void SubscribeDeviceStateChanged(Controller controller,
        EventHandler<ValueChangedEventArgs<DeviceState>> handler);
    void UnsubscribeDeviceStateChanged(Controller controller,
        EventHandler<ValueChangedEventArgs<DeviceState>> handler);
    void Disconnect(Controller controller);
    void Dispose(Controller controller);
}
}
