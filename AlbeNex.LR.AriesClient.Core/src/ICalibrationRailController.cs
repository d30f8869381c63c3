/*
 * Contract shared by the hardware controller and the simulator: connection control, speed,
 * relative moves, homing reset and status events, plus locking from ILockable. Each command takes
 * an optional lock argument that is null by default.
 */
using System.Net;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Comm11.Utils;

namespace AlbeNex.LR.AriesClient.Core {
    interface ICalibrationRailController : ILockable {
        bool Connected { get; }
        bool Connect(IPAddress address, ILrLock lck = null);
        bool Connect(string address, ILrLock lck = null);
        bool Disconnect(ILrLock lck = null);
        bool SetMoveVelocity(double velocity, ILrLock lck = null);
        /// <param name="millimeters">target distance in mm to travel (relative move)</param>
        bool Move(double millimeters, ILrLock lck = null);
        /// <summary>
        /// The default speeds match those that AriesController's Reset passes on for its
        /// rail-length moves and home-offset move.
        /// </summary>
        bool Reset(double resetVelocity = 175, double homeOffsetVelocity = 50, ILrLock lck = null);
        event System.EventHandler<DataEventArgs<string>> OnStatusUpdate;

    }
}
