/*
 * Backs a page for building and editing a drive file: an ordered list of targets that holds at
 * most one trihedral target plus tooling-ball targets. Lists are created blank, imported from JSON
 * or from a backup, edited (add, delete, reorder), and exported back to JSON or to a background
 * backup. Import and AddTrihedral put the trihedral at index 0, and ReorderUp will not move a
 * target into the trihedral's slot. Several operations replace TargetList with a new collection,
 * so they raise its change notification themselves. NotifyTrihedral must follow any change that
 * can add or remove the trihedral, because HasTrihedral and IsTrihedralMeasured are computed from
 * the list and raise no notifications of their own.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Windows.Storage.Pickers;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;

namespace AlbeNex.LR.UI11.ViewModels
{
    internal partial class DriveFilePageViewModel : ControllerViewModel, INavigationAware
    {
        private readonly IUiService _uiService;

        [ObservableProperty]
        private TargetVM? selectedTarget;

        public DriveFilePageViewModel(INavigationService _, IUiService uiService)
        {
            _uiService = uiService;
        }

        public bool HasTrihedral => TargetList.Any(target => target.IsTrihedral);

        public bool IsTrihedralMeasured
        {
            get
            {
                // Reads the first trihedral in the list; with no trihedral the result is false
                // rather than an exception from First.
                return HasTrihedral ? TargetList.First(target => target.IsTrihedral).MeasuredNotNullable : false;
            }
        }

        public ObservableCollection<TargetVM> TargetList { get; set; } = new();

        public StatusMessageControlViewModel StatusMessageControl { get; } = new();

        public void OnNavigatedTo(object parameter)
        {
            OnActivated();
        }

        public void OnNavigatedFrom()
        {
            OnDeactivated();
        }

        [RelayCommand]
        public async Task CreateDriveFile()
        {
            if (!await ConfirmListClear())
            {
                return;
            }
            // The trihedral starts with invalid position and transform, so IsTrihedralMeasured
            // stays false until it is scanned.
            TargetList.Add(new TargetVM("Tri1", AzElRangeQuality.Invalid, Transform3D.Invalid, this, Controller));
            TargetList.Add(new TargetVM("Tb1", AzElRangeQuality.Invalid, 0.0127, this, Controller));
            NotifyTrihedral();

            AddLog($"Created blank Drive File with one trihedral target and one tooling ball target.");
        }

        [RelayCommand]
        public async Task ImportDriveFile()
        {
            // ConfirmListClear empties the list before the file picker opens, so cancelling the
            // picker below leaves the list empty.
            if (!await ConfirmListClear())
            {
                return;
            }

            var filter = new OpenFileDialogOptions
            {
                Folder = PathHelper.UserRootFolder(),
                Filters = new List<string> { "JSON Drive Files (*.json)|*.json" }
            };

            var filePath = await _uiService.OpenFile(filter);
            // An empty path is how the picker reports cancellation.
            if (filePath == string.Empty)
            {
                return;
            }

            try
            {
                // Parse and read errors from DriveFileIO.Import land in the catch block and are
                // logged as errors; a file with no targets returns false and logs its own message.
                if (Import(DriveFileIO.Import(filePath)))
                {
                    AddLog(new FileInfo(filePath).Name + " has been successfully imported.");
                }
            }
            catch (Exception ex)
            {
                AddLog("Drive file import failed.", LogLevel.Error);
                AddLog(ex.Message, LogLevel.Error);
            }
        }

        private bool Import(DriveFile driveFile)
        {
            if (driveFile.TargetList.Count == 0)
            {
                AddLog("Cannot import Drive File. It contains no targets.");
                return false;
            }
            // The trihedral's azimuth, elevation and range are derived from the translation of the
            // stored transform, and its quality is taken from the file.
            var azElRange = driveFile.Transform.Translation.ToAzElRange();
            var driveFileAzerqsRange = new AzElRangeQuality(azElRange.Az, azElRange.El, azElRange.Range, driveFile.TrihedralQuality);

            // The trihedral is inserted first so it leads the rebuilt list, followed by the file's
            // targets in file order.
            var targetList = new ObservableCollection<TargetVM>
            {
                new TargetVM(driveFile.TrihedralName, driveFileAzerqsRange, driveFile.Transform, this, Controller),
            };

            foreach (var target in driveFile.TargetList)
            {
                targetList.Add(new TargetVM(target, this, Controller));
            }
            TargetList = targetList;
            // A new collection was assigned, so the binding must be told to re-read the property
            // rather than relying on collection events.
            OnPropertyChanged(nameof(TargetList));
            NotifyTrihedral();

            SelectedTarget = TargetList[0];

            return true;
        }

        [RelayCommand]
        public async Task ExportDriveFile()
        {
            var filePath = await _uiService.SaveFile(new PickerConfig
            {
                PreferredLocation = PickerLocationId.Downloads,
                FileName = PathHelper.NameWithDate(nameof(DriveFile), ".json"),
                FileExtension = ".json"
            });
            if (filePath == string.Empty)
            {
                return;
            }

            // These defaults go into the file when the list has no trihedral.
            var trans = new Transform3D(Vector3D.Invalid);
            var trihedralQuality = double.NaN;
            var trihedralName = string.Empty;

            try
            {
                // First throws when no trihedral exists; the empty catch keeps the invalid, NaN
                // and empty defaults in that case.
                var trihedral = TargetList.First(target => target.IsTrihedral);
                trans = trihedral.Transform;
                trihedralQuality = trihedral.AzElRangeQuality.Quality;
                trihedralName = trihedral.Name;
            }
            catch { }

            // Only non-trihedral targets go into the target list; the trihedral is stored
            // separately through its transform, quality and name.
            var Targets = TargetList.Where(target => !target.IsTrihedral).Select(target => target.ToDriveTarget()).ToList();

            var driveFileIO = new DriveFileIO(Controller);
            driveFileIO.Export(
                new DriveFile
                {
                    TargetList = Targets,
                    Transform = trans,
                    TrihedralQuality = trihedralQuality,
                    TrihedralName = trihedralName
                }, filePath);

            AddLog("Drive file successfully exported");
        }

        [RelayCommand]
        public Task RestoreBackupDriveFile()
        {
            try
            {
                // Runs synchronously and returns a completed task; a false result from Import
                // covers a backup that has no targets.
                if (!Import(new DriveFileIO(Controller).ImportBackup()))
                {
                    AddLog("Backup Drive File failed to restore.");
                    return Task.CompletedTask;
                }
                AddLog("Backup Drive File has been successfully restored.");
            }
            catch (Exception ex)
            {
                AddLog("Backup Drive File failed to restore: " + ex.Message);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// async void runs fire-and-forget; exceptions from the background export are not observed
        /// by the caller. A copy of TargetList is taken on the calling thread and read in the background.
        /// </summary>
        public async void CreateBackupDriveFile()
        {
            // The snapshot is taken on the calling thread, so edits made to TargetList after this
            // point do not affect the backup being written.
            var snapshot = TargetList.ToList();
            await Task.Run(() =>
            {
                var Targets = snapshot.Where(target => !target.IsTrihedral).Select(target => target.ToDriveTarget()).ToList();

                var trans = new Transform3D(Vector3D.Invalid);
                var trihedralQuality = double.NaN;
                var trihedralName = string.Empty;

                try
                {
                    var trihedral = snapshot.First(target => target.IsTrihedral);
                    trans = trihedral.Transform;
                    trihedralQuality = trihedral.AzElRangeQuality.Quality;
                    trihedralName = trihedral.Name;
                }
                catch { }

                var driveFileIO = new DriveFileIO(Controller);

                driveFileIO.Export(
                    new DriveFile
                    {
                        TargetList = Targets,
                        Transform = trans,
                        TrihedralQuality = trihedralQuality,
                        TrihedralName = trihedralName
                    }, null);
            });
        }

        [RelayCommand]
        public Task AddTarget()
        {
            int oldTargetIdx;
            try
            {
                // The new number continues from the last target's name, read from its third
                // character on: a last target named "Tb7" gives "Tb8".
                var lastTarget = TargetList[TargetList.Count - 1];
                oldTargetIdx = int.Parse(lastTarget.Name[2..]);
            }
            catch
            {
                // Reached when the list is empty (index -1 throws) or the last name does not
                // parse: an empty list gives "Tb1", and a list holding only "Tri1" fails on "i1"
                // and gives "Tb2" from the count of 1.
                oldTargetIdx = TargetList.Count;
            }

            var targetName = $"Tb{oldTargetIdx + 1}";
            TargetList.Add(new TargetVM(targetName, AzElRangeQuality.Invalid, 0.0127, this, Controller));

            AddLog("Added target " + targetName + " to the Drive File");

            return Task.CompletedTask;
        }

        [RelayCommand]
        public Task AddTrihedral()
        {
            if (HasTrihedral)
            {
                AddLog("Trihedral already exists in the Drive File, aborting.");
                return Task.CompletedTask;
            }

            string targetName = "Tri1";
            var target = new TargetVM(targetName, AzElRangeQuality.Invalid, Transform3D.Invalid, this, Controller);
            // The list is rebuilt with the new trihedral first instead of appending, keeping the
            // trihedral at index 0.
            var targetList = new ObservableCollection<TargetVM>
            {
                target
            };

            foreach (var t in TargetList)
            {
                targetList.Add(t);
            }

            TargetList = targetList;
            OnPropertyChanged(nameof(TargetList));

            NotifyTrihedral();

            AddLog("Added target " + targetName + " to the Drive File");

            return Task.CompletedTask;
        }

        [RelayCommand]
        public Task DeleteTarget(TargetVM? target)
        {
            try
            {
                TargetList.Remove(target!);
                // A null target gets past Remove and throws here; the empty catch turns that into
                // a silent no-op.
                if (target!.IsTrihedral)
                {
                    NotifyTrihedral();
                }
                AddLog("Removed " + target!.Name + " from the Drive File");
            }
            catch (Exception)
            { }

            return Task.CompletedTask;
        }

        [RelayCommand]
        private async Task TransformTargets()
        {
            // A trihedral must already be measured, because its pre-scan transform is the
            // reference frame for moving the other targets.
            if (!IsTrihedralMeasured)
            {
                return;
            }
            var trihedral = TargetList.First(target => target.IsTrihedral)!;

            // The transform is captured before Scan, which replaces trihedral.Transform; reading
            // it afterwards would make the old and new frames equal.
            var oldTransform = trihedral.Transform;

            await trihedral.Scan();

            var transform = trihedral.Transform;

            foreach (var target in TargetList.Where(target => !target.IsTrihedral))
            {
                // Each target's position is first expressed in the old trihedral frame and then
                // mapped into the world through the new transform, so targets follow the
                // trihedral's movement.
                var oldSpCenInTriWrl = oldTransform.InverseMultiply(target.AzElRangeQuality);
                var newSpCenInWrl = transform * oldSpCenInTriWrl;


                // Quality is set to NaN because the repositioned targets were computed, not
                // measured.
                target!.AzElRangeQuality = new AzElRangeQuality(newSpCenInWrl, double.NaN);
            }
        }

        [RelayCommand]
        private void OpenLogFolder()
        {
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                {
                    Arguments = PathHelper.MeasurementsFolder(Controller.HostName),
                    FileName = "explorer.exe"
                });
            }
            catch (Exception ex)
            {
                // Failures to launch Explorer are passed to ExceptionHelper.Dismiss and logged at
                // error level instead of propagating.
                ExceptionHelper.Dismiss(ex, "Unable to open measurements log folder: " + ex.Message, LogLevel.Error);
            }
        }

        [RelayCommand]
        public Task ReorderUp(TargetVM target)
        {
            int index = TargetList.IndexOf(target);
            // An index of -1 (target not in the list) or 0 does nothing, and a target directly
            // below the trihedral stays put, so the trihedral keeps its leading slot.
            if (index <= 0 || TargetList.ElementAt(index - 1).IsTrihedral)
            {
                return Task.CompletedTask;
            }
            Reorder(index, index - 1);
            return Task.CompletedTask;
        }
        [RelayCommand]
        public Task ReorderDown(TargetVM target)
        {
            int index = TargetList.IndexOf(target);
            // No bounds check is made here: for the last item the swap index equals Count, and
            // Reorder's indexer throws, leaving the list unchanged.
            Reorder(index, index + 1);
            return Task.CompletedTask;
        }

        private void Reorder(int originalIdx, int swapIdx)
        {
            try
            {
                // Swaps two positions by building a new collection: swapping 1 and 2 in [A, B, C]
                // yields [A, C, B]. An out-of-range index throws inside the loop and the empty
                // catch keeps the old list.
                var reordered = new ObservableCollection<TargetVM>();
                for (int i = 0; i < TargetList.Count; i++)
                {
                    if (i == swapIdx)
                    {
                        reordered.Add(TargetList[originalIdx]);
                    }
                    else if (i == originalIdx)
                    {
                        reordered.Add(TargetList[swapIdx]);
                    }
                    else
                    {
                        reordered.Add(TargetList[i]);
                    }
                }

                TargetList = reordered;
            }
            catch (Exception) { }

            // Raised even when the swap failed; the binding then just re-reads the unchanged list.
            OnPropertyChanged(nameof(TargetList));
        }

        private async Task<bool> ConfirmListClear()
        {
            // An empty list needs no confirmation, so no dialog is shown.
            if (TargetList.Count == 0)
            {
                return true;
            }
            if (!await _uiService.ConfirmationDialog("Clear Target List", "Are you sure you want to clear the current target list?"))
            {
                return false;
            }
            // Clearing happens only after the user confirms; a declined dialog leaves the list
            // untouched and returns false so the caller stops.
            TargetList.Clear();
            return true;
        }

        public void AddLog(string msg, LogLevel logLevel = LogLevel.Info)
        {
            // Every message is tagged with the same source label, so all entries from this page
            // group together in the status control.
            StatusMessageControl.Add(new StatusMessage(msg, "Drive File Creator", logLevel));
        }

        public void NotifyTrihedral()
        {
            // Both computed properties depend on the list contents, so both are refreshed
            // together.
            OnPropertyChanged(nameof(HasTrihedral));
            OnPropertyChanged(nameof(IsTrihedralMeasured));
        }
    }
}
