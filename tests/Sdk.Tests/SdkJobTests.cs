using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AlbeNex.LR.API;
using Xunit;

namespace Sdk.Tests
{
    /// <summary>
    /// One test per job of the SDK, each through LRController as an outside caller uses it, against
    /// HostSim's server and generation-6 simulator on loopback.
    /// </summary>
    public class SdkJobTests : IClassFixture<HostSimDevice>
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);
        private readonly HostSimDevice _device;

        public SdkJobTests(HostSimDevice device)
        {
            _device = device;
        }

        [Fact]
        public void Discovery_hears_the_simulator_announce_its_port()
        {
            var listener = new AlbeNex.LR.Comm6.HostBroadcastListener();
            // The announcement goes to loopback only, through HostSim's BroadcastAddress setting.
            using (new HostSim.Tests.HostSimSetting("BroadcastAddress", "127.0.0.1"))
                _device.Simulator.StartBroadcaster();
            try
            {
                listener.Start();
                DateTime until = DateTime.Now.AddSeconds(15);
                while (DateTime.Now < until && !listener.ActiveHosts.Cast<AlbeNex.LR.Comm6.ClrHostEntry>().Any(h => h.Port == _device.Port))
                    Thread.Sleep(200);
                Assert.Contains(listener.ActiveHosts.Cast<AlbeNex.LR.Comm6.ClrHostEntry>(), h => h.Port == _device.Port);
            }
            finally
            {
                listener.Stop();
                _device.Simulator.StopBroadcaster();
            }
        }

        [Fact]
        public void Connect_then_disconnect_and_a_port_nobody_listens_on_is_an_error()
        {
            LRController lr = _device.Connect();
            try
            {
                Assert.True(lr.IsConnected);
                lr.Disconnect();
                Assert.False(lr.IsConnected);
            }
            finally
            {
                HostSimDevice.Release(lr);
            }
            lr = LRControllerFactory.Create(ScannerType.MV450);
            try
            {
                Assert.NotEqual(LRError.None, lr.Connect("127.0.0.1", _device.Port + 40, TimeSpan.FromSeconds(5)));
                Assert.False(lr.IsConnected);
            }
            finally
            {
                HostSimDevice.Release(lr);
            }
        }

        [Fact]
        public async Task Motion_moves_to_the_position_the_device_then_reports()
        {
            LRController lr = _device.Connect();
            try
            {
                var target = new AzElRange(0.25, -0.1, 4.0);
                await lr.MovePositionAsync(target, Timeout);
                AzElRange at = await lr.GetPositionAsync(Timeout);
                Assert.Equal(target.Az, at.Az, 6);
                Assert.Equal(target.El, at.El, 6);
            }
            finally
            {
                HostSimDevice.Release(lr);
            }
        }

        [Fact]
        public async Task Point_measurement_of_a_tooling_ball_is_where_the_scanner_points()
        {
            LRController lr = _device.Connect();
            try
            {
                var target = new AzElRange(-0.2, 0.05, 3.0);
                await lr.MovePositionAsync(target, Timeout);
                AzElRangeQuality tb = await lr.MeasureToolingBallAsync(0.0127, Timeout);
                Assert.Equal(target.Az, tb.Az, 3);
                Assert.Equal(target.El, tb.El, 3);
                Assert.True(tb.Quality >= 50);
            }
            finally
            {
                HostSimDevice.Release(lr);
            }
        }

        [Fact]
        public async Task Scan_measurement_returns_points_along_the_line()
        {
            // LRController's metrology scan checks the range against the simulated MV450's limit.
            LRController lr = _device.Connect();
            try
            {
                // Scans need a linearized scanner.
                var linearized = new TaskCompletionSource<bool>();
                lr.IController.OnLinearization += (s, e) => linearized.TrySetResult(e.Success);
                Assert.True(lr.IController.Linearize() > 0);
                Assert.True(await WithTimeout(linearized.Task));

                var segment = new MetrologyScanSegment
                {
                    Start = new AzElRange(0.0, 0.0, 3.0), End = new AzElRange(0.01, 0.0, 3.0), PointSpacing = 0.001,
                    SVIStacking = 4, SVIBoxDimension = 0.001, SVINumPoints = 25, SVIQualityThreshold = 50
                };
                var points = await lr.MeasureMetrologyScanAsync(new[] { segment }, Timeout);
                Assert.NotEmpty(points);
            }
            finally
            {
                HostSimDevice.Release(lr);
            }
        }

        [Fact]
        public async Task Short_range_tooling_ball_with_a_failed_reading_ends_in_an_error()
        {
            LRController lr = _device.Connect();
            try
            {
                // The target's parameter checks need a linearized scanner.
                var linearized = new TaskCompletionSource<bool>();
                lr.IController.OnLinearization += (s, e) => linearized.TrySetResult(e.Success);
                Assert.True(lr.IController.Linearize() > 0);
                Assert.True(await WithTimeout(linearized.Task));

                var target = new AlbeNex.LR.Controller.ShortRangeToolingBallTarget();
                var input = new AlbeNex.LR.Controller.DiscoverableTargets.InputGeometryPointGroup();
                input.Points.Add(new AlbeNex.LR.MathLib.AzElRange(-0.2, 0.05, 3.0));
                target.InputGeometry = input;
                var finished = new TaskCompletionSource<AlbeNex.LR.Controller.DiscoverableTargets.TargetOutputGeometry>();
                target.OnTargetFinished += (s, og) => finished.TrySetResult(og);

                // HostSim reports a failed ball as a successful reply whose quality is the failure code.
                using (new HostSim.Tests.HostSimSetting("NextToolingBallQuality", "3"))
                {
                    target.BeginExecute(lr.IController);
                    var result = await WithTimeout(finished.Task);
                    Assert.Equal(AlbeNex.LR.Core.ClrError.NoTargetMeasured, result.Error);
                }
            }
            finally
            {
                HostSimDevice.Release(lr);
            }
        }

        [Fact]
        public void Target_catalog_lists_the_built_in_targets()
        {
            LRController lr = LRControllerFactory.Create(ScannerType.MV450);
            try
            {
                var names = lr.TargetCatalog.GetTargetDescriptors().Select(d => d.Name).ToList();
                Assert.NotEmpty(names);
                var target = lr.TargetCatalog.GetTargetDescriptors().First().CreateNewTargetInstance();
                Assert.NotNull(target);
            }
            finally
            {
                HostSimDevice.Release(lr);
            }
        }

        [Fact]
        public async Task Environment_and_configuration_come_from_the_device()
        {
            LRController lr = _device.Connect();
            try
            {
                // The generic environment the device sent is the session's latest, sensor by sensor.
                var generic = lr.IController.Session.MostRecentEnvironment as AlbeNex.LR.Comm.ITxnClrEnvironmentGeneric;
                Assert.NotEmpty(generic.Sensors);

                var got = new TaskCompletionSource<LREnvironmentData>();
                lr.OnEnvironment += (s, e) => got.TrySetResult(e.EnvironmentData);
                Assert.True(lr.GetEnvironmentData() > 0);
                LREnvironmentData env = await WithTimeout(got.Task);
                Assert.NotEmpty(env.Sensors);
                Assert.False(double.IsNaN(env.GetSensorValue(EnvironmentSensor.TemperatureAir)));

                var ids = ((AlbeNex.LR.Controller.ISynchronousCallWrapperInternal)lr.IController.SynchronousCallWrapper).GetConfigIDs();
                Assert.NotEmpty(ids);
            }
            finally
            {
                HostSimDevice.Release(lr);
            }
        }

        [Fact]
        public async Task Self_test_and_config_checker_run_to_their_end()
        {
            LRController lr = _device.Connect();
            try
            {
                var self = await lr.SelfTestAsync(TimeSpan.FromSeconds(120));
                Assert.NotNull(self);

                // It runs to a verdict. HostSim draws each mirror quality from [50, 75) against a
                // threshold of 60, so the mean-quality criterion (and with it the verdict) may fail.
                Assert.NotNull(self.PassedOverall);
                Assert.True(self.PassedRefArmQuality == true && self.PassedMirrorOffsetDelta == true && self.PassedMirrorOffsetStdDev == true, self.ErrorMessage);

                string log;
                var progress = new List<int>();
                lr.ConfigChecker.OnProgress += (s, e) => progress.Add(e.PercentComplete);
                lr.ConfigChecker.RunConfigCheckTest(null, out log);
                Assert.Contains(100, progress);
            }
            finally
            {
                HostSimDevice.Release(lr);
            }
        }

        [Fact]
        public void Synchronous_calls_move_and_measure()
        {
            LRController lr = _device.Connect();
            try
            {
                var target = new AzElRange(0.3, 0.2, 5.0);
                lr.Synchronous.MovePosition(target);
                AzElRange at = lr.Synchronous.GetPosition();
                Assert.Equal(target.Az, at.Az, 6);
                AzElRangeQuality surface = lr.Synchronous.MeasureSurfacePoint();
                Assert.Equal(target.El, surface.El, 3);
            }
            finally
            {
                HostSimDevice.Release(lr);
            }
        }

        [Fact]
        public void Synchronous_calls_get_replies_that_beat_the_stored_id()
        {
            // On loopback a reply can come back before the wrapper has stored its id.
            LRController lr = _device.Connect();
            try
            {
                var target = new AzElRange(0.3, 0.2, 5.0);
                lr.Synchronous.MovePosition(target);
                var wrapper = lr.IController.SynchronousCallWrapper;
                for (int i = 0; i < 200; i++)
                {
                    var at = wrapper.GetPosition(TimeSpan.FromSeconds(2));
                    Assert.Equal(target.Az, at.Az, 6);
                    Assert.Equal(target.El, at.El, 6);
                }
            }
            finally
            {
                HostSimDevice.Release(lr);
            }
        }

        [Fact]
        public async Task Robot_quick_calibration_solves_from_measured_views()
        {
            LRController lr = _device.Connect();
            try
            {
                var points = new[] { new Point3D(2.0, 0.3, 0.1), new Point3D(2.5, -0.4, 0.2), new Point3D(3.0, 0.1, -0.3) };
                lr.RobotQuickCal.InitializeRobotQuickCal(null, points, 0.0127);
                await lr.RobotQuickCal.MeasureRobotQuickCalAsync(null);
                await lr.RobotQuickCal.MeasureRobotQuickCalAsync(new Transform3D(new Point3D(0.1, 0, 0), new Vector3D(1, 0, 0), new Vector3D(0, 1, 0)));
                double confidence = lr.RobotQuickCal.GetRobotQuickCalConfidenceValue();
                Assert.InRange(confidence, 0.0, 100.0);
            }
            finally
            {
                HostSimDevice.Release(lr);
            }
        }

        private static async Task<T> WithTimeout<T>(Task<T> task)
        {
            if (await Task.WhenAny(task, Task.Delay(Timeout)) != task)
                throw new TimeoutException();
            return await task;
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
                Assert.Equal(flip.FrontMeasurement.Range, flip.BackMeasurement.Range, 3);
                AzElRange at = await lr.GetPositionAsync(Timeout);
                Assert.Equal(start.Az, at.Az, 6);
            }
            finally
            {
                HostSimDevice.Release(lr);
            }
        }

        [Fact]
        public async Task Flip_test_run_again_after_a_failed_run_reports_its_own_result()
        {
            LRController lr = _device.Connect();
            try
            {
                await lr.MovePositionAsync(new AzElRange(-0.3, 0.2, 4.0), Timeout);
                var flip = new AlbeNex.LR.Controller6.FlipTest(lr.IController, new AlbeNex.LR.MathLib.AzElRange(0.1, 0.05, 3.0), 0.0127, false);
                string final = null;
                flip.OnStatus += (s, e) => final = e.Results.StatusMessage;
                // The first run's front tooling ball fails; the second run measures both.
                using (new HostSim.Tests.HostSimSetting("NextToolingBallQuality", "3"))
                {
                    Assert.True(flip.Run());
                    Assert.True(SpinWait.SpinUntil(() => !flip.Running, TimeSpan.FromSeconds(120)));
                }
                Assert.Equal(AlbeNex.LR.Controller6.Properties.Resources.FinishedFailed, final);
                Assert.True(flip.Run());
                Assert.True(SpinWait.SpinUntil(() => !flip.Running, TimeSpan.FromSeconds(120)));
                Assert.Equal(AlbeNex.LR.Controller6.Properties.Resources.FinishedSuccess, final);

                // A third run whose back tooling ball fails must not set the elevation home from the
                // second run's back measurement.
                bool elHomeRead = false;
                flip.OnStatus += (s, e) =>
                {
                    if (e.Results.CurrentState == AlbeNex.LR.Controller.FlipTestResultsState.MeasuringFront && e.Results.StatusMessage == AlbeNex.LR.Controller6.Properties.Resources.MeasuredToolingBall)
                        AlbeNex.LR.HostSimRemoteControl.HostSimRegistry.SetRegValueStr("NextToolingBallQuality", "3");
                    elHomeRead |= e.Results.StatusMessage == AlbeNex.LR.Controller6.Properties.Resources.ReceivedElHomeOffset;
                };
                Assert.True(flip.Run());
                Assert.True(SpinWait.SpinUntil(() => !flip.Running, TimeSpan.FromSeconds(120)));
                Assert.Equal(AlbeNex.LR.Controller6.Properties.Resources.FinishedFailed, final);
                Assert.False(elHomeRead);
            }
            finally
            {
                HostSimDevice.Release(lr);
            }
        }

        [Fact]
        public void Line_scan_refused_before_its_group_starts_reports_no_points()
        {
            // Not connected, so each scan (generation 6's and 5's) is refused before any line is sent.
            LRController lr = LRControllerFactory.Create(ScannerType.MV450);
            try
            {
                foreach (AlbeNex.LR.Controller.Actions.IAction scan in new AlbeNex.LR.Controller.Actions.IAction[] {
                    new AlbeNex.LR.Controller6.Actions.LineScanAction(), new AlbeNex.LR.Controller5.Actions.LineScanAction(),
                    new AlbeNex.LR.Controller5.Actions.StarScanAction() })
                {
                    AlbeNex.LR.Controller.Actions.ScanActionData done = null;
                    scan.OnActionComplete += (s, e) => done = (AlbeNex.LR.Controller.Actions.ScanActionData)e.Data;
                    scan.Execute(lr.IController);
                    Assert.NotEqual(AlbeNex.LR.Core.ClrError.Ok, done.ErrorCode);
                    Assert.Empty(done.ScanData);
                }
            }
            finally
            {
                HostSimDevice.Release(lr);
            }
        }

        [Fact]
        public async Task Grouped_intersection_measurement_ends_at_its_timeout()
        {
            LRController lr = _device.Connect();
            try
            {
                // HostSim takes 100 ms for each intersection, so ten of them outlast the timeout.
                var nominal = new AzElRangeVector(new AzElRange(0.1, 0.05, 3.0), new AzElRange(0.1, 0.05, 2.0));
                var nominals = Enumerable.Repeat(nominal, 10);
                var groupDone = new TaskCompletionSource<bool>();
                lr.IController.OnGroupDone += (s, e) => groupDone.TrySetResult(true);
                await Assert.ThrowsAnyAsync<TimeoutException>(() => lr.MeasureSVIntersectionAsync(nominals, 0.001, 4, 25, 0.0, TimeSpan.FromMilliseconds(100)));
                // The device still ends the group; the next test finds it idle.
                await WithTimeout(groupDone.Task);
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
