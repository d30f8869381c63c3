using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlbeNex.LR.API;
using Xunit;

namespace Sdk.Tests
{
    /// <summary>
    /// SDK jobs that once stopped short (issue 19), each through LRController against HostSim's
    /// server and generation-6 simulator on loopback.
    /// </summary>
    public class SdkStopShortTests : IClassFixture<HostSimDevice>
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);
        private readonly HostSimDevice _device;

        public SdkStopShortTests(HostSimDevice device)
        {
            _device = device;
        }

        [Fact]
        public async Task Pointer_intensity_set_is_read_back()
        {
            LRController lr = _device.Connect();
            try
            {
                await lr.SetRedLaserIntensityAsync(37, Timeout);
                Assert.Equal(37, await lr.GetRedLaserIntensityAsync(Timeout));
            }
            finally
            {
                HostSimDevice.Release(lr);
            }
        }

        [Fact]
        public async Task Flip_test_measures_at_its_target_and_returns_to_its_start()
        {
            LRController lr = _device.Connect();
            try
            {
                var start = new AzElRange(-0.3, 0.2, 4.0);
                var target = new AzElRange(0.1, 0.05, 3.0);
                await lr.MovePositionAsync(start, Timeout);
                var flip = await lr.FlipTestAsync(target, 0.0127, false, TimeSpan.FromSeconds(120));
                Assert.True(flip.Success, flip.ErrorMessage);
                Assert.Equal(target.Az, flip.FrontMeasurement.Az, 3);
                Assert.Equal(target.El, flip.FrontMeasurement.El, 3);
                // The back sight is where the beam was flipped to: Az - pi, -pi - El.
                Assert.Equal(target.Az - Math.PI, flip.BackMeasurement.Az, 3);
                AzElRange at = await lr.GetPositionAsync(Timeout);
                Assert.Equal(start.Az, at.Az, 6);
            }
            finally
            {
                HostSimDevice.Release(lr);
            }
        }

        [Fact]
        public async Task Vision_scan_of_a_circle_returns_its_points()
        {
            LRController lr = _device.Connect();
            try
            {
                var circle = Enumerable.Range(0, 12)
                    .Select(i => new AzElRange(0.01 * Math.Cos(i * Math.PI / 6), 0.01 * Math.Sin(i * Math.PI / 6), 3.0)).ToList();
                var points = new List<AzElRangeQualityIndex>();
                var progress = new Progress<IEnumerable<AzElRangeQualityIndex>>(p => { lock (points) points.AddRange(p); });

                // Before the scanner's linearity is known the scan is refused at once, not left to time out.
                await lr.MeasureVisionScanAsync(progress, circle, 0.001, TimeSpan.FromSeconds(10));

                var linearized = new TaskCompletionSource<bool>();
                lr.IController.OnLinearization += (s, e) => linearized.TrySetResult(e.Success);
                Assert.True(lr.IController.Linearize() > 0);
                Assert.True(await linearized.Task);
                await lr.MeasureVisionScanAsync(progress, circle, 0.001, Timeout);
                await Task.Delay(500);
                lock (points) Assert.NotEmpty(points);
            }
            finally
            {
                HostSimDevice.Release(lr);
            }
        }
    }
}
