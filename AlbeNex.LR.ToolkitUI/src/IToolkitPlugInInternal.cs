/*
 * Defines a single OnLoad hook that receives an IToolkitContext instance.
 */
namespace AlbeNex.LR.ToolkitUI
{
    internal interface IToolkitPlugInInternal
    {
        void OnLoad( IToolkitContext context );
    }
}
