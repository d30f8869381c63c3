/*
 * Contract for a named plug-in that executes against a toolkit context.
 */
namespace AlbeNex.LR.ToolkitUI
{
    internal interface IToolkitPlugIn
    {
        string Name { get; }

        void Execute( IToolkitContext context );
    }
}
