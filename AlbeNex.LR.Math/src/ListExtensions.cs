/*
 * Computes the arithmetic mean and the root mean square of a list of doubles. Each public method
 * returns 0 for an empty list and otherwise hands the whole list to a private overload that works
 * over the range [start, end).
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlbeNex.LR.MathLib
{
    static class ListExtensions
    {
        public  static double Mean(this List<double> values)
        {
            // The empty-list guard matters because the range overload divides by the count, and
            // 0/0 would give NaN.
            return values.Count == 0 ? 0 : Mean(values, 0, values.Count);
        }

        private static double Mean(this IList<double> values, int start, int end)
        {
            double s = 0;

            for (int i = start; i < end; i++)
                s += values[i];

            return s / (end - start);
        }

        public  static double RootMeanSquare(this List<double> values)
        {
            return values.Count == 0? 0 : RootMeanSquare(values, 0, values.Count);
        }

        private static double RootMeanSquare(this IList<double> values, int start, int end)
        {
            double sum = 0;

            for (int i = start; i < end; i++)
                sum += values[i] * values[i];

            // For example, {3, 4} gives a sum of squares of 25; dividing by 2 gives 12.5, whose
            // square root is about 3.54.
            return Math.Sqrt(sum / (end - start));
        }
        
    }
}
