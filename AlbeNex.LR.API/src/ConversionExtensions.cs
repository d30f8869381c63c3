/*
 * Extension methods that turn internal math, core and controller values into public API values and
 * back, and clamp timeouts into a range that waits accept. Each converter reads the fields of its
 * input and builds a new API value. The vector converters reuse ToApiAER on both end points. The
 * discoverable-target frame converter derives its position from the transform instead of reading
 * stored fields.
 */
using AlbeNex.LR.API;
using System;
using System.Collections.Generic;
using System.Linq;
using AsiPoint3D = AlbeNex.LR.MathLib.AsiPoint3D;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;
using AAzElRange = AlbeNex.LR.MathLib.AzElRange;
using AAzElRangeQuality = AlbeNex.LR.Core.AzElRangeQuality;
using AAzElRangeVector = AlbeNex.LR.Core.AzElRangeVector;
using AAzElRangeVectorQuality = AlbeNex.LR.Core.AzElRangeVectorQuality;

namespace AlbeNex.LR.API
{
    static class ConversionExtensions
    {
        public static Point3D ToApiPoint(this AsiPoint3D pt)
        {
            return new Point3D(pt.X, pt.Y, pt.Z);
        }

        public static AzElRange ToApiAER(this AAzElRange aer)
        {
            return new AzElRange(aer.Az, aer.El, aer.Range);
        }

        public static AzElRangeQuality ToApiAERQ(this AAzElRangeQuality aerq)
        {
            return new AzElRangeQuality(aerq.Az, aerq.El, aerq.Range, aerq.Quality);
        }

        public static AzElRangeVector ToApiAERV(this AAzElRangeVector aerv)
        {
            // Both end points go through ToApiAER, so Point becomes the first argument and Point2
            // the second.
            return new AzElRangeVector(aerv.Point.ToApiAER(), aerv.Point2.ToApiAER());
        }

        public static AzElRangeVectorQuality ToApiAERVQ(this AAzElRangeVectorQuality aervq)
        {
            return new AzElRangeVectorQuality(aervq.Point.ToApiAER(), aervq.Point2.ToApiAER(), aervq.Quality);
        }

        public static FrameQuality ToApiFrameQuality(this AlbeNex.LR.Core.FrameQuality fq)
        {
            return new FrameQuality(fq.Az, fq.El, fq.Range, fq.Alpha, fq.Beta, fq.Gamma, fq.Quality);
        }

        /// <summary>
        /// A discoverable target's frame: its origin (where the transform takes the zero point) as
        /// az/el/range, its rotation angles and its quality.
        /// </summary>
        public static FrameQuality ToApiFrameQuality(this AlbeNex.LR.Controller.DiscoverableTargets.FrameQuality fq)
        {
            // The origin is where the frame's transform sends the zero point. For a transform that
            // rotates and then moves by (1, 2, 3), that is (1, 2, 3), which is converted here to
            // az, el and range.
            var origin = new AlbeNex.LR.MathLib.AzElRange(fq.Multiply(new AsiPoint3D(0, 0, 0)));
            // The angles come from the frame's matrix and the position from the origin computed
            // above.
            return new FrameQuality(origin.Az, origin.El, origin.Range, fq.Matrix.Alpha, fq.Matrix.Beta, fq.Matrix.Gamma, fq.Quality);
        }

        public static IEnumerable<AzElRangeQuality> ToApiAERQ(this IEnumerable<AAzElRangeQuality> aerq)
        {
            // Select is lazy, so each element is converted only when the result is enumerated, and
            // enumerating twice converts twice.
            return aerq.Select(pt => new AzElRangeQuality(pt.Az, pt.El, pt.Range, pt.Quality));
        }

        public static SelfTestResults ToApiSelfTestResults(this ISelfTestResults str)
        {
            return new SelfTestResults(str);
        }

        public static FlipTestResults ToApiFlipTestResults(this IFlipTestResults ftr)
        {
            return new FlipTestResults(ftr);
        }

        /// <summary>
        /// Timeout.Infinite is -1, so this is a span of minus one millisecond, the value waits
        /// treat as waiting forever.
        /// </summary>
        static readonly TimeSpan WaitForeverResult = TimeSpan.FromMilliseconds(System.Threading.Timeout.Infinite);
        // value is less than MaxValue for the sake of certain frameworks/APIs,
        // for example IAsyncResult.AsyncWaitHandle.WaitOne() which understands only int values
        static readonly TimeSpan MaxTimeoutValueMinusOne = TimeSpan.FromMilliseconds(Int32.MaxValue);

        /// <summary>
        /// Anything over Int32.MaxValue milliseconds (about 24.8 days) is cut to exactly that, and
        /// any negative span becomes minus one millisecond, the infinite wait. For example, -5
        /// seconds becomes -1 ms, while zero and 10 seconds stay as they are.
        /// </summary>
        public static TimeSpan ToTimeoutValue(this TimeSpan timeout)
        {
            TimeSpan ret = timeout;
            if (ret > MaxTimeoutValueMinusOne)
                return MaxTimeoutValueMinusOne;
            if (ret.TotalMilliseconds < 0)
                return WaitForeverResult;
            return ret;
        }

        /// <summary>
        /// Copies eagerly into a list, so the source is enumerated once at call time and later
        /// changes to it don't show in the result.
        /// </summary>
        public static IEnumerable<AsiPoint3D> ToApiPointCollection(this IEnumerable<Point3D> orig_pts)
        {
            List<AsiPoint3D> pts = new List<AsiPoint3D>();
            foreach (Point3D p in orig_pts)
            {
                pts.Add(p.ToInternalPoint());
            }
            return pts;
        }
    }
}
