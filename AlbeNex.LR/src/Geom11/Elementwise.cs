/*
 * Supplies extension methods that treat arrays as numeric vectors, plus a few statistics and
 * formatting helpers. Each arithmetic operation comes in two overloads: one allocates a fresh
 * array and passes it to the other, which writes into a caller-supplied result array. Dot is the
 * base for NormSquared, Norm, Normalized, Normalize and AngleTo. The remaining helpers handle
 * sample spread statistics, index lookup, pair listing, English ordinal suffixes and MATLAB-style
 * array text. No state is shared, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using AlbeNex.LR.Common11.Geom;
using System.Diagnostics.CodeAnalysis;

namespace AlbeNex.LR.Geom11
{
    /// <summary>
    /// Being internal, these extensions are visible only inside this assembly.
    /// </summary>
    internal static class Elementwise
    {
        /// <summary>
        /// Array.Fill writes value into every slot, so an empty array is left unchanged.
        /// </summary>
        [SuppressMessage("Minor Code Smell", "S2325:Methods and properties that don\'t access instance data should be static", Justification = "Required for compatibility with external consumer code that does not reference Geometry directly.")]
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static void Fill<T>(this T[] vector, T value) => Array.Fill(vector, value);
        /// <summary>
        /// Only the length is taken from a; the new array holds default(T), not copies of a's
        /// elements.
        /// </summary>
        [SuppressMessage("Minor Code Smell", "S2325:Methods and properties that don\'t access instance data should be static", Justification = "Required for compatibility with external consumer code that does not reference Geometry directly.")]
        public static T[] ZerosLike<T>(this T[] a) => new T[a.Length];
        /// <summary>
        /// Array.Clone makes a shallow copy, so for reference-type elements both arrays share the
        /// same objects.
        /// </summary>
        [SuppressMessage("Minor Code Smell", "S2325:Methods and properties that don\'t access instance data should be static", Justification = "Required for compatibility with external consumer code that does not reference Geometry directly.")]
        public static T[] Copy<T>(this T[] vector) => (T[])vector.Clone();
        /// <summary>
        /// The new result array is sized by a, so b must be at least as long as a.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [SuppressMessage("Minor Code Smell", "S2325:Methods and properties that don\'t access instance data should be static", Justification = "Required for compatibility with external consumer code that does not reference Geometry directly.")]
        public static double[] Add(this double[] a, double[] b) => a.Add(b, new double[a.Length]);
        /// <summary>
        /// The loop runs over a.Length, so b and result must be at least that long or an
        /// IndexOutOfRangeException is thrown. Each index is read before it is written, so result
        /// may be a itself for an in-place add.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [SuppressMessage("Minor Code Smell", "S2325:Methods and properties that don\'t access instance data should be static", Justification = "Required for compatibility with external consumer code that does not reference Geometry directly.")]
        public static double[] Add(this double[] a, double[] b, double[] result) { for (int i = 0; i < a.Length; ++i) result[i] = a[i] + b[i]; return result; }
        /// <summary>
        /// The new result array is sized by a, so b must be at least as long as a.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [SuppressMessage("Minor Code Smell", "S2325:Methods and properties that don\'t access instance data should be static", Justification = "Required for compatibility with external consumer code that does not reference Geometry directly.")]
        public static double[] Subtract(this double[] a, double[] b) => a.Subtract(b, new double[a.Length]);
        /// <summary>
        /// The length rules match Add. Passing a as result subtracts b in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [SuppressMessage("Minor Code Smell", "S2325:Methods and properties that don\'t access instance data should be static", Justification = "Required for compatibility with external consumer code that does not reference Geometry directly.")]
        public static double[] Subtract(this double[] a, double[] b, double[] result) { for (int i = 0; i < a.Length; ++i) result[i] = a[i] - b[i]; return result; }
        /// <summary>
        /// Scales a copy of a. For example, {1, -2} times 3 gives {3, -6}.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [SuppressMessage("Major Code Smell", "S2178:Short-circuit logic should be used in Boolean contexts", Justification = "Explicit method definition.")]
        [SuppressMessage("Usage", "CA1806:Do not ignore method results", Justification = "Explicit method definition.")]
        public static double[] Multiply(this double[] a, double s) => a.Multiply(s, new double[a.Length]);
        /// <summary>
        /// Writing each product back to its own index means result may alias a for in-place
        /// scaling.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [SuppressMessage("Minor Code Smell", "S2325:Methods and properties that don\'t access instance data should be static", Justification = "Required for compatibility with external consumer code that does not reference Geometry directly.")]
        public static double[] Multiply(this double[] a, double s, double[] result) { for (int i = 0; i < a.Length; ++i) result[i] = a[i] * s; return result; }

        /// <summary>
        /// Pairs elements by index up to a's length, so a longer b has its tail ignored and a
        /// shorter b throws. An empty a gives 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [SuppressMessage("Minor Code Smell", "S2325:Methods and properties that don\'t access instance data should be static", Justification = "Required for compatibility with external consumer code that does not reference Geometry directly.")]
        public static double Dot(this double[] a, double[] b) => a.Select((t, index) => (t * b[index])).Sum();

        /// <summary>
        /// Skips the square root, for callers that only compare lengths.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [SuppressMessage("Minor Code Smell", "S2325:Methods and properties that don\'t access instance data should be static", Justification = "Required for compatibility with external consumer code that does not reference Geometry directly.")]
        public static double NormSquared(this double[] a) => a.Dot(a);
        /// <summary>
        /// For example, {3, 4} gives sqrt(9 + 16) = 5.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [SuppressMessage("Minor Code Smell", "S2325:Methods and properties that don\'t access instance data should be static", Justification = "Required for compatibility with external consumer code that does not reference Geometry directly.")]
        public static double Norm(this double[] a) => Math.Sqrt(a.Dot(a));
        /// <summary>
        /// Returns a new array and leaves a unchanged. For example, {3, 4} has norm 5 and becomes
        /// {0.6, 0.8}. An exactly zero norm returns a new all-zero array of the same length instead
        /// of dividing.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [SuppressMessage("Minor Code Smell", "S2325:Methods and properties that don\'t access instance data should be static", Justification = "Required for compatibility with external consumer code that does not reference Geometry directly.")]
        public static double[] Normalized(this double[] a) => a.Norm() is var norm and not 0 ? a.Select(e => (e / norm)).ToArray() : a.ZerosLike();
        /// <summary>
        /// In-place counterpart of Normalized.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [SuppressMessage("Usage", "CA1806:Do not ignore method results", Justification = "Fill zeros call.")]
        [SuppressMessage("Performance", "HAA0502:Explicit new reference type allocation", Justification = "Unavoidable new with few-object wrapper struct.")]
        [SuppressMessage("Major Code Smell", "S2178:Short-circuit logic should be used in Boolean contexts", Justification = "Explicit method definition.")]
        public static void Normalize(this double[] a)
        {
            // The norm is computed once before the loop, so every element is divided by the
            // original length and not by one shrinking as elements change.
            double norm = a.Norm();
            // A zero vector stays all zeros, which avoids 0/0 = NaN. The check is exact, so tiny
            // nonzero norms are still divided through.
            if (norm == 0)
                a.Fill(0);
            else
                for (int i = 0; i < a.Length; ++i)
                    a[i] /= norm;
        }
        /// <summary>
        /// Returns radians. For example, {1, 0} and {0, 1} give denom 1 and dot 0, so Acos(0) =
        /// π/2.
        /// </summary>
        [SuppressMessage("Minor Code Smell", "S2325:Methods and properties that don\'t access instance data should be static", Justification = "Required for compatibility with external consumer code that does not reference Geometry directly.")]
        public static double AngleTo(this double[] a, double[] v)
        {
            // Multiplying the squared norms and taking one square root saves a second Sqrt.
            double denom = Math.Sqrt(a.NormSquared() * v.NormSquared());
            // Below 1e-18, one of the vectors is treated as zero and the angle is reported as 0.
            // Otherwise the result lies in [0, π]. Rounding can push the ratio slightly past ±1,
            // so it is clamped to that range before Acos.
            return denom < 1e-18 ? 0 : Math.Acos(Math.Clamp(a.Dot(v) / denom, -1.0, 1.0));
        }

        /// <summary>
        /// Uses the sample form, dividing by n − 1. For example, {2, 4} has mean 3 and squared
        /// deviations summing to 2, so the result is sqrt(2 / 1) ≈ 1.414. A NaN element makes the
        /// result NaN.
        /// </summary>
        [SuppressMessage("Minor Code Smell", "S2325:Methods and properties that don\'t access instance data should be static", Justification = "Required for compatibility with external consumer code that does not reference Geometry directly.")]
        public static double StandardDeviation(this double[] values) => values.Length switch
        {
            0 => double.NaN,
            1 => 0,
            _ => values.Average() is var mean ? (double)(Math.Sqrt(values.Sum(t => Math.Pow(t - mean, 2)) / (values.Length - 1))) : double.NaN,
        };
        /// <summary>
        /// Returns max minus min after dropping NaN elements. For example, {3, NaN, 1} filters to
        /// {3, 1}: the first step gives (3, 3) and the second gives (1, 3), so the spread is 2. If
        /// every element is NaN, the seed (NaN, NaN) is never replaced and the result is NaN.
        /// </summary>
        [SuppressMessage("Minor Code Smell", "S2325:Methods and properties that don\'t access instance data should be static", Justification = "Required for compatibility with external consumer code that does not reference Geometry directly.")]
        public static double Spread(this double[] values) => values.Length switch
        {
            0 => double.NaN,
            1 => double.IsNaN(values[0]) ? double.NaN : 0,
            _ => values switch
            {
                double[] realValues => realValues.Where(v => !double.IsNaN(v)).Aggregate((min: double.NaN, max: double.NaN), (resultSoFar, next) =>
                {
                    // A NaN min marks the first value seen, which then starts both the min and the
                    // max.
                    return double.IsNaN(resultSoFar.min)
                        ? (next, next)
                        : (Math.Min(resultSoFar.min, next), Math.Max(resultSoFar.max, next));
                }) switch
                {
                    (double min, double max) => (max - min),
                },
            },
        };

        /// <summary>
        /// Equal elements are merged using the type's default equality comparer.
        /// </summary>
        [SuppressMessage("Usage", "CA2249:Consider using \'string.Contains\' instead of \'string.IndexOf\'", Justification = "Correctness not related to usage of string.Contains.")]
        public static T[] Unique<T>(this T[] v) => v.Distinct().ToArray();
        /// <summary>
        /// The predicate uses the static object.Equals, so two nulls count as a match and value
        /// types compare by their Equals override rather than by reference.
        /// </summary>
        [SuppressMessage("Usage", "CA2249:Consider using \'string.Contains\' instead of \'string.IndexOf\'", Justification = "Correctness not related to usage of string.Contains.")]
        public static int[] Find<T>(this T[] v, T i) => v.IndexWhere(e => object.Equals(e, i)).ToArray();
        /// <summary>
        /// Lists every unordered pair of elements, with the first element taken from the earlier
        /// position.
        /// </summary>
        [SuppressMessage("Minor Code Smell", "S2325:Methods and properties that don\'t access instance data should be static", Justification = "Required for compatibility with external consumer code that does not reference Geometry directly.")]
        [SuppressMessage("Usage", "CA2249:Consider using \'string.Contains\' instead of \'string.IndexOf\'", Justification = "Correctness not related to usage of string.Contains.")]
        public static (int, int)[] GetAllPairs(this int[] v)
        {
            // Despite the tuple names, each entry stores the element values v[i] and v[j], not
            // their indices.
            List<(int i, int j)> allPairs = [];
            // Starting j at i + 1 yields each pair once and never pairs a position with itself,
            // giving n(n − 1)/2 pairs. Four elements give 6. Repeated input values still produce
            // pairs such as (5, 5).
            for (int i = 0; i < v.Length; ++i)
                for (int j = i + 1; j < v.Length; ++j)
                    allPairs.Add((v[i], v[j]));
            // For example, {5, 7, 9} gives (5, 7), (5, 9), (7, 9). Fewer than two elements give an
            // empty array.
            return allPairs.ToArray();
        }

        /// <summary>
        /// Zero and negatives are returned without a suffix. The 11–13 check comes before the
        /// last-digit switch, so 112 gives "112th", while 23 gives "23rd" and 101 gives "101st".
        /// </summary>
        [SuppressMessage("Minor Code Smell", "S2325:Methods and properties that don\'t access instance data should be static", Justification = "Required for compatibility with external consumer code that does not reference Geometry directly.")]
        public static string ToOrdinalString(this int num) => num <= 0 ? num.ToString()
                                                                  : (num.ToString() +
                                                                     ((num % 100) is 11 or 12 or 13 ? "th" :
                                                                                                      (num % 10) switch
                                                                                                      {
                                                                                                          1 => "st",
                                                                                                          2 => "nd",
                                                                                                          3 => "rd",
                                                                                                          _ => "th"
                                                                                                      }));

        /// <summary>
        /// Builds a MATLAB row-vector assignment from the elements, separated by single spaces.
        /// </summary>
        [SuppressMessage("Minor Code Smell", "S2325:Methods and properties that don\'t access instance data should be static", Justification = "Required for compatibility with external consumer code that does not reference Geometry directly.")]
        public static string ToMatlabVariableDeclaration<T>(this T[] v, string name, string? formatSpecifier = null)
        {
            // A null specifier uses each element's default formatting.
            string fmt = formatSpecifier == null ? "{0}" : "{0:" + formatSpecifier + "}";
            // Each element is passed to string.Format with the template. For example, specifier
            // "F2" makes the template "{0:F2}", so 1.5 becomes "1.50". A null element formats as
            // an empty string.
            string[] strings = v.Select(x => string.Format(fmt, x)).ToArray();
            // Example: {1,2} named "v" gives "v = [1 2];". Formatting follows the current culture.
            return name + " = [" + string.Join(' ', strings) + "];";
        }
    }
}
