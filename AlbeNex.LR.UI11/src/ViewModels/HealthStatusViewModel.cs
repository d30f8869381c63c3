using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.WinUI;
using Microsoft.UI.Dispatching;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Common11;
using AlbeNex.LR.UI11.Contracts.ViewModels;

namespace AlbeNex.LR.UI11.ViewModels
{
    /// <summary>
    /// Class for tracking all active health status warnings
    /// </summary>
    internal class HealthStatusViewModel : ControllerViewModel, INavigationAware
    {
        public async void OnNavigatedTo(object parameter)
        {
            // Rebuilds the list from the controller's current codes before subscribing, so the
            // page starts from the active set and not from what was shown on the last visit.
            OnActivated();
            this.HealthCodes.Clear();
            foreach (var code in Controller.HealthStatus.GetActiveCodes())
            {
                OnNewHealthCode(code.Description, code.Code, code.IsError);
            }
            // Subscribing after the initial fill means a code raised between the two steps arrives
            // only as an event; the handlers re-check thread access and queue themselves onto the
            // UI thread.
            Controller.HealthStatus.OnHealthCodeAdded += HealthStatus_OnHealthCodeAdded;
            Controller.HealthStatus.OnHealthCodeRemoved += HealthStatus_OnHealthCodeRemoved;
            Controller.HealthStatus.OnHealthCodeDescriptionsUpdated += HealthStatus_OnHealthCodeDescriptionsUpdated;
            await Task.CompletedTask;
        }

        // If the list of descriptions has been updated (likely due to language or expert mode settings changes)
        // update the code descriptions in the list of active health codes
        private void HealthStatus_OnHealthCodeDescriptionsUpdated(object sender, EventArgs e)
        {
            // Health events can arrive on any thread, while HealthCodes is bound to the UI, so
            // changes are made only on the dispatcher thread and other calls re-enqueue
            // themselves.
            if (DispatcherQueue.HasThreadAccess)
            {
                //
                // If the health codes are updated, its most simple to clear them from the current state.
                // The descriptions have changed; languages and expert mode can result in different descriptions for the same health codes.
                //
                this.HealthCodes.Clear();
                foreach (var code in Controller.HealthStatus.GetActiveCodes())
                {
                    OnNewHealthCode(code.Description, code.Code, code.IsError);
                }
            }
            else
                DispatcherQueue.EnqueueAsync(() => HealthStatus_OnHealthCodeDescriptionsUpdated(sender, e));
        }

        public void OnNavigatedFrom()
        {
            // Unsubscribes in reverse order of OnNavigatedTo so no handler keeps touching
            // HealthCodes after the page has cleared it.
            Controller.HealthStatus.OnHealthCodeDescriptionsUpdated -= HealthStatus_OnHealthCodeDescriptionsUpdated;
            Controller.HealthStatus.OnHealthCodeRemoved -= HealthStatus_OnHealthCodeRemoved;
            Controller.HealthStatus.OnHealthCodeAdded -= HealthStatus_OnHealthCodeAdded;
            this.HealthCodes.Clear();
            OnDeactivated();
        }

        /// <summary>
        /// A list of all active health codes
        /// </summary>
        public ObservableCollection<HealthCodeVM> HealthCodes { get; } = new();

        /// <summary>
        /// Updates the UI when device state changes. Only called when this page is activated.
        /// </summary>
        protected override void OnControllerStateChanged(DeviceState oldState, DeviceState newState)
        {
            base.OnControllerStateChanged(oldState, newState);
            OnPropertyChanged(nameof(HealthSummary));
        }

        /// <summary>
        /// Counts individual codes, not rows: several codes sharing one description are grouped
        /// into one HealthCodeVM, so two codes with the same text give one row and a count of 2.
        /// </summary>
        public int NumberOfCodes => this.HealthCodes.Sum(desc => desc.Codes.Count);

        /// <summary>
        /// Updates the status header on the page, which states the current status of the device and the number of health codes present.
        /// </summary>
        public string HealthSummary
        {
            get
            {
                if (!Controller.IsConnected)
                    return "Not connected.";

                int codeCount = NumberOfCodes;
                // The count picks the grammar: 0 gives the healthy message, 1 the singular form,
                // and anything else the plural with the number.
                string result = codeCount switch
                {
                    0 => "System is healthy. There are no active warnings.",
                    1 => "There is 1 active health warning:",
                    _ => $"There are {codeCount} active health warnings:",
                };
                return result;
            }
        }


        private void OnNewHealthCode(string desc, int code, bool isError)
        {
            // Codes are grouped by description text, so a changed description (language or expert
            // mode) would split or merge rows, which is why descriptions updates rebuild the whole
            // list.
            var healthDesc = HealthCodes.FirstOrDefault(s => s.Description == desc);
            if (healthDesc == null)
            {
                healthDesc = new HealthCodeVM(desc, code, isError);
                HealthCodes.Add(healthDesc);
            }
            else
            {
                healthDesc.AddCode(code, isError);
            }
            // Both properties derive from HealthCodes and must be raised after every change, since
            // neither is stored.
            OnPropertyChanged(nameof(HealthSummary));
            OnPropertyChanged(nameof(NumberOfCodes));
        }

        private void HealthStatus_OnHealthCodeAdded(object sender, ActiveHealthCodeEventArgs e)
        {
            if (DispatcherQueue.HasThreadAccess)
            {
                OnNewHealthCode(e.Description, e.Code, e.IsError);
            }
            else
                DispatcherQueue.EnqueueAsync(() => HealthStatus_OnHealthCodeAdded(sender, e));
        }

        private void HealthStatus_OnHealthCodeRemoved(object sender, ActiveHealthCodeEventArgs e)
        {
            if (DispatcherQueue.HasThreadAccess)
            {
                // Finds the row by code number, not description, because the removal event's
                // description may differ from the one the row was created with.
                var hasCode = HealthCodes.FirstOrDefault(s => s.Codes.ContainsKey(e.Code));
                if (hasCode != null)
                {
                    hasCode.RemoveCode(e.Code);
                    // A row with no codes left is removed so the list never shows an empty group.
                    if (hasCode.Codes.Count == 0)
                    {
                        this.HealthCodes.Remove(hasCode);
                    }
                    OnPropertyChanged(nameof(NumberOfCodes));
                    OnPropertyChanged(nameof(HealthSummary));
                }
                else
                {
                    //
                    // Race Condition Assert: This should not happen, however it has been encountered.
                    // Race Conditions: Where the model and the controller go out of sync.
                    //
                    LogManager.GetLogger().Warn("HealthStatus_OnHealthCodeRemoved called for health code that is not present? Race condition?");
                }
            }
            else
                DispatcherQueue.EnqueueAsync(() => HealthStatus_OnHealthCodeRemoved(sender, e));
        }
    }
}
