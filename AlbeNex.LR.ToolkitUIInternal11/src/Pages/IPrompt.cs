/*
 * Declares one asynchronous method whose task yields a true or false answer.
 */
using System.Threading.Tasks;

namespace AlbeNex.LR.ToolkitUIInternal11.Pages
{
    internal interface IPrompt
    {
        public Task<bool> PromptToContinue();
    }

}
