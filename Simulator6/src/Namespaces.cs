// Namespaces that files of this assembly import (using directives) without using a type from
// them; no part declares them. A namespace only exists through a type it holds, so each holds one
// empty marker class.

namespace AlbeNex.LR.Comm.InspectionPlan
{
    internal static class NamespaceDoc { }
}

namespace AlbeNex.LR.Comm.ResultElements
{
    internal static class NamespaceDoc { }
}
