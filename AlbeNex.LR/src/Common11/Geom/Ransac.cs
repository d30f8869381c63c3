/*
 * Estimates a model robustly by fitting small random samples, collecting the points whose loss is
 * below the threshold, and refitting on those inliers. A refit is kept only if enough points are
 * inliers and its metric is finite and lower than the best so far. Model, Metric and InlierRatio
 * then hold that best refit, and Inliers reapplies the loss of the sample fit that led to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlbeNex.LR.Common11.Geom
{
    /// <summary>
    /// A generic RANSAC class that can be initialized with any datatype and model.
    /// TModel and TData can be anything, including System.Numerics.Vector3,
    /// Point, or System.Double, for example.
    /// </summary>
    class Ransac<TModel, TData>
    {
        public Ransac(IReadOnlyList<TData> data, FitFunc fit, LossFunc loss, MetricFunc metric, double t, int n = 10, int k = 100, double d = 0.95, int seed = 1, bool breakEarly = false, int breakEarlyThreshold = 50)
        {
            // Model minimal set size, iterations, inlier kmin, thresh, seed
            InlierThreshold = t;
            Loss = loss;
            // breakEarlyCount stays at −1 until the first accepted model, then counts iterations
            // since the last improvement. With a threshold of 50, a model accepted at i=10 and
            // never bettered ends the loop at i=60.
            int breakEarlyCount = -1;
            int j = 0;
            RandomPermutation randPerm = new RandomPermutation(data.Count, seed);
            int[] seq = Array.Empty<int>();
            for (int i = 0; i < k; i++)
            {
                breakEarlyCount += breakEarly && breakEarlyCount != -1 ? 1 : 0;
                if (breakEarlyCount >= breakEarlyThreshold)
                {
                    LogManager.GetLogger().Info($"RANSAC is breaking early from loop ({i}, {j}).");
                    return;
                }
                // The same array is reshuffled on each pass, and its first n indices form a sample
                // of distinct points.
                seq = seq.Length == 0 ? randPerm.First() : randPerm.Next(seq);
                List<TData> s = seq.Take(n).Select(p => data[p]).ToList();
                TModel model1 = fit(s);
                List<int> inlier = loss(model1, data).IndexWhere(l => l < t).ToList();
                // d is a fraction: with d at 0.95 and 200 points, at least 190 inliers are needed.
                if ((double)inlier.Count / data.Count < d)
                    continue; // not enough inliers
                s = inlier.Select(p => data[p]).ToList();
                var model2 = fit(s);
                var metricVal = metric(model2, s);
                if (!double.IsFinite(metricVal))
                    continue; // not a valid fit
                if (metricVal >= Metric)
                    continue; // not better fit
                j++;
                breakEarlyCount = 0;
                Model = model2;
                MiniModel = model1;
                Metric = metricVal;
                InlierRatio = (double)inlier.Count / data.Count;
            }
        }

        /// <summary>
        /// If no iteration is accepted, Metric stays infinite, Model keeps its default value and
        /// InlierRatio stays 0.
        /// </summary>
        public double Metric { get; } = double.PositiveInfinity;
        public TModel Model { get; }
        private TModel MiniModel { get; }

        public IEnumerable<int> Inliers(IReadOnlyList<TData> data) =>
            MiniModel is null ? Array.Empty<int>() : Loss(MiniModel, data).IndexWhere(l => l < InlierThreshold);

        public double InlierRatio { get; }

        public double InlierThreshold { get; }

        private LossFunc Loss { get; }

        public delegate TModel FitFunc(IReadOnlyList<TData> data);
        public delegate IEnumerable<double> LossFunc(TModel m, IReadOnlyList<TData> data);
        public delegate double MetricFunc(TModel m, IReadOnlyList<TData> data);
    }

}
