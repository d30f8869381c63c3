  /*
   * Holds one target of a drive file: its name, its az/el/range with quality, and either a sphere
   * diameter or a trihedral transform. It also offers commands to move the controller there, to
   * measure the target, or to hand delete and reorder to the page view model. Editing a coordinate
   * marks the target unmeasured. Scan takes the controller lock and measures a sphere or a
   * trihedral depending on IsTrihedral. After a successful scan it logs and asks the page view
   * model for a backup drive file.
   */
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Threading.Tasks;
  using CommunityToolkit.Mvvm.ComponentModel;
  using CommunityToolkit.Mvvm.Input;
  using AlbeNex.LR.Comm11;
  using AlbeNex.LR.Comm11.Core;
  using AlbeNex.LR.Comm11.DataTypes;
  using AlbeNex.LR.Comm11.Utils;
  using AlbeNex.LR.Common11;
  using AlbeNex.LR.Geom11;

  namespace AlbeNex.LR.UI11.ViewModels
  {
    internal partial class TargetVM : ObservableObject
    {
      /// <summary>
      /// Tri-state flag; the setter mirrors it into MeasuredNotNullable with null mapped to false,
      /// for bindings that need a plain bool.
      /// </summary>
      public bool? Measured
      {
        get { return _measured; }
        set
        {
          SetProperty(ref _measured, value);
          MeasuredNotNullable = value ?? false;
        }
      }

      private bool? _measured;

      /// <summary>
      /// A valid scan with quality 25 still leaves Measured false.
      /// </summary>
      private const double QualityThreshold = 30;

      [ObservableProperty]
      private string name = string.Empty;

      [ObservableProperty]
      private AzElRangeQuality azElRangeQuality = AzElRangeQuality.Invalid;

      [ObservableProperty]
      private bool measuredNotNullable;

      /// <summary>
      /// Each coordinate setter builds a new AzElRangeQuality that keeps the other two components
      /// and sets quality to NaN, so a hand-edited position never counts as measured.
      /// </summary>
      public double Az
      {
        get { return AzElRangeQuality.Az; }
        set
        {
          Measured = false;
          AzElRangeQuality = new AzElRangeQuality(value, AzElRangeQuality.El, AzElRangeQuality.Range, double.NaN);
        }
      }

      public double El
      {
        get { return AzElRangeQuality.El; }
        set
        {
          Measured = false;
          AzElRangeQuality = new AzElRangeQuality(AzElRangeQuality.Az, value, AzElRangeQuality.Range, double.NaN);
        }
      }

      public double Range
      {
        get { return AzElRangeQuality.Range; }
        set
        {
          Measured = false;
          AzElRangeQuality = new AzElRangeQuality(AzElRangeQuality.Az, AzElRangeQuality.El, value, double.NaN);
        }
      }

      public bool IsTrihedral { get; }

      /// <summary>
      /// After a manual edit this is NaN, and NaN &gt;= QualityThreshold is false.
      /// </summary>
      public double Quality => AzElRangeQuality.Quality;

      public double Diameter { get; }

      public Transform3D Transform { get; set; }

      public DriveFilePageViewModel ViewModel { get; }

      public Controller Controller { get; }

      public TargetVM(string name, AzElRangeQuality aerq, double diameter, DriveFilePageViewModel viewModel, Controller controller)
      {
        Name = name;
        AzElRangeQuality = aerq;
        Diameter = diameter;
        ViewModel = viewModel;
        Controller = controller;
      }

      /// <summary>
      /// Diameter stays 0 and IsTrihedral true, so Scan takes the trihedral branch.
      /// </summary>
      public TargetVM(string name, AzElRangeQuality aerq, Transform3D transform, DriveFilePageViewModel viewModel, Controller controller)
      {
        Name = name;
        AzElRangeQuality = aerq;
        Transform = transform;
        IsTrihedral = true;
        ViewModel = viewModel;
        Controller = controller;
      }

      /// <summary>
      /// All four components are copied, and this always builds a sphere target.
      /// </summary>
      public TargetVM(DriveTarget driveTarget, DriveFilePageViewModel viewModel, Controller controller)
      : this(driveTarget.Name, new AzElRangeQuality(driveTarget.AzElRangeQuality.Az, driveTarget.AzElRangeQuality.El, driveTarget.AzElRangeQuality.Range, driveTarget.AzElRangeQuality.Quality), driveTarget.Diameter, viewModel, controller)
      { }

      /// <summary>
      /// Transform and Measured are not carried into the DriveTarget.
      /// </summary>
      public DriveTarget ToDriveTarget() => new DriveTarget
      {
        AzElRangeQuality = AzElRangeQuality,
        Diameter = Diameter,
        Name = Name,
      };

      [RelayCommand]
      public async Task MoveTo()
      {
        // Returns silently if the controller is unavailable, the position is invalid, or the lock
        // is held elsewhere.
        if (!Controller.IsAvailable) return;
        if (!((AzElRange)AzElRangeQuality).IsValid()) return;

        // The lock is released when the method ends, after the awaited path finishes.
        using var controllerLock = Controller.TryLock();
        if (!controllerLock.IsLocked) return;

        var trajectoryRequest = new TrajectoryRequestBuilder((AzElRange)AzElRangeQuality).ToTrajectoryRequest();
        try
        {
          // Exceptions surface through the await and are logged rather than rethrown.
          await Task.Run(() => Controller.ScanPathAsync(trajectoryRequest, controllerLock, null));
        }
        catch (Exception ex)
        {
          ViewModel.AddLog($"Failed to move the LR to the location of {Name}.", LogLevel.Error);
          ex.Dismiss($"DriveFilePageViewModel: {ex.Message}", LogLevel.Error);
        }
      }

      [RelayCommand]
      public async Task Scan()
      {
        if (!Controller.IsConnected) return;
        using var controllerLock = Controller.TryLock();
        if (!controllerLock.IsLocked) return;

        try
        {
          if (!IsTrihedral)
          {
            // Measures at the controller's current position, not at this target's stored one; a
            // diameter of 38.1 gives radius 19.05.
            var (measurement, error) = await Controller.MeasureMatteSphereAsync((AzElRange)Controller.CurrentPosition, Diameter / 2, controllerLock, Compensations.All);
            // Any non-empty error string is a failure and invalidates the stored position.
            if (error != string.Empty)
            {
              ViewModel.AddLog($"Error measuring TB: {error}", LogLevel.Error);
              Measured = false;
              AzElRangeQuality = AzElRangeQuality.Invalid;
              return;
            }
            AzElRangeQuality = measurement;
            Measured = AzElRangeQuality.IsValid() && Quality >= QualityThreshold;
          }
          else
          {
            var (transform, probeDiameter, errors) = await Controller.MeasureTrihedralAsync((AzElRange)Controller.CurrentPosition, controllerLock);
            if (errors != string.Empty)
            {
              ViewModel.AddLog($"Error measuring Trihedral: {errors}", LogLevel.Error);
              Measured = false;
              Transform = Transform3D.Invalid;
              AzElRangeQuality = AzElRangeQuality.Invalid;
              // The page view model is notified on failure as well as on success.
              ViewModel.NotifyTrihedral();
              return;
            }
            Transform = transform;
            var translation = Transform.Translation.ToAzElRange();
            // The quality slot holds the returned probe diameter, so the threshold is compared
            // against that value.
            AzElRangeQuality = new AzElRangeQuality(translation.Az, translation.El, translation.Range, probeDiameter);
            Measured = AzElRangeQuality.IsValid() && Quality >= QualityThreshold;

            ViewModel.NotifyTrihedral();
          }
        }
        catch (OperationCanceledException)
        {
          ViewModel.AddLog($"Measurement of {Name} was cancelled.", LogLevel.Warn);
          return;
        }
        ViewModel.AddLog($"Successfully scanned {Name}.", LogLevel.Info);
        // Reached only after a measurement without an error string, since both error branches
        // return early.
        ViewModel.CreateBackupDriveFile();
      }

      /// <summary>
      /// Delete and reorder pass this instance to the page view model, which does the work.
      /// </summary>
      [RelayCommand]
      public Task Delete() => ViewModel.DeleteTarget(this);

      [RelayCommand]
      public Task ReorderUp() => ViewModel.ReorderUp(this);

      [RelayCommand]
      public Task ReorderDown() => ViewModel.ReorderDown(this);
    }
  }
