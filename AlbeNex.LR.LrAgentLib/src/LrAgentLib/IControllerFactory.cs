/*
 * Creates Controller instances and takes them back through ReleaseController.
 */
using AlbeNex.LR.Comm11;

namespace AlbeNex.LR.LrAgentLib
{
internal interface IControllerFactory
{
    Controller CreateController();
    void ReleaseController(Controller controller);
}
}
