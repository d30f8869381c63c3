/*
 * Carries per-target measurement progress and splits a stream of scan points among several
 * targets. MeasureGeTargetsProgressHandler takes batches of ScanPoint through Report and routes
 * each point to the target whose index window contains it, renumbering the point and feeding it to
 * that target. When a point beyond the window arrives, the handler extracts that target's result
 * and moves on to the next target. Each partial, final or cancelled result is raised through
 * OnGeProgress with a percentage. A cursor persists across Report calls, so points are expected in
 * ascending Index order across batches. Finished or FinishedCancelled then settles the targets not
 * yet evaluated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlbeNex.LR.Common11.Geom;
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.Comm11.GE.GeImpl
{
    /// <summary>
    /// Immutable event payload. IsPartialResult marks results coming from AddScanData before a
    /// target is extracted. IsCancelled marks the placeholder results built by FinishedCancelled.
    /// </summary>
    internal class MeasureGeProgressEventArgs
    {
        public MeasureGeProgressEventArgs(ITarget t, TargetResult r, int p, bool pr, bool isCancelled = false)
        {
            Target = t;
            Result = r;
            PercentComplete = p;
            IsPartialResult = pr;
            IsCancelled = isCancelled;
        }

        public ITarget Target { get; }

        public TargetResult Result { get; }

        public int PercentComplete { get; }

        public bool IsPartialResult { get; }

        public bool IsCancelled { get; }
    }

    internal class MeasureGeTargetsProgressHandler : IProgress<IReadOnlyList<ScanPoint>>
    {
        private readonly IReadOnlyList<ITarget> _targets;
        /// <summary>
        /// _idxs[i] bounds the scan indices of _targets[i] as exclusive start and inclusive end:
        /// (9, 19) covers Index 10 through 19.
        /// </summary>
        private readonly IReadOnlyList<(int, int)> _idxs;
        /// <summary>
        /// Cursor into _targets, shared by Report, Finished and FinishedCancelled. It only grows,
        /// and once it reaches the target count, all three do nothing.
        /// </summary>
        int _curTarget = 0;

        public MeasureGeTargetsProgressHandler(IReadOnlyList<ITarget> targets, IReadOnlyList<(int, int)> idxs)
        {
            _targets = targets;
            _idxs = idxs;
            if (idxs.Count != targets.Count) throw new ArgumentException("idxs.Count must be == targets.Count");
        }

        public event EventHandler<MeasureGeProgressEventArgs> OnGeProgress;

        public void Report(IReadOnlyList<ScanPoint> value)
        {
            if (_curTarget >= _targets.Count) return;
            // The bounds are recomputed from the cursor on each call, so a new batch resumes at
            // the target where the previous batch stopped.
            var idxBeg = _idxs[_curTarget].Item1 + 1;
            var idxEnd = _idxs[_curTarget].Item2 + 1;
            var ptsForTarget = new List<ScanPoint>();
            foreach (var pt in value)
            {
                if (pt.Index >= idxBeg && pt.Index < idxEnd)
                {
                    // Points are renumbered from 1 within their target: with bounds (9, 19), Index
                    // 10 becomes 1 and Index 19 becomes 10. Points below the window match neither
                    // branch and are dropped.
                    ptsForTarget.Add(new ScanPoint(pt.Az, pt.El, pt.Range, pt.Quality, pt.Index - idxBeg + 1, pt.Velocity));
                }
                else if (pt.Index >= idxEnd)
                {
                    AddScanPointsToTarget(_targets[_curTarget], ptsForTarget);
                    ptsForTarget.Clear();
                    EvaluateTarget(_targets[_curTarget]);
                    _curTarget++;
                    if (_curTarget < _idxs.Count)
                    {
                        idxBeg = _idxs[_curTarget].Item1 + 1;
                        idxEnd = _idxs[_curTarget].Item2 + 1;
                        if (pt.Index >= idxBeg && pt.Index < idxEnd)
                        {
                            ptsForTarget.Add(new ScanPoint(pt.Az, pt.El, pt.Range, pt.Quality, pt.Index - idxBeg + 1, pt.Velocity));
                        }
                    }
                    else
                    {
                        // With no targets left, both bounds at int.MaxValue make later points
                        // match neither branch, so the rest of the batch is ignored.
                        idxBeg = int.MaxValue;
                        idxEnd = int.MaxValue;
                    }
                }
            }

            // add the remaining points in ptsForTargt that are for the current target.
            if (_curTarget < _targets.Count)
            {
                AddScanPointsToTarget(_targets[_curTarget], ptsForTarget);
            }
        }

        public void Finished()
        {
            // just go over the remaining targets and evaluate them
            while (_curTarget < _targets.Count)
            {
                EvaluateTarget(_targets[_curTarget++]);
            }
        }

        public void FinishedCancelled()
        {
            while (_curTarget < _targets.Count)
            {
                var t = _targets[_curTarget];

                var r = new TargetResult
                {
                    Success = false,
                    Message = "Cancelled",
                    TargetName = t.Name,
                    TargetGuid = t.Guid
                };

                // Counts the cancelled target as done: cursor 1 of 4 targets gives (1 + 1) * 100 /
                // 4 = 50.
                var percent = ((_curTarget + 1) * 100 / _targets.Count);
                OnGeProgress?.Invoke(this, new MeasureGeProgressEventArgs(t, r, percent, false, true));
                _curTarget++;
            }
        }

        private void AddScanPointsToTarget(ITarget t, IReadOnlyList<ScanPoint> pts)
        {
            var partialResults = t.AddScanData(pts);
            foreach (var r in partialResults)
            {
                // Partial results report the target's zero-based position, so the first of four
                // targets reports 0 and the third reports 50. FirstOrDefault gives 0 if IndexWhere
                // yields no index.
                var percent = _targets.IndexWhere(tt => tt == t).FirstOrDefault() * 100 / _targets.Count;
                OnGeProgress?.Invoke(this, new MeasureGeProgressEventArgs(t, r, percent, true));
            }
        }

        private void EvaluateTarget(ITarget t)
        {
            var r = t.Extract();
            // The guid is set on the result after Extract, so the event carries this target's
            // identity.
            r.TargetGuid = t.Guid;
            // Final results count the target itself as done: the second of four reports 50 and the
            // last reports 100.
            var percent = ((_targets.IndexWhere(tt => tt == t).FirstOrDefault() + 1) * 100 / _targets.Count);
            OnGeProgress?.Invoke(this, new MeasureGeProgressEventArgs(t, r, percent, false));
        }
    }
}
