using System;
using System.Collections.Generic;
using System.Threading;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    /// <summary>
    /// One request to the LR and its reply: the reply handler is attached before the request is
    /// sent and keeps every reply by transaction id, so a reply that arrives before the request
    /// call has returned its id is not lost. A tooling-ball reading counts only with a quality
    /// above 50, as the controller's call wrappers rule.
    /// </summary>
    internal static class LRRequest
    {
        public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);

        public static ClrError SetPosition(IClrController c, AzElRange aer)
        {
            ClrError rc;
            Send<ITxnClrPosition>(h => c.OnPosition += h, h => c.OnPosition -= h, () => c.SetPosition(aer.Range, aer.Az, aer.El), out rc);
            return rc;
        }

        public static AzElRangeQuality MeasureToolingBall(IClrController c, double radius, out ClrError rc)
        {
            ITxnClrMeasure m = Send<ITxnClrMeasure>(h => c.OnMeasuredToolingBall += h, h => c.OnMeasuredToolingBall -= h, () => c.MeasureToolingBall(radius), out rc);
            if (m == null) return null;
            if (m.Quality <= 50)
            {
                // A low quality is the error, as the controller's wrappers report it.
                rc = m.Quality < 50 ? (ClrError)(int)m.Quality : ClrError.ClrMeasurementFailure;
                return null;
            }
            return new AzElRangeQuality(m.Range1, m.Az1, m.El1, m.Quality);
        }

        public static AzElRangeQuality MeasureSphereFit(IClrController c, AzElRange nominal, ref double radius, int stacking, double qualityThreshold, out ClrError rc)
        {
            var mv300 = c as IClrControllerMV300;
            if (mv300 == null)
            {
                rc = ClrError.OperationNotPermitted;
                return null;
            }
            double nominalRadius = radius;
            ITxnClrMeasureSphereFit m = Send<ITxnClrMeasureSphereFit>(h => mv300.OnMeasuredSphereFit += h, h => mv300.OnMeasuredSphereFit -= h,
                () => mv300.MeasureSphereFit(nominal, nominalRadius, stacking, qualityThreshold), out rc);
            if (m == null) return null;
            radius = m.Radius;
            return new AzElRangeQuality(m.Range1, m.Az1, m.El1, m.Quality);
        }

        public static AzElRangeQuality MeasureReferenceArm(IClrController c, out ClrError rc)
        {
            return ToAerq(Send<ITxnClrMeasure>(h => c.OnMeasuredReferenceArm += h, h => c.OnMeasuredReferenceArm -= h, () => c.MeasureReferenceArm(), out rc));
        }

        public static AzElRangeQuality MeasureMirror(IClrController c, out ClrError rc)
        {
            return ToAerq(Send<ITxnClrMeasure>(h => c.OnMeasuredMirror += h, h => c.OnMeasuredMirror -= h, () => c.MeasureMirror(), out rc));
        }

        public static AzElRangeQuality MeasureSurface(IClrController c, out ClrError rc)
        {
            return ToAerq(Send<ITxnClrMeasure>(h => c.OnMeasuredSurface += h, h => c.OnMeasuredSurface -= h, () => c.MeasureSurface(), out rc));
        }

        public static ITxnClrEnvironment GetEnvironment(IClrController c, out ClrError rc)
        {
            return Send<ITxnClrEnvironment>(h => c.OnEnvironment += h, h => c.OnEnvironment -= h, () => c.GetEnvironment(), out rc);
        }

        private static AzElRangeQuality ToAerq(ITxnClrMeasure m)
        {
            return m == null ? null : new AzElRangeQuality(m.Range1, m.Az1, m.El1, m.Quality);
        }

        /// <summary>
        /// Sends the request and waits for its reply: the reply's transaction on success, null
        /// with the error otherwise (TxnTimeout when no reply came in time).
        /// </summary>
        private static T Send<T>(Action<EventHandler<ClrEventArgsTxn<T>>> subscribe, Action<EventHandler<ClrEventArgsTxn<T>>> unsubscribe,
            Func<int> request, out ClrError rc) where T : class, ITxn
        {
            var replies = new Dictionary<int, ClrEventArgsTxn<T>>();
            using (var arrived = new AutoResetEvent(false))
            {
                EventHandler<ClrEventArgsTxn<T>> handler = (s, e) =>
                {
                    lock (replies) replies[e.TransID] = e;
                    arrived.Set();
                };
                subscribe(handler);
                try
                {
                    int id = request();
                    if (id < 0)
                    {
                        rc = (ClrError)id;
                        return null;
                    }
                    DateTime deadline = DateTime.Now + Timeout;
                    while (true)
                    {
                        ClrEventArgsTxn<T> reply;
                        lock (replies)
                        {
                            replies.TryGetValue(id, out reply);
                        }
                        if (reply != null)
                        {
                            rc = reply.Success ? ClrError.Success : (reply.Error != null ? reply.Error.ErrorCode : ClrError.TxnError);
                            return reply.Success ? reply.Txn : null;
                        }
                        TimeSpan left = deadline - DateTime.Now;
                        if (left <= TimeSpan.Zero || !arrived.WaitOne(left))
                        {
                            rc = ClrError.TxnTimeout;
                            return null;
                        }
                    }
                }
                finally
                {
                    unsubscribe(handler);
                }
            }
        }
    }
}
