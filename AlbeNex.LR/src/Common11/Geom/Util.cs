/*
 * Small numeric helpers: tolerance comparison, a modulo that stays non-negative for positive
 * divisors, root-mean-square and root-sum-square, index of the extreme element, and lazy indices
 * of matching elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace AlbeNex.LR.Common11.Geom;

internal static class Util
{
    public static bool ApproxEq(this double a, double b, double epsilon = 1e-10)
    {
        return Math.Abs(a - b) <= epsilon;
    }

    public static int Mod(this int a, int b)
    {
        // C# % keeps the dividend's sign, so a negative remainder is shifted up by b: -1 mod 3
        // gives -1, then 2.
        var rem = a % b;

        return rem >= 0 ? rem : rem + b;
    }

    public static double Rms(this IEnumerable<double> a)
    {
        var arr = a as double[] ?? a.ToArray();
        // Empty input yields NaN here, whereas Rss returns 0 for an empty sequence.
        return arr.Length == 0 ? double.NaN : Math.Sqrt(arr.Select(v => v * v).Average());
    }

    public static double Rss(this IEnumerable<double> a)
    {
        return Math.Sqrt(a.Select(v => v * v).Sum());
    }

    public static int ArgMin(this IEnumerable<double> a)
    {
        return ArgMin(a, (d1, d2) => d1 < d2);
    }

    public static int ArgMin<T>(this IEnumerable<T> a, Func<T, T, bool> lessThan)
    {
        if (!a.Any())
            return -1;

        int ind = 0;
        var minV = a.First();
        int i = 1;
        foreach (var v in a.Skip(1))
        {
            // The strict comparison keeps the first of several equal extremes; an empty sequence
            // returns -1 instead of throwing.
            if (lessThan(v, minV))
            {
                ind = i;
                minV = v;
            }

            i++;
        }

        return ind;
    }

    public static int ArgMax(this IEnumerable<double> a)
    {
        return ArgMax(a, (d1, d2) => d1 > d2);
    }

    public static int ArgMax<T>(this IEnumerable<T> a, Func<T, T, bool> greaterThan)
    {
        if (!a.Any())
            return -1;

        int ind = 0;
        var maxV = a.First();
        int i = 1;
        foreach (var v in a.Skip(1))
        {
            if (greaterThan(v, maxV))
            {
                ind = i;
                maxV = v;
            }

            i++;
        }

        return ind;
    }

    public static IEnumerable<int> IndexWhere<T>(this IEnumerable<T> data, Func<T, bool> test)
    {
        int i = 0;
        // Indices are yielded lazily during enumeration and count every element, whether it
        // matches or not.
        foreach (var val in data)
        {
            if (test(val))
                yield return i;

            i++;
        }
    }
}
