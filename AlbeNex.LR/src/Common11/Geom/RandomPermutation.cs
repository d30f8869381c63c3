/*
 * Produces random orderings of 0..Size−1 by Fisher–Yates shuffling. First builds and shuffles a
 * new array, while Next reshuffles the caller's array in place and returns it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlbeNex.LR.Common11.Geom
{
    class RandomPermutation
    {
        readonly Random _rand;
        public RandomPermutation(int size, int seed = 0)
        {
            Size = size;
            // Seed 0 selects an unseeded Random, so only non-zero seeds repeat the same orderings.
            _rand = seed == 0 ? new Random() : new Random(seed);
        }

        public int Size { get; }

        public int[] First()
        {
            int[] a = Enumerable.Range(0, Size).ToArray();
            Shuffle(a);
            return a;
        }
        public int[] Next(int[] next)
        {
            Shuffle(next);
            return next;
        }

        void Shuffle(IList<int> array) {
            int n = array.Count;
            while (n > 1)
            {
                int k = _rand.Next(n--);
                (array[n], array[k]) = (array[k], array[n]);
            }
        }
    }

}
