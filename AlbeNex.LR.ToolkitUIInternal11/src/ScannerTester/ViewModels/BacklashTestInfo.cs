/*
 * Holds the bindable state of one backlash test: its settings, run status, iteration progress,
 * formatted X/Y statistics and the commands that start or cancel it. CommunityToolkit generates a
 * notifying property for each annotated field. The NotifyPropertyChangedFor attributes re-raise
 * change events for the computed flags, so the view refreshes when Status, the iteration counters
 * or IsRunningAll change.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.ViewModels
{
    internal partial class BacklashTestInfo : ObservableObject
    {
        [ObservableProperty]
        private string testName = string.Empty;

        [ObservableProperty]
        private BacklashTestMotionType motionType;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ProgressPercent))]
        private int iterations = 50;

        [ObservableProperty]
        private double movement;

        /// <summary>
        /// Each computed property that reads Status is listed here; a new one must be added too, or
        /// the view will not refresh it.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(IsExecuting))]
        [NotifyPropertyChangedFor(nameof(HasResults))]
        [NotifyPropertyChangedFor(nameof(ShowStats))]
        [NotifyPropertyChangedFor(nameof(ShowStopButton))]
        [NotifyPropertyChangedFor(nameof(IsLocked))]
        [NotifyPropertyChangedFor(nameof(ProgressPercent))]
        private TestStatus status;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(IterationDisplay))]
        [NotifyPropertyChangedFor(nameof(ProgressPercent))]
        private int currentIteration;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ShowStopButton))]
        [NotifyPropertyChangedFor(nameof(IsLocked))]
        private bool isRunningAll;

        /// <summary>
        /// The statistics text shows a dash until results are written into these fields.
        /// </summary>
        [ObservableProperty]
        private string xAvgDiffDisplay = "—";

        [ObservableProperty]
        private string yAvgDiffDisplay = "—";

        [ObservableProperty]
        private string xStdDisplay = "—";

        [ObservableProperty]
        private string yStdDisplay = "—";

        [ObservableProperty]
        private string? csvFileName = null;

        [ObservableProperty]
        private double stepProgress = 0;

        [ObservableProperty]
        private IAsyncRelayCommand? runCommand = null;

        [ObservableProperty]
        private IRelayCommand? runCancelCommand = null;

        public static IList<BacklashTestMotionType> BacklashTestMotionTypes { get; } = Enum.GetValues(typeof(BacklashTestMotionType)).Cast<BacklashTestMotionType>().ToList();

        public bool IsExecuting => Status == TestStatus.Executing;
        public bool HasResults => Status is TestStatus.Complete or TestStatus.CompletedNoResults or TestStatus.Cancelled;
        public bool ShowStats => IsExecuting || HasResults;
        /// <summary>
        /// The per-test stop button is hidden during a run-all sequence, while IsLocked covers both
        /// that sequence and this test's own run.
        /// </summary>
        public bool ShowStopButton => IsExecuting && !IsRunningAll;
        public bool IsLocked => IsExecuting || IsRunningAll;
        public string IterationDisplay => $"{CurrentIteration} / {Iterations}";
        /// <summary>
        /// During execution the current iteration counts as unfinished: with 50 iterations and
        /// CurrentIteration 10, this gives 18%, then 20% once Status leaves Executing. Zero
        /// iterations gives 0 rather than dividing by zero.
        /// </summary>
        public double ProgressPercent => Iterations > 0 ? 100.0 * (IsExecuting ? (CurrentIteration - 1) : CurrentIteration) / Iterations : 0;
    }
}
