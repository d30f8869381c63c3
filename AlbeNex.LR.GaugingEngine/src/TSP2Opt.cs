/*
 * Orders a list of nodes to shorten an open path that leaves a given starting node, using 2-opt.
 * It builds an N×N cost table in parallel and starts from the input order. It then keeps reversing
 * a slice of the route whenever the cost change, computed from the slice's two boundary edges
 * alone, shows a gain. Optimize stores the nodes, starting node and table in fields that the cost
 * helpers read, so those helpers only work after Optimize has set them up. Registry flags can
 * bypass the search, and a wall-clock limit can end it early.
 */
using System;
using Random = System.Random;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection.Emit;
using System.Text;
using System.Threading.Tasks;
using AlbeNex.LR.Common;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// 2-Opt Travelling Salesmen Approximation, used to optimize simple traveling graphs (e.g. travel between targets optimized
    /// to reduce overall time)
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class TSP2Opt<T>
    {
        /// <summary>
        /// TimeSpan.MaxValue in seconds is so large that the search in practice runs until no swap
        /// helps.
        /// </summary>
        private TimeSpan _maxTime = TimeSpan.MaxValue;

        private List<T> _nodes = new List<T>();
        private Func<T, T, double> _costFunction;
        private T _startingNode;
        /// <summary>
        /// _costs[a, b] is the cost from node a to node b, indexed by node index rather than by
        /// route position.
        /// </summary>
        private double[,] _costs;

        private static ILog s_log;

        /// <summary>
        /// Determines cost of route (each edge of graph) (higher number means optimize more aggresively).
        /// </summary>
        /// <param name="costFunction">Cost edge cost function.</param>
        public TSP2Opt(Func<T, T, double> costFunction, TimeSpan? maxTime = null)
        {
            // A null maxTime means no practical time limit.
            _maxTime = maxTime ?? TimeSpan.MaxValue;
            // A null cost function throws the exception object returned by ExceptionHelper.Log for
            // the ArgumentNullException.
            _costFunction = costFunction ?? throw ExceptionHelper.Log(new ArgumentNullException("costFunction"), null, LogLevel.Error);
        }

        /// <summary>
        /// Assigns the shared logger once per closed generic type.
        /// </summary>
        static TSP2Opt()
        {
            if (s_log == null)
            {
                s_log = LogManager.GetLogger("TSP2Opt");
            }
        }

        /// <summary>
        /// Optimizes the given nodes given the statring node.
        /// </summary>
        /// <param name="nodes">The graph nodes.</param>
        /// <param name="startingNode">The starting node.</param>
        /// <param name="originalCost">The original cost of travel.</param>
        /// <param name="optimizedCost">The optimized cost.</param>
        /// <returns></returns>
        public int[] Optimize(List<T> nodes, T startingNode, out Double originalCost, out Double optimizedCost)
        {
			//Init
			PerfTimer timer = new PerfTimer(true);
			double timeout = _maxTime.TotalSeconds;

			// The empty, single-node and registry-bypass returns below all leave both costs at 0.
			originalCost = optimizedCost = 0;
			int N = nodes.Count;
            if(N == 0)
            {
                return null;
            }
            else if (N == 1)
            {
                return new int[] { 0 };
            }

            //skip optimization?  If yes, return original order.
            if(LRRegistry.GetRegValueBool("GESkipOptimize", false))
            {
                LogManager.GetLogger().Info("Skipping GE optimization because GESkipOptimize registry flag was set");
                // The identity order gives callers back the input order unchanged.
                return Enumerable.Range(0, N).ToArray();
            }

            //if random optimize, randomize the indicies
            if (LRRegistry.GetRegValueBool("GERandomOptimize", false))
            {
                LogManager.GetLogger().Info("GERandomOptimize Enabled");
                Random r = new Random();
                int[] working = Enumerable.Range(0, N).ToArray();
                // Steps ind0 through every position ten times and swaps each with a random
                // position, so N = 3 gives 30 swaps.
                for (int i = 0; i < N * 10; i++)
                {
                    int ind0 = i % N;
                    int ind1 = r.Next(0, N);
                    int tmp = working[ind0];
                    working[ind0] = working[ind1];
                    working[ind1] = tmp;
                }
                return working;
            }

            //basic inits
            originalCost = double.NaN;
            optimizedCost = double.NaN;
            if (nodes == null || nodes.Count == 0)
                return null;

            _nodes = nodes;
            _startingNode = startingNode;

            //construct cost graph
            timer.Start();
            ConstructCostGraph();
            double graphCompleteTime = timer.Query();
            // Guarantees about 5 s of search after the table is built. With a 3 s limit and a 1 s
            // build, 1 + 5 >= 3, so the limit becomes 6 s.
            if((graphCompleteTime + 5.0) >= timeout) //if graph construction is close to timeout, increase timeout
            {
                s_log.InfoFormat(String.Format("Constructing cost graph took {0}s...extending max allowable time from {1}s to {2}s to allow for some optimization to occur.", graphCompleteTime, timeout, graphCompleteTime + 5.0));
                System.Diagnostics.Trace.WriteLine(String.Format("Constructing cost graph took {0}s...extending max allowable time from {1}s to {2}s to allow for some optimization to occur.", graphCompleteTime, timeout, graphCompleteTime + 5.0));
                timeout = graphCompleteTime + 5.0;
            }
            
            System.Diagnostics.Trace.WriteLine(String.Format("Time to construct cost graph: {0}", graphCompleteTime));
            //init route (initial order)
            int[] bestRoute = new int[_nodes.Count];
            // The search starts from the input order, so the original cost reported is that of the
            // order the caller gave.
            for (int i = 0; i < bestRoute.Length; i++)
            {
                bestRoute[i] = i;
            }

            //Optimize the route
            double bestDistance = CalculateRouteCost(bestRoute);
            originalCost = bestDistance;

            bool foundImprovement = true;
            bool foundTimeout = false;
            // First-improvement 2-opt: every accepted swap is applied at once, and full passes
            // repeat until a pass finds no gain or time runs out.
            while (foundImprovement)
            {
                foundImprovement = false;

                for (int i = 0; i < _nodes.Count - 1; i++)
                {
                    for (int k = i + 1; k < _nodes.Count; k++)
                    {
                        // The candidate reverses route positions i through k; only the edges
                        // entering i and leaving k are re-priced.
                        double swappedDistance = CalculateSwappedRouteCost(bestRoute, bestDistance, i, k);
                        if (swappedDistance < bestDistance)
                        {
                            // Later k values in the same row are tested against this updated route
                            // and its new cost.
                            Swap2OptInPlace(bestRoute, i, k);
                            bestDistance = swappedDistance;
                            foundImprovement = true;
                        }
                    }
                    //Timeout Tracking
                    if (timer.Query() > timeout)
                    {
                        // The limit is checked once per i row, so one row of up to N−1 candidates
                        // can run past it. Clearing foundImprovement also ends the outer loop.
                        foundTimeout = true;
                        foundImprovement = false;
                        break;
                    }
                }
            }
            // Recomputed from scratch rather than taken from the sum of deltas, so optimizedCost
            // is the true cost of the returned route.
            bestDistance = CalculateRouteCost(bestRoute); //caculate against new route
            optimizedCost = bestDistance;
            
            //stop timer and output some debugging information
            double time = timer.Stop();
            System.Diagnostics.Trace.WriteLine(String.Format("Optimization Time for {0} nodes: {1}", _nodes.Count, time));
            System.Diagnostics.Trace.WriteLine(String.Format("Optimization savings: {0}=>{1}", originalCost, optimizedCost));
            if (foundTimeout)
            {
                s_log.InfoFormat("Optimization calculation timed out (max suggested time was {0}s)", _maxTime.TotalSeconds);
            }
            s_log.InfoFormat("Optimization time for {0} nodes: {1}", _nodes.Count, time);
            s_log.InfoFormat("Optimization savings: {0}=>{1}", originalCost, optimizedCost);

            return bestRoute;
        }

        private double CalculateRouteCost(int[] route)
        {
            double distance = 0;
            // The cost includes a leg from the starting node to the first stop only when a
            // starting node is set. The path is open, so no edge returns to the start.
            if(_startingNode != null)
            {
                distance = _costFunction(_startingNode,_nodes[route[0]]);
            }

            // For route [2,0,1] the cost is start→2 + _costs[2,0] + _costs[0,1].
            for (int i = 1; i < route.Length; i++)
            {
                double dist = _costs[route[i - 1], route[i]];
                distance += dist;
            }

            return distance;
        }

        /// <summary>
        /// Returns the route cost after reversing positions i..k without building the new route.
        /// Inner edges are counted as unchanged, which holds only when cost(a,b) equals cost(b,a).
        /// </summary>
        private double CalculateSwappedRouteCost(int[] route, double initialCost, int i, int k)
        {
            // For route [0,1,2,3] with i=1 and k=2, before is c[0,1]+c[2,3] and after is
            // c[0,2]+c[1,3]. When i is 0, the starting-node leg is priced with the cost function
            // directly.
            double before =
                (i == 0 ? _costFunction(_startingNode,_nodes[route[i]]) : _costs[route[i - 1], route[i]]) +
                (k < route.Length - 1 ? _costs[route[k], route[k + 1]] : 0.0);

            double after =
                (i == 0 ? _costFunction(_startingNode,_nodes[route[k]]) : _costs[route[i - 1], route[k]]) +
                (k < route.Length - 1 ? _costs[route[i], route[k + 1]] : 0);

            return ((initialCost - before) + after);
        }

        private void Swap2OptInPlace(int[] route, int i, int k)
        {
            // Reverses route[i..k] inclusive, so [0,1,2,3,4] with i=1 and k=3 becomes [0,3,2,1,4].
            while (k > i)
            {
                int tmp = route[i];
                route[i] = route[k];
                route[k] = tmp;
                i++;
                k--;
            }
        }

		private void ConstructCostGraph()
        {
            //init
            int N = _nodes.Count;
            _costs = new double[N, N];

            //all edges parallel implementation
            Parallel.For(0, _nodes.Count, (row) =>
            {
                // Each parallel iteration writes only its own row, so no two threads write the
                // same cell. The cost function is called from several threads at once, N×N times
                // including the diagonal.
                for (int i = 0; i < _nodes.Count; i++)
                {
                    _costs[row, i] = _costFunction(_nodes[row], _nodes[i]);
                }
            });
        }

        /// <summary>
        /// Writes the cost table to Trace as one tab-separated line per row, after a header giving
        /// its size.
        /// </summary>
        private void Debug_DumpCostGraph()
        {
            Trace.WriteLine(String.Format("Cost Graph ({0}x{0})", _costs.GetLength(0)));
            for (int row = 0; row < _costs.GetLength(0); row++)
            {
                StringBuilder row_sb = new StringBuilder();
                for (int col = 0; col < _costs.GetLength(1); col++)
                {
                    row_sb.Append(_costs[row, col]);
                    row_sb.Append("\t");
                }
                Trace.WriteLine(row_sb.ToString());
            }
        }
    }
}
