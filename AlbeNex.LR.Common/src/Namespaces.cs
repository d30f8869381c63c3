// Namespaces of this assembly that other parts import (using directives) without using a type from
// them. A namespace only exists in a referenced assembly through a type it holds, so each holds
// one empty marker class.

namespace AlbeNex.LR.Common.Util
{
    internal static class NamespaceDoc { }
}

namespace AlbeNex.LR.Common.Extensions
{
    internal static class NamespaceDoc { }
}

namespace AlbeNex.LR.Common.Utils
{
    internal static class NamespaceDoc { }
}

namespace AlbeNex.LR.Common.Utilities
{
    internal static class NamespaceDoc { }
}

namespace AlbeNex.LR.Common.IO
{
    internal static class NamespaceDoc { }
}

namespace AlbeNex.LR.Common.Console
{
    internal static class NamespaceDoc { }
}
