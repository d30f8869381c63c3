using AlbeNex.LR.AriesClient.Core;
using AlbeNex.LR.KeysightClient.Core;
using Xunit;

namespace Gen11.Tests;

/// <summary>
/// The range-calibration rail and interferometer: the simulators Toolkit11 registers, and the
/// real controllers driving the rail and laser stand-ins.
/// </summary>
public class CalibrationStationTests
{
    [Fact]
    public void RailSimulatorMovesUnderItsLockAndRefusesASecondHolder()
    {
        ICalibrationRailController rail = new AriesControllerSimulator();
        Assert.True(rail.Connect("127.0.0.1"));

        using (var lck = rail.Lock())
        {
            Assert.True(rail.Move(250.0, lck));
            Assert.True(rail.Reset(lck: lck));
            using var other = rail.TryLock();
            Assert.False(other.IsLocked);
        }

        using (var again = rail.TryLock())
            Assert.True(again.IsLocked);
        Assert.True(rail.Disconnect());
        Assert.False(rail.Connected);
    }

    [Fact]
    public void InterferometerSimulatorReadsTheReflectorRelativeToHome()
    {
        ICalibrationInterferometerController laser = new KeysightControllerSimulator();
        Assert.Throws<InvalidOperationException>(() => laser.Measure());
        Assert.False(laser.SetHome(0.0));

        Assert.True(laser.Connect(1024));
        using var lck = laser.TryLock();
        Assert.True(laser.Measure(1.25, false, lck) is var first && first == 1.25);
        Assert.True(laser.SetHome(0.0, lck));                 // the reflector at 1.25 now reads 0
        Assert.Equal(0.75, laser.Measure(2.0, false, lck), 12);
        Assert.Equal(0.75, laser.Measure(double.NaN, false, lck), 12); // no nominal: reads where it is

        laser.Disconnect(lck);
        Assert.False(laser.Connected);
    }

    [Fact]
    public void LaserReadsTheTravelOfTheRailCarriage()
    {
        var rail = new AriesController();
        var laser = new KeysightController();
        Assert.False(rail.Connect(""));
        Assert.True(rail.Connect("127.0.0.1"));
        Assert.True(laser.Connect(1024));

        using var lck = laser.TryLock();
        Assert.True(laser.SetHome(0.0, lck));
        Assert.True(rail.Move(100.0));
        Assert.Equal(0.100, laser.Measure(double.NaN, false, lck), 9);
        Assert.True(rail.Move(-40.0));
        Assert.Equal(0.060, laser.Measure(double.NaN, false, lck), 9);

        laser.Disconnect(lck);
        Assert.Throws<InvalidOperationException>(() => laser.Measure(double.NaN, false, lck));
        Assert.True(rail.Disconnect());
    }
}
