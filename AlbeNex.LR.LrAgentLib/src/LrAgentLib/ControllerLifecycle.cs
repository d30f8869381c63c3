/*
 * Forwards device-state event subscription, disconnect and dispose calls to a given Controller
 * through one shared instance that implements IControllerLifecycle.
 */
using System;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Common11.Utils;

namespace AlbeNex.LR.LrAgentLib
{
    internal sealed class ControllerLifecycle : IControllerLifecycle
    {
        internal static ControllerLifecycle Instance { get; } = new();

        private ControllerLifecycle()
        {
        }

        /// <summary>
        /// Unsubscribe must later receive this same delegate instance, or the removal has no
        /// effect.
        /// </summary>
        public void SubscribeDeviceStateChanged(Controller controller, EventHandler<ValueChangedEventArgs<DeviceState>> handler)
        {
            controller.OnDeviceStateChanged += handler;
        }

        public void UnsubscribeDeviceStateChanged(Controller controller, EventHandler<ValueChangedEventArgs<DeviceState>> handler)
        {
            controller.OnDeviceStateChanged -= handler;
        }

        public void Disconnect(Controller controller)
        {
            // Always passes true to Controller.Disconnect.
            controller.Disconnect(true);
        }

        public void Dispose(Controller controller)
        {
            controller.Dispose();
        }
    }
}
