using System;
using System.Windows.Forms;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;

namespace AlbeNex.LR.UI6.ViewModel
{
    /// <summary>
    /// The MCM selection view model's work on the LR's MCM database: each command goes to the
    /// LR (SendMCMDBCommand) and every reply carries the active MCM after it.
    /// </summary>
    internal partial class MCMSelectionWindowVM
    {
        private JsonCommand Send(MCMDBCommand command)
        {
            JsonCommand response = ((IClrControllerMV300)Context.Controller).SynchronousCallWrapper.SendMCMDBCommand(command);
            if (response.Success != true)
            {
                throw new Exception(string.Format("MCM database command {0} failed: {1}", command.Command, response.Error));
            }
            return response;
        }

        private static MCMHeader Active(JsonCommand response)
        {
            return MCMDBCommand.IsActiveMCM(response) == true ? MCMDBCommand.ActiveMCM(response) : null;
        }

        /// <summary>Runs a user's command; its failure is shown, not thrown into the window.</summary>
        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "MCM Database", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private MCMHeader GetActiveMCM()
        {
            return IsConnected() ? Active(Send(new MCMDBGetActiveMcmCommand())) : null;
        }

        private MCMHeader[] FindAllMCMs()
        {
            return IsConnected() ? MCMDBFindAllMcmsCommand.MCMs(Send(new MCMDBFindAllMcmsCommand(IsSelectDistinct))) : new MCMHeader[0];
        }

        private void ActivateMCM(MCMHeaderDisplayVM mcm)
        {
            Run(() => ActiveMCM = Active(Send(new MCMDBActivateMcmCommand(mcm.Id))));
        }

        private void ClearActiveMCM()
        {
            Run(() => ActiveMCM = Active(Send(new MCMDBClearActiveMcmCommand())));
        }

        private void DeleteMCM(MCMHeaderDisplayVM mcm)
        {
            Run(() =>
            {
                ActiveMCM = Active(Send(new MCMDBDeleteMcmCommand(mcm.Id)));
                ReloadMCMs();
            });
        }

        /// <summary>Activates the MCM whose robot frame matches the LR's IMU; without a match the LR
        /// sets the factory calibration active and says why.</summary>
        private void ActivateViaIMU()
        {
            Run(() =>
            {
                JsonCommand response = Send(new MCMDBActivateMcmCommand(true));
                ActiveMCM = Active(response);
                if (response.Error != null)
                {
                    MessageBox.Show(response.Error, "MCM Database", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            });
        }

        /// <summary>Stores the delta between the original and final parameter files as a new MCM
        /// under the name given, and closes the import window.</summary>
        private void InsertMCMandCloseWindow(IClosable window)
        {
            Run(() =>
            {
                var header = new MCMHeader { Name = TextNewMCMName, Date = DateTime.Now, User = Environment.UserName };
                ActiveMCM = Active(Send(new MCMDBInsertMcmCommand(new MCMRecord(header, ComputeDelta(TextOriginal, TextFinal)), false)));
                ReloadMCMs();
                window.Close();
            });
        }
    }
}
