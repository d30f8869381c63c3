/*
 * Creates an action by its class name in this namespace, via reflection and a parameterless
 * constructor.
 */
using AlbeNex.LR.Controller.Actions;

namespace AlbeNex.LR.Controller5.Actions
{
    internal class ActionFactory : IActionFactory
    {
        public IAction Create(string actionType)
        {
            var typeName = "AlbeNex.LR.Controller5.Actions." + actionType;
            var type = System.Type.GetType(typeName);

            // The as cast yields null for a type not implementing IAction.
            return System.Activator.CreateInstance(type) as IAction;
        }
    }
}
