/*
 * Disposable source of ControllerWindowActivated events, each carrying the Controller concerned.
 */
using AlbeNex.LR.Comm11;

namespace AlbeNex.LR.LrAgentLib
{
internal interface IControllerWindowActivationSource : IDisposable
{
    event Action<Controller> ControllerWindowActivated;
}
}
