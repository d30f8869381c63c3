namespace AlbeNex.LR.Geom11
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading.Tasks;

    internal partial class Tsp2Opt<T>
    {
        /// <summary>
        /// Orders the nodes for the cheapest path from startingNode through all of them (2-opt: keep
        /// reversing route segments while that lowers the cost), within the time limit. Returns the
        /// visiting order as indices into nodes.
        /// </summary>
        public int[] Optimize(List<T> nodes, T startingNode, out double originalCost, out double optimizedCost)
        {
            _nodes = nodes;
            _startingNode = startingNode;
            var route = Enumerable.Range(0, nodes.Count).ToArray();
            if (nodes.Count == 0)
            {
                originalCost = optimizedCost = 0.0;
                return route;
            }

            ConstructCostGraph();
            var cost = CalculateRouteCost(route);
            originalCost = cost;

            var watch = Stopwatch.StartNew();
            bool improved = true;
            while (improved && watch.Elapsed < _maxTime)
            {
                improved = false;
                for (int i = 0; i < route.Length - 1 && watch.Elapsed < _maxTime; i++)
                {
                    // The candidate swaps for this i are costed in parallel; the best one is taken.
                    var best = (cost: cost, k: -1);
                    var gate = new object();
                    var current = cost;
                    var snapshot = route;
                    Parallel.For(i + 1, route.Length, k =>
                    {
                        var c = CalculateSwappedRouteCost(snapshot, current, i, k);
                        lock (gate)
                        {
                            if (c < best.cost - 1e-12)
                                best = (c, k);
                        }
                    });

                    if (best.k >= 0)
                    {
                        Swap2OptInPlace(route, i, best.k);
                        cost = best.cost;
                        improved = true;
                    }
                }
            }

            optimizedCost = CalculateRouteCost(route);
            _log.Debug($"Tsp2Opt: cost {originalCost} -> {optimizedCost} for {nodes.Count} nodes in {watch.ElapsedMilliseconds} ms");
            return route;
        }
    }
}
