/*
 * Exposes an ICollection<T> as an IReadOnlyCollection<T> by a direct cast, which throws
 * InvalidCastException if the type lacks that interface.
 */
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using System.Collections;
using System.Collections.Generic;

namespace AlbeNex.LR.GaugingEngine
{
    internal static class VS2010ExtensionHelpers
    {
        public static IReadOnlyCollection<T> AsReadOnlyCollection<T>(this ICollection<T> coll)
        {
            return (IReadOnlyCollection<T>)coll;
        }
    }
}
