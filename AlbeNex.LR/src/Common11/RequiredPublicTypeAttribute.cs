/*
 * Marks a class, struct or enum with a reason string kept in Reason; it can be applied once per
 * type and derived types do not inherit it.
 */
using System;

namespace AlbeNex.LR.Common11
{
    [AttributeUsage(AttributeTargets.Class |
                    AttributeTargets.Struct |
                    AttributeTargets.Enum,
                    AllowMultiple = false,
                    Inherited = false)]
    internal sealed class RequiredPublicTypeAttribute : Attribute
    {
        public RequiredPublicTypeAttribute(string reason)
        {
            this.Reason = reason;
        }

        public string Reason
        {
            get;
        }
    }
}
