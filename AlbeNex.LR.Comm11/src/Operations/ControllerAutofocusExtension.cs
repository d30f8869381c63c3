/*
 * Runs an autofocus on a controller by wrapping it in an AutofocusOperation and returning the
 * double its ExecuteAsync produces.
 */
using System.Threading.Tasks;

namespace AlbeNex.LR.Comm11.Operations
{
    internal static class ControllerAutofocusExtension
    {
        public static async Task<double> AutofocusAsync(this Controller controller)
        {
            // Issue command
            var autofocusOperation = new AutofocusOperation(controller);
            return await autofocusOperation.ExecuteAsync();
        }
    }
}
