using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AlbeNex.LR.API;
using AlbeNex.LR.Comm;
using AlbeNex.LR.HostSimRemoteControl;
using AlbeNex.LR.UI6.ViewModel;
using Xunit;

namespace Sdk.Tests
{
    /// <summary>
    /// The MCM calibration database of the device (HostSim's MV450 with firmware 10) through
    /// LRController: insert, list, activate, delete.
    /// </summary>
    public class McmDatabaseTests : IClassFixture<HostSimDevice>
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);
        private readonly HostSimDevice _device;

        public McmDatabaseTests(HostSimDevice device)
        {
            _device = device;
            // The database lies in the settings folder of the registry's scanner type, which HostSim's start sets.
            if (HostSimRegistry.GetRegValue("ScannerType") == null)
                HostSimRegistry.SetRegValueStr("ScannerType", "MV450");
        }

        [Fact]
        public async Task Mcm_calibration_is_inserted_listed_activated_and_deleted()
        {
            LRController lr = _device.Connect();
            try
            {
                string name = "test-" + Guid.NewGuid().ToString("N");
                var frame = new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
                var record = new MCMRecord(new AlbeNex.LR.Comm.MCMHeader { Name = name, Date = DateTime.Now, User = "sdk", RobotFrame = frame, Confidence = 97.5 },
                                           new MCMDelta { A1 = 0.001, D1 = 0.5 });
                var db = lr.IController.AsyncCallWrapper;
                var inserted = MCMDBInsertMcmCommand.InsertedMCM(await db.SendMCMDBCommandAsync(new MCMDBInsertMcmCommand(record, false), Timeout));

                var listed = (await lr.GetAllMcmCalibrationsAsync(true, Timeout)).Single(m => m.Name == name);
                Assert.Equal(inserted.Id, listed.Id);
                Assert.Equal(97.5, listed.Confidence);
                Assert.Equal(frame, listed.RobotFrame);
                Assert.Equal(name, (await lr.ActivateMcmCalibrationAsync(inserted.Id, Timeout)).Name);
                Assert.Equal(inserted.Id, (await lr.GetActiveMcmCalibrationAsync(Timeout)).Id);

                await db.SendMCMDBCommandAsync(new MCMDBDeleteMcmCommand(inserted.Id), Timeout);
                Assert.DoesNotContain(await lr.GetAllMcmCalibrationsAsync(true, Timeout), m => m.Name == name);
                Assert.Null(await lr.GetActiveMcmCalibrationAsync(Timeout));
            }
            finally
            {
                HostSimDevice.Release(lr);
            }
        }

        [Fact]
        public void Match_algorithm_sent_as_a_number_is_read_as_that_algorithm()
        {
            var cmd = JsonCommand.FromJson("{\"Command\":\"ActivateMCM\",\"Response\":{\"MatchAlgorithm\":1}}");
            Assert.Equal(MCMDBActivateMcmCommand.FrameMatchAlgorithm.ZAxisOnly, MCMDBActivateMcmCommand.MatchAlgorithm(cmd));
        }

        /// <summary>The MCM database window's view model (the window is WPF, which Mono lacks):
        /// import from two parameter files, activate, clear, delete.</summary>
        [Fact]
        public void Mcm_window_imports_activates_and_deletes()
        {
            LRController lr = _device.Connect();
            try
            {
                string original = Path.GetTempFileName(), final = Path.GetTempFileName(), name = "window-" + Guid.NewGuid().ToString("N");
                var mapper = new AlbeNex.LR.Core6.TMapper();
                mapper.WriteEmbParamFile(original);
                mapper.dD1 = 0.25;
                mapper.WriteEmbParamFile(final);
                var vm = new MCMSelectionWindowVM(lr.UI.IUI) { TextOriginal = original, TextFinal = final, TextNewMCMName = name };
                bool closed = false;
                // a failed command shows a message box, which waits: the steps run on a thread of their own
                Assert.True(Task.Run(() =>
                {
                    vm.InsertMCMCommand.Execute(new Closable(() => closed = true));
                    MCMHeaderDisplayVM row = vm.MCMList.Single(r => r.Name == name);
                    Assert.True(closed);

                    vm.ActivateMCMCommand.Execute(row);
                    Assert.Equal(row.Id, vm.ActiveMCM.Id);
                    Assert.True(row.IsBold);
                    vm.ClearMCMCommand.Execute(null);
                    Assert.Null(vm.ActiveMCM);
                    vm.DeleteMCMCommand.Execute(row);
                    Assert.DoesNotContain(vm.MCMList, r => r.Name == name);
                }).Wait(Timeout), "a command of the window failed");
            }
            finally
            {
                HostSimDevice.Release(lr);
            }
        }

        private class Closable : AlbeNex.LR.UI6.IClosable
        {
            private readonly Action _close;
            public Closable(Action close) { _close = close; }
            public void Close() { _close(); }
        }
    }
}
