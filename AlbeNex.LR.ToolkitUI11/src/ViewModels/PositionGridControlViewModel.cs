/*
 * Keeps an editable list of motion-control target rows (active flag, azimuth, elevation, focus
 * counts) for a motion control page and persists it to a .json-named settings file between visits.
 * Navigating to the page calls OnActivated and, only if the list is empty, loads the saved list or
 * otherwise seeds five rows around the controller's position. The add and remove commands edit the
 * list relative to SelectedIndex. Leaving the page saves the list before OnDeactivated, and
 * controller state changes make every entry refresh its status. Range and focus counts convert
 * using the firmware's focus constants when connected and default constants otherwise.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.ViewModels;

namespace AlbeNex.LR.ToolkitUI11.ViewModels
{
    internal partial class PositionGridControlViewModel : ControllerViewModel, INavigationAware
    {
        /// <summary>
        /// Created lazily on first access to the matching property, so each property returns the
        /// same command instance afterwards.
        /// </summary>
        private ICommand _addPositionCommand;
        private ICommand _removePositionCommand;

        /// <summary>
        /// Row index in PositionEntries; -1 means no selection, which LoadPositions sets while the
        /// list is empty.
        /// </summary>
        [ObservableProperty]
        private int _selectedIndex;

        public PositionGridControlViewModel(MotionControlPageViewModel context)
        {
            Context = context;
            PositionEntries = new();
        }

        private MotionControlPageViewModel Context { get; }

        public ObservableCollection<MotionControlPositionEntry> PositionEntries { get; }

        private static string PreviousSessionPositionsFileName =>
            PathHelper.LrLogFileName("MotionControlPositions", ".json",
                PathHelper.LrFilePath.Settings);

        public ICommand AddPositionCommand => _addPositionCommand ??= new RelayCommand(OnAddPositionCommand);
        public ICommand RemovePositionCommand => _removePositionCommand ??= new RelayCommand(OnRemovePositionCommand);

        private void RefreshStatus()
        {
            foreach (MotionControlPositionEntry position in PositionEntries)
            {
                position.RefreshStatus();
            }
        }

        /// <summary>
        /// Seeding runs only when the saved file gives no rows, so a saved list always takes
        /// precedence over generated defaults.
        /// </summary>
        private void InitializePositions()
        {
            LoadPositions(PreviousSessionPositionsFileName);
            if (PositionEntries.Count > 0)
            {
                return;
            }

            // Moves an angle 5 degrees away from zero inside ±45 degrees and toward zero outside
            // it, e.g. 10° becomes 15°, -10° becomes -15°, 60° becomes 55°, -60° becomes -55°.
            double AddAzOffsetD2R(double d)
            {
                return d >= Math.PI / 4.0 ? d - Geom11.Angle.D2R(5) :
                    d >= 0 ? d + Geom11.Angle.D2R(5) :
                    d >= -Math.PI / 4.0 ? d - Geom11.Angle.D2R(5) : d + Geom11.Angle.D2R(5);
            }

            // Same rule as the azimuth offset but with a ±22.5 degree band, e.g. 20° becomes 25°
            // and 30° becomes 25°.
            double AddElOffsetD2R(double d)
            {
                return d >= Math.PI / 8.0 ? d - Geom11.Angle.D2R(5) :
                    d >= 0 ? d + Geom11.Angle.D2R(5) :
                    d >= -Math.PI / 8.0 ? d - Geom11.Angle.D2R(5) : d + Geom11.Angle.D2R(5);
            }

            // Ranges of 5 or more drop by 1 and smaller ones rise by 1, e.g. 2 becomes 3 and 8
            // becomes 7.
            double AddRgOffset(double d)
            {
                return d >= 5.0 ? d - 1.0 : d + 1.0;
            }

            // Default if not connected
            Geom11.AzElRange azr = Geom11.AzElRange.Origin;
            // The controller's current position is cast to AzElRange and replaces the origin
            // default only while connected.
            if (Controller.IsConnected)
            {
                azr = (Geom11.AzElRange)Controller.CurrentPosition;
            }

            // First row has current position
            PositionEntries.Add(new MotionControlPositionEntry(Context)
            { Active = true, Az = azr.Az, El = azr.El, Fs = RangeToCounts(azr.Range) });

            // Second row has az = current +/- 5 degrees
            PositionEntries.Add(new MotionControlPositionEntry(Context)
            { Active = true, Az = AddAzOffsetD2R(azr.Az), El = azr.El, Fs = RangeToCounts(azr.Range) });

            // Third row has az = current +/- 5 degrees and el = current +/- 5 degrees
            PositionEntries.Add(new MotionControlPositionEntry(Context)
            { Active = true, Az = AddAzOffsetD2R(azr.Az), El = AddElOffsetD2R(azr.El), Fs = RangeToCounts(azr.Range) });

            // Fourth row has el = current +/- 5 degrees
            PositionEntries.Add(new MotionControlPositionEntry(Context)
            { Active = true, Az = azr.Az, El = AddElOffsetD2R(azr.El), Fs = RangeToCounts(azr.Range) });

            // Fifth row has range +/- 1
            PositionEntries.Add(new MotionControlPositionEntry(Context)
            { Active = true, Az = azr.Az, El = azr.El, Fs = RangeToCounts(AddRgOffset(azr.Range)) });
        }

        private void OnAddPositionCommand()
        {
            // When disconnected the new row uses azimuth 0, elevation 0 and range 2, not the
            // origin used when seeding.
            Geom11.AzElRange azr = new(0, 0, 2);
            if (Controller.IsConnected)
            {
                azr = (Geom11.AzElRange)Controller.CurrentPosition;
            }

            MotionControlPositionEntry position = new(Context)
            { Active = true, Az = azr.Az, El = azr.El, Fs = RangeToCounts(azr.Range) }; ;

            // With a selection the row goes directly after it; with -1 it is appended at the end.
            if (SelectedIndex >= 0)
            {
                PositionEntries.Insert(SelectedIndex + 1, position);
            }
            else
            {
                PositionEntries.Add(position);
            }

            // Moves the selection one row down, kept within the list, e.g. selected 2 with the new
            // row inserted at 3 gives 3, while -1 with an appended row gives 0.
            SelectedIndex = Math.Clamp(SelectedIndex + 1, 0, PositionEntries.Count - 1);
        }

        private void OnRemovePositionCommand()
        {
            // With no selection (-1) nothing is removed.
            if (SelectedIndex >= 0)
            {
                PositionEntries.RemoveAt(SelectedIndex);
            }
        }

        #region File I/O
        /// <summary>
        /// Plain field-only copy of each row, so the file holds only the four values and not the
        /// entry objects or their context.
        /// </summary>
        private class MotionControlSerializationData
        {
            public class MotionControlPosition
            {
                public bool Active;
                public double Az;
                public double El;
                public int Fs;
            }

            public List<MotionControlPosition> Positions = new();
        }

        /// <summary>
        /// Any exception is logged through ExceptionHelper.Dismiss instead of thrown, so
        /// OnNavigatedFrom still reaches OnDeactivated.
        /// </summary>
        public void SavePositions(string filename)
        {
            try
            {
                var data = new MotionControlSerializationData
                {
                    Positions = PositionEntries.Select(p => new MotionControlSerializationData.MotionControlPosition
                    {
                        Active = p.Active,
                        Az = p.Az,
                        El = p.El,
                        Fs = p.Fs
                    }).ToList()
                };

                FileIO.Save(filename, data, "MotionControlPositions");
            }
            catch (Exception ex)
            {
                ExceptionHelper.Dismiss(ex, "Unable to save positions to file.",
                    Common11.LogLevel.Error);
            }
        }

        public void LoadPositions(string filename)
        {
            try
            {
                // The list is cleared only after the file loads, so a failed load leaves the
                // current rows untouched.
                var data = FileIO.Load<MotionControlSerializationData>(filename,
                    "MotionControlPositions");
                PositionEntries.Clear();
                SelectedIndex = -1;

                if (data.Positions.Count <= 0)
                {
                    return;
                }

                foreach (var position in data.Positions)
                {
                    PositionEntries.Add(new MotionControlPositionEntry(Context)
                    { Active = position.Active, Az = position.Az, El = position.El, Fs = position.Fs });
                }

                // Selects the first row only when at least one row was loaded; an empty file
                // leaves the list empty with SelectedIndex at -1.
                SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                ExceptionHelper.Dismiss(ex, "Unable to load positions from file.",
                    Common11.LogLevel.Error);
            }
        }
        #endregion

        public void OnNavigatedTo(object parameter)
        {
            OnActivated();

            // Returning to the page keeps the rows already in memory instead of reloading the
            // file.
            if (PositionEntries.Count == 0)
            {
                InitializePositions();
            }

            RefreshStatus();
        }

        public void OnNavigatedFrom()
        {
            // Saving happens before OnDeactivated so the list is written while the page is still
            // active.
            SavePositions(PreviousSessionPositionsFileName);
            OnDeactivated();
        }

        protected override void OnControllerStateChanged(Comm11.Core.DeviceState oldState, Comm11.Core.DeviceState newState)
        {
            RefreshStatus();
        }

        /// <summary>
        /// Focus counts come from Geom11.Range.RgToCnt with default focus constants while
        /// disconnected and the firmware's constants while connected.
        /// </summary>
        public int RangeToCounts(double range)
        {
            if (!IsConnected)
            {
                return Geom11.Range.RgToCnt(range, Geom11.Range.DefaultFocusConstants);
            }
            return Geom11.Range.RgToCnt(range, Controller.FirmwareSettings.Properties.FocusConstants);
        }

        /// <summary>
        /// Inverse of RangeToCounts, choosing the focus constants the same way from IsConnected.
        /// </summary>
        public double CountsToRange(int counts)
        {
            if (!IsConnected)
            {
                return Geom11.Range.CntToRg(counts, Geom11.Range.DefaultFocusConstants);
            }
            return Geom11.Range.CntToRg(counts, Controller.FirmwareSettings.Properties.FocusConstants);
        }
    }
}
