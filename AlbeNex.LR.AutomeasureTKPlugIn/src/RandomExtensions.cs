#region Using Directives
using System;
using Random = System.Random;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
#endregion

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
  internal static class RandomExtensions
  {
    /// <summary>
    /// Returns a random number on a normal distribution.
    /// https://en.wikipedia.org/wiki/Box%E2%80%93Muller_transform
    /// </summary>
    /// <param name="r">This instance.</param>
    /// <param name="mu">Mean value.</param>
    /// <param name="sigma">Standard deviation.</param>
    public static double NextGaussian(this Random r, double mu = 0, double sigma = 1)
    {
      var u1 = r.NextDouble();
      var u2 = r.NextDouble();

      // Box-Muller using only the sine term; the cosine partner is discarded. Scaling and shifting
      // follow, e.g. mu 10, sigma 2 and a standard value of 1.5 give 13.
      var randStdNormal = Math.Sqrt(-2.0 * Math.Log(u1)) *
                           Math.Sin(2.0 * Math.PI * u2);

      return mu + sigma * randStdNormal;
    }

    /// <summary>
    /// Inverse CDF of a triangular distribution on [a, b] with mode c. Requires a &lt; b and a
    /// &lt;= c &lt;= b.
    /// </summary>
    public static double NextTriangular(this Random r, double a, double b, double c)
    {
      double x = r.NextDouble();
      // The threshold is the CDF at the mode, e.g. a 0, b 10, c 2 gives 0.2.
      if (x < ((c - a) / (b - a)))
      {
        return a + Math.Sqrt(x * (b - a) * (c - a));
      }
      else
      {
        return b - Math.Sqrt((1 - x) * (b - a) * (b - c));
      }
    }

    public static bool NextBoolean(this Random r)
    {
      return r.Next(2) > 0;
    }

    /// <summary>
    /// Shuffles the elements of the specified list into a random order using the Fisher-Yates shuffle algorithm.
    /// </summary>
    /// 
    /// <param name="r">The random number generator to use when shuffling.</param>
    /// <param name="list">The list of objects to shuffle.</param>
    /// 
    /// <remarks>
    /// The Fisher-Yates shuffle algorithm is described in the following article: http://en.wikipedia.org/wiki/Fisher-Yates_shuffle
    /// </remarks>
    public static void Shuffle(this Random r, IList list)
    {
      for (int i = 0; i < list.Count; i++)
      {
        int j = r.Next(0, i + 1);

        object temp = list[j];

        list[j] = list[i];

        list[i] = temp;
      }
    }

    /// <summary>
    /// Returns k distinct values from 1 to n, in draw order. Requires k &lt;= n.
    /// </summary>
    public static int[] Permutation(this Random rand, int n, int k)
    {
      List<int> sample = new List<int>();
      SortedSet<int> choice = new SortedSet<int>();
      for (int i = 0; i < k; ++i)
      {
        int c = rand.Next(1, n + 1 - i);

        // Maps the draw to the c-th unused value. Walking the chosen values in ascending order
        // bumps c past each one at or below it, e.g. chosen {2,3} and c 2 give 4.
        foreach (int idx in choice)
        {
          if (c >= idx) ++c;
        }
        sample.Add(c);
        choice.Add(c);
      }
      return sample.ToArray();
    }
  }
}
