/*
 * Builds an action from its bare class name by prefixing this namespace and calling its
 * parameterless constructor.
 */
using System;
using AlbeNex.LR.Controller.Actions;

namespace AlbeNex.LR.Controller6.Actions
{
    class ActionFactory : IActionFactory
    {
        public IAction Create(string actionType)
        {
            return Activator.CreateInstance(Type.GetType("AlbeNex.LR.Controller6.Actions." + actionType)) as IAction;
        }
    }
}
