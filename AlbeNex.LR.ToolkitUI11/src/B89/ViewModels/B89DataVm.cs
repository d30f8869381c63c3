/*
 * Holds one B89 session: the drive file, operator name, full flag and a list of view models built
 * from a B89Data model. A session starts from a drive file (CreateNew) or a saved JSON file (Load,
 * Restore), and both paths go through FromModel, which rebuilds Views; the caller then selects the
 * first view. ToModel does the reverse for Save and Backup. Controller state and position
 * callbacks track whether the instrument is in backsight and tell the selected view to refresh.
 * The pair statistics and the two ScottPlot renderers only read Views.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.UI.Xaml.Controls;
using Newtonsoft.Json;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Geom;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.ToolkitUI11.B89.Models;
using AlbeNex.LR.ToolkitUI11.Calibration.Models;
using AlbeNex.LR.ToolkitUI11.Calibration.ViewModels;
using AlbeNex.LR.UI11.Helpers;
using AlbeNex.LR.UI11.ViewModels;
using ScottPlot;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;

namespace AlbeNex.LR.ToolkitUI11.B89.ViewModels;

partial class B89DataVm : ControllerViewModel
{
    public double QualityThreshold { get; private set; } = 30;
    public const double ThresholdIntraBallDistancesStdDev = 0.001;

    public DriveFile DriveFile { get; set; } = new DriveFile();

    internal ObservableCollection<B89ViewVm> Views = new ObservableCollection<B89ViewVm>();
    public double TrihedralQualityThreshold { get; private set; }
    public bool IsFull { get; private set; }
    public const string DefaultFileName = "B89";
    public const string DefaultLogFolderName = "B89RawDataLog";
    private B89ViewVm? _selectedView;

    /// <summary>
    /// Null means no position has been seen since the last connect, or since a disconnect or error
    /// reset it.
    /// </summary>
    private bool? _isCurrentPosBacksight;

    public B89PageViewModel PageVm { get; }

    /// <summary>
    /// The selected view is told about the backsight state on every assignment, even when
    /// SetProperty finds the value unchanged, so a newly selected view picks up the current state.
    /// </summary>
    internal B89ViewVm? SelectedView
    {
        get => _selectedView; 
        set
        {
            SetProperty(ref _selectedView, value);
            SelectedView?.IsCurrentPosBacksightChanged();
        }
    }

    public bool IsCurrentPosBackSight
    {
        get => _isCurrentPosBacksight ?? false;
        private set
        {
            // The early return applies only once a value is known. While the field is null, the
            // first position after a (re)connect always reaches the selected view.
            if (_isCurrentPosBacksight != null && _isCurrentPosBacksight == value)
            {
                return;
            }

            _isCurrentPosBacksight = value;
            SelectedView?.IsCurrentPosBacksightChanged();
        }
    }

    /// <summary>
    /// Targets are read as consecutive pairs (0,1), (2,3) and so on, and only from the first view,
    /// so Views must not be empty and the target count is expected to be even. For example, six
    /// targets with target 3 unmeasured give 2.
    /// </summary>
    public int IntraBallN
    {
        get
        {
            B89ViewVm view = Views[0];
            int n = 0;
            for (int c = 0; c < view.Targets.Count; c += 2)
            {
                if (view.Targets[c].IsMeasured && view.Targets[c + 1].IsMeasured)
                {
                    n++;
                }
            }

            return n;
        }
    }
    /// <summary>
    /// This is the mean distance between the two measured points of each fully measured pair in the
    /// first view, using the same pairing as IntraBallN.
    /// </summary>
    public double IntraBallDistance
    {
        get
        {
            B89ViewVm view = Views[0];
            Stat stat = new Stat();
            for (int c = 0; c < view.Targets.Count; c += 2)
            {
                if (view.Targets[c].IsMeasured && view.Targets[c + 1].IsMeasured)
                {
                    Vector3D p1 = view.Targets[c].MeasuredPoint.ToPoint3D();
                    Vector3D p2 = view.Targets[c + 1].MeasuredPoint.ToPoint3D();
                    stat.Update(p1.DistanceTo(p2));
                }
            }

            return stat.Mean;
        }
    }
    /// <summary>
    /// This uses the same pairs as IntraBallDistance but returns their spread through Stat.StdDev
    /// instead of the mean.
    /// </summary>
    public double IntraBallDistanceStdDev
    {
        get
        {
            B89ViewVm view = Views[0];
            Stat stat = new Stat();
            for (int c = 0; c < view.Targets.Count; c += 2)
            {
                if (view.Targets[c].IsMeasured && view.Targets[c + 1].IsMeasured)
                {
                    Vector3D p1 = view.Targets[c].MeasuredPoint.ToPoint3D();
                    Vector3D p2 = view.Targets[c + 1].MeasuredPoint.ToPoint3D();
                    stat.Update(p1.DistanceTo(p2));
                }
            }

            return stat.StdDev;
        }
    }

    internal B89DataVm(B89PageViewModel pageVm)
    {
        PageVm = pageVm;
    }

    protected override void OnControllerStateChanged(DeviceState oldState, DeviceState newState)
    {
        SelectedView?.RefreshUiStatus();
        // Forgetting the backsight state here makes the next OnPositionChanged notify the view
        // even if the value matches the old one.
        if (newState is DeviceState.Disconnected or DeviceState.Error)
        {
            _isCurrentPosBacksight = null;
        }
    }

    protected override void OnPositionChanged()
    {
        IsCurrentPosBackSight = Controller.CurrentPosition.IsBackSight;
    }

    /// <summary>
    /// The selection is nulled after the views are cleared, so it never points at a view that is no
    /// longer in the list.
    /// </summary>
    public void Clear()
    {
        Views.Clear();
        SelectedView = null;
    }

    /// <summary>
    /// The drive file must have at least three targets and a valid trihedral transform. Repeat
    /// counts come from application settings. Any failure, including an import error, is reported
    /// as a status message and clears the session instead of leaving it half built.
    /// </summary>
    public void CreateNew(string driveFilePath, bool isFull)
    {
        try
        {
            DriveFile driveFile = DriveFileIO.Import(driveFilePath);
            if (driveFile.TargetList.Count < 3)
            {
                throw new Exception("B89 Drive File must have at least 3 targets");
            }

            if (!driveFile.Transform.IsValid())
            {
                throw new Exception("B89 Drive File must have a valid trihedral measurement");
            }
            B89Data angleCalData = new B89Data(driveFile, isFull, Context.Instance.ApplicationSettings.ToolkitB89.NumEndOnRepeats, Context.Instance.ApplicationSettings.ToolkitB89.NumStandardViewRepeats);
            FromModel(angleCalData);
            SelectedView = Views.FirstOrDefault();
        }
        catch (Exception ex)
        {
            AddStatusMessage("Unable to create new B89 from chosen drive file. Error: " + ex.Message, LogLevel.Error);
            Clear();
        }
    }

    /// <summary>
    /// The backup path includes the controller host name, so each controller keeps its own last
    /// state. Errors are reported, not thrown.
    /// </summary>
    public void Backup()
    {
        try
        {
            string backupFilePath = PathHelper.LrLogFileName("LastB89Data", ".json", PathHelper.LrFilePath.ApplicationSettings, Controller.HostName);
            Save(backupFilePath);
        }
        catch (Exception ex)
        {
            AddStatusMessage("Unable to back up current angle calibration state. Error: " + ex.Message, LogLevel.Error);
        }
    }

    /// <summary>
    /// A missing backup clears the session and returns false. Exceptions from Load are not caught
    /// here.
    /// </summary>
    public bool Restore()
    {
        string backupFilePath = PathHelper.LrLogFileName("LastB89Data", ".json", PathHelper.LrFilePath.ApplicationSettings, Controller.HostName);
        if (!File.Exists(backupFilePath))
        {
            Clear();
            return false;
        }

        Load(backupFilePath);
        return true;
    }

    /// <summary>
    /// The default empty name fails File.Exists and throws. The method either throws or returns
    /// true.
    /// </summary>
    public bool Load(string filename = "")
    {
        if (!File.Exists(filename))
        {
            throw new ArgumentException("File '" + filename + "' does not exist.");
        }
    
        B89Data? importedData = FileIO.Load<B89Data>(filename);

        if (importedData == null)
        {
            throw new Exception("Unable to deserialize Angle Cal data from '" + filename + "'.");
        }

        FromModel(importedData);
        SelectedView = Views.FirstOrDefault();
        return true;
    }

    public void Save(string filename)
    {
        FileIO.Save(filename, ToModel());
    }

    /// <summary>
    /// DriveFile is passed by reference, while each view is converted through its own ToModel.
    /// </summary>
    public B89Data ToModel()
    {
        B89Data model = new B89Data
        {
            DriveFile = DriveFile,
            Views = Views.Select(v => v.ToModel()).ToList(),
            OperatorName = OperatorName,
            IsFull = IsFull
        };
        return model;
    }

    [ObservableProperty]
    private string _operatorName = string.Empty;

    /// <summary>
    /// Clear runs first so that loading never appends to existing views. Each view model gets this
    /// instance as its parent. Selection is left to the callers.
    /// </summary>
    void FromModel(B89Data model)
    {
        Clear();
        DriveFile = model.DriveFile;
        OperatorName = model.OperatorName;
        IsFull = model.IsFull;

        foreach (B89ViewVm view in model.Views.Select(v => new B89ViewVm(this, v)))
        {
            Views.Add(view);
        }
    }
    
    private void AddStatusMessage(string message, LogLevel level = LogLevel.Info)
    {
        PageVm.AddStatusMessage(message, DefaultFileName, level, "");
    }

    /// <summary>
    /// Only SinglePass and RepeatPass views are plotted. The x position advances for every error
    /// percentage, including non-finite ones, so skipped values leave gaps. Ratios are scaled by
    /// 100 into percent of MPE.
    /// </summary>
    public void RenderB89Chart(Plot plot)
    {
        plot.Title("B89 Results");
        plot.XLabel("Measurement #");
        plot.YLabel("% MPE");

        var errorViews = Views.Where(v => v.ViewType is B89View.B89ViewType.SinglePass or B89View.B89ViewType.RepeatPass).ToList();

        if (errorViews.Count == 0)
        {
            return;
        }

        List<double> data_x = [];
        List<double> data_y = [];

        int xOffset = 0;
        string prevBarPos = string.Empty;
        int lastBarPlotted = 0;
        foreach (B89ViewVm view in errorViews)
        {
            // When the bar position changes, a dashed separator goes half a step after the last x,
            // and the previous group's label is centred over that group. For example, if the first
            // group has four values, the line sits at 4.5, the label at (4+0)/2 = 2, and xOffset
            // becomes 4.
            if (view.BarPosition != prevBarPos && prevBarPos != string.Empty)
            {
                int markXpoint = lastBarPlotted;
                var line = plot.Add.Line(markXpoint + .5, -100, markXpoint + .5, 100);
                line.LineColor = Color.FromColor(System.Drawing.Color.Black);
                line.LinePattern = LinePattern.Dashed;
                var text = plot.Add.Text(prevBarPos, (markXpoint + xOffset) / (double)2, 120);
                text.LabelAlignment = Alignment.MiddleCenter;
                xOffset = markXpoint;
            }

            foreach (double p in view.ErrorPercentages)
            {
                lastBarPlotted++;
                if (double.IsFinite(p))
                {
                    data_x.Add(lastBarPlotted);
                    data_y.Add(p * 100);
                }
            }

            prevBarPos = view.BarPosition;
        }

        // The final group has no following change to trigger its label, so it is added after the
        // loop.
        var lastText = plot.Add.Text(prevBarPos, (lastBarPlotted + xOffset) / (double)2, 120);
        lastText.LabelAlignment = Alignment.MiddleCenter;

        if (data_x.Count > 0)
        {
            var scatter = plot.Add.ScatterPoints(data_x, data_y);
            scatter.MarkerColor = Color.FromColor(System.Drawing.Color.Blue);
        }

        // Green lines mark ±50% of MPE and red lines mark ±100%, all spanning the full x range.
        var greenPosMpeline = plot.Add.Line(0, -50, lastBarPlotted + 1, -50);
        greenPosMpeline.Color = Color.FromColor(System.Drawing.Color.Green);

        var greenNegMpeline = plot.Add.Line(0, 50, lastBarPlotted + 1, 50);
        greenNegMpeline.Color = Color.FromColor(System.Drawing.Color.Green);

        var redPosMpeline = plot.Add.Line(0, -100, lastBarPlotted + 1, -100);
        redPosMpeline.Color = Color.FromColor(System.Drawing.Color.Red);

        var redNegMpeline = plot.Add.Line(0, 100, lastBarPlotted + 1, 100);
        redNegMpeline.Color = Color.FromColor(System.Drawing.Color.Red);

        // Autoscale fits the y axis, and the x range is then pinned to 0..last+1 so the end points
        // are not on the frame edge.
        plot.Axes.AutoScale();
        plot.Axes.Bottom.Min = 0;
        plot.Axes.Bottom.Max = lastBarPlotted + 1;
    }

    /// <summary>
    /// Only the first Initial view is used. Pair i is plotted at x = i+1 with its length in user
    /// units.
    /// </summary>
    public void RenderB89EndOnChart(Plot plot)
    {
        plot.Title("B89 End-On Lengths");
        plot.XLabel("Measurement ");
        plot.YLabel($"Length ({UnitsHelper.LinearAbbrev})");

        B89ViewVm? view = Views.FirstOrDefault(v => v.ViewType == B89View.B89ViewType.Initial);

        if (view == null)
        {
            return;
        }

        List<double> data_x = [];
        List<double> data_y = [];

        for (int i = 0; i < view.Targets.Count / 2; i++)
        {
            B89TargetVm t1 = view.Targets[i * 2];
            B89TargetVm t2 = view.Targets[(i * 2) + 1];

            // Unmeasured pairs yield NaN and are skipped, leaving a gap at that x.
            double length = (t1.IsMeasured && t2.IsMeasured) ? t1.MeasuredPoint.ToPoint3D().DistanceTo(t2.MeasuredPoint.ToPoint3D()) : double.NaN;

            if (double.IsFinite(length))
            {
                data_x.Add(i + 1);
                data_y.Add(UnitsHelper.LinearToUser(length));
            }
        }

        if (data_x.Count > 0)
        {
            plot.Add.Scatter(data_x, data_y);
        }

        plot.Axes.AutoScale();
        plot.Axes.Bottom.Min = 0;
        plot.Axes.Bottom.Max = view.Targets.Count / 2 + 1;
        // Manual ticks put labels only on whole pair numbers from 1 to the pair count.
        plot.Axes.Bottom.TickGenerator = new ScottPlot.TickGenerators.NumericManual(Enumerable.Range(1, view.Targets.Count/ 2).Select(t => new Tick(t, t.ToString())).ToArray());
    }
}
