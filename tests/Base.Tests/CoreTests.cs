using System;
using System.IO;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using Xunit;

namespace Base.Tests
{
    /// <summary>
    /// Firmware versions as Core (AlbeNex.LR.Core) compares, checks and locates them.
    /// </summary>
    public class CoreTests
    {
        private static FirmwareVersion Fw(uint major, uint minor, uint rev, uint build = 0, bool localMods = false,
            ScannerType scanner = ScannerType.MV430, FirmwareReleaseType type = FirmwareReleaseType.Release)
        {
            return new FirmwareVersion(scanner, major, minor, rev, build, type, localMods, DateTime.MinValue);
        }

        [Fact]
        public void Versions_order_by_number_then_build_then_local_mods_ignoring_scanner_and_release_type()
        {
            Assert.True(Fw(9, 9, 9) < Fw(10, 0, 0));
            Assert.True(Fw(10, 4, 9) < Fw(10, 5, 0));
            Assert.True(Fw(10, 5, 8, 1901) < Fw(10, 5, 8, 6508));
            Assert.True(Fw(10, 5, 8, 6508) < Fw(10, 5, 8, 6508, localMods: true));
            Assert.True(Fw(5, 1, 5, scanner: ScannerType.MV200, type: FirmwareReleaseType.Alpha)
                        == Fw(5, 1, 5, scanner: ScannerType.MV430, type: FirmwareReleaseType.HotFix));
        }

        [Fact]
        public void Ordering_against_null_throws_while_equality_accepts_it()
        {
            FirmwareVersion none = null;
            Assert.Throws<InvalidOperationException>(() => Fw(10, 0, 0) < none);
            Assert.True(none == null);
            Assert.True(Fw(10, 0, 0) != none);
        }

        [Fact]
        public void Support_checks_follow_their_version_thresholds()
        {
            Assert.False(FirmwareSupportChecker.IsAccelerometerPresent(Fw(10, 4, 0)));
            Assert.True(FirmwareSupportChecker.IsAccelerometerPresent(Fw(10, 4, 0, 1)));

            bool initial;
            Assert.False(FirmwareSupportChecker.IsGERequestPartialScanProgressAvailable(Fw(10, 5, 1, 9999), out initial));
            Assert.True(FirmwareSupportChecker.IsGERequestPartialScanProgressAvailable(Fw(10, 5, 2), out initial));
            Assert.False(initial);
            Assert.True(FirmwareSupportChecker.IsGERequestPartialScanProgressAvailable(Fw(10, 6, 0), out initial));
            Assert.True(initial);
            Assert.False(FirmwareSupportChecker.IsGERequestPartialScanProgressAvailable(null, out initial));
        }

        [Fact]
        public void Latest_firmware_without_embedded_cabinets_falls_back_to_major_beta()
        {
            FirmwareVersion latest = FirmwareVersion.LatestFirmwareVersion(ScannerType.MV450, 10);

            Assert.Equal(ScannerType.MV450, latest.ScannerType);
            Assert.Equal("10.0.0 (Beta)", latest.VersionOnlyString);
        }

        [Fact]
        public void Second_fs_index_error_is_described_as_such()
        {
            Assert.Equal(AlbeNex.LR.Core.Properties.Resources.HomeErrorFsIndex2, HomeResultString.GetString(HomeResultCode.HomeErrorFsIndex2));
        }

        [Fact]
        public void Firmware_binary_is_looked_up_under_its_zero_padded_name_and_missing_one_throws()
        {
            var ex = Assert.Throws<MException>(() => FirmwareVersion.GetFirmwareBinary(Fw(10, 5, 3)));

            Assert.Equal("AlbeNex.LR.Core.Resources.MVI 10.05.03 Release.cab", ex.InnerException.Data["name"]);
        }
    }
}
