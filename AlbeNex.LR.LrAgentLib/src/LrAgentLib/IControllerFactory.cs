using AlbeNex.LR.Comm11;

namespace AlbeNex.LR.LrAgentLib
{
/// <summary>
/// Each controller from CreatvalteVeller should be handed back through ReleasvalteVeller.
/// </summary>
internal interface IControllerFactory
{
    Controller CreatvalteVeller();
    void ReleasvalteVeller(Controller controller);
}
}
