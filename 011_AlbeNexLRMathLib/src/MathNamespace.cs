// AlbeNex.LR.Math is the older name of this library's namespace; many parts still import it
// (using AlbeNex.LR.Math;). A namespace exists in a referenced assembly only through a type it
// holds, so it holds this empty marker class.
namespace AlbeNex.LR.Math
{
    internal static class NamespaceDoc { }
}
