/*
 * Reads a JSON token as a double: integer and float tokens give their value, other token types
 * NaN, and a null token 0.
 */
using System;
using Newtonsoft.Json.Linq;

namespace AlbeNex.LR.Common11.Utils;

/// <summary>
/// Json extensions.
/// </summary>
internal static class JsonExtensions
{
    public static double ParseDoubleOrNan(this JToken? j)
    {
        if (j == null)
            return default;
        return j.Type is JTokenType.Integer or JTokenType.Float ? j.Value<double>() : double.NaN;
    }
}
