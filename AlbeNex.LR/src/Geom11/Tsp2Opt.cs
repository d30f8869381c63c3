namespace AlbeNex.LR.Geom11
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading.Tasks;
    using AlbeNex.LR.Common11;

    /// <summary>
    /// Class to solve the 2-opt Traveling Salesman Path Problem as a multi-threaded parallel-loop.
    /// </summary>
    /// https://en.wikibooks.org/wiki/Algorithm_Implementation/Miscellaneous/Travelling_Salesman_Problem
    internal partial class Tsp2Opt<T>
    {
        private readonly ILog _log = LogManager.GetLogger("Tsp2Opt");
        private readonly Func<T, T, double> _costFunction;
        private readonly TimeSpan _maxTime;

        private T _startingNode;
        private double[,] _costs;

        private List<T> _nodes = new List<T>();

        public Tsp2Opt(Func<T, T, double> costFunction, TimeSpan? maxTime = null)
        {
            _maxTime = maxTime ?? TimeSpan.MaxValue;
            _costFunction = costFunction;
        }

        private double CalculateRouteCost(int[] route)
        {
            var initialCost = 0.0;

            // Without a starting node, the route cost counts only the links between nodes in the
            // route.
            if (_startingNode != null)
            {
                // Use starting node if it was specified
                initialCost = _costFunction(_startingNode, _nodes[route[0]]);
            }

            // Loop over all points and add up cost
            for (var n = 1; n < route.Length; ++n)
            {
                var c = _costs[route[n - 1], route[n]];
                initialCost += c;
            }

            return initialCost;
        }

        private double CalculateSwappedRouteCost(int[] route, double initialCost, int i, int k)
        {
            // Calculate the initial cost for the 2 links being swapped
            var oldCost = (i == 0 ? (_startingNode != null ? _costFunction(_startingNode, _nodes[route[i]]) : 0.0) : _costs[route[i - 1], route[i]]) + (k < route.Length - 1 ? _costs[route[k], route[k + 1]] : 0.0);

            // Calculate the new cost for the 2 links being swapped
            var newCost = (i == 0 ? (_startingNode != null ? _costFunction(_startingNode, _nodes[route[k]]) : 0.0) : _costs[route[i - 1], route[k]]) + (k < route.Length - 1 ? _costs[route[i], route[k + 1]] : 0.0);

            // Reversing the segment also reverses the direction of each link inside it
            for (var n = i; n < k; n++)
            {
                oldCost += _costs[route[n], route[n + 1]];
                newCost += _costs[route[n + 1], route[n]];
            }

            // return the initialCost adjusted by the part that changed
            return initialCost - oldCost + newCost;
        }

        /// <summary>
        /// Extracted from the 2-opt function
        /// </summary>
        private static void Swap2OptInPlace(int[] route, int i, int k)
        {
            // The ends swap and move inward until they meet, which reverses the segment in place.
            // When i >= k, nothing changes.
            for (; k > i; i++, k--)
            {
                (route[i], route[k]) = (route[k], route[i]);
            }
        }

        /// <summary>
        /// This method will compute and populate <see cref="_costs"/> with the cost of making the transition from each link to each other link.
        /// </summary>
        private void ConstructCostGraph()
        {
            var N = _nodes.Count;
            // Costs are computed once for every ordered pair, so the cost function need not be
            // symmetric. Each parallel iteration fills only its own row.
            _costs = new double[N, N];

            Parallel.For(0, _nodes.Count, row =>
            {
                for (var col = 0; col < _nodes.Count; col++)
                {
                    _costs[row, col] = _costFunction(_nodes[row], _nodes[col]);
                }
            });
        }

        private void Debug_DumpCostGraph()
        {
            Trace.WriteLine($"Cost Graph ({_costs.GetLength(0)}x{_costs.GetLength(0)})");
            for (var i = 0; i < _costs.GetLength(0); i++)
            {
                var s = new System.Text.StringBuilder();
                for (var j = 0; j < _costs.GetLength(1); j++)
                {
                    s.Append(_costs[i, j]);
                    s.Append('\t');
                }

                Trace.WriteLine(s.ToString());
            }
        }
    }
}
