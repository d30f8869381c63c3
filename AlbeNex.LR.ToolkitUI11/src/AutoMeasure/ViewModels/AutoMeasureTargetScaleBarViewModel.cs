/*
 * Links two tooling-ball targets into a scale bar and, during an auto-measure run, computes the
 * distance between their measured locations for the current iteration. The Tb1 and Tb2 setters
 * keep the string ids in the protobuf model in step with the linked view models. AutoMeasure
 * checks its preconditions in order, and the first one that fails is recorded through
 * AddErrorResult. Successful and failed outcomes both take the same path: they are appended to
 * Model.Sb.Results, sent to the page as a data-changed message, and appended as a row to a CSV
 * log.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using Google.Protobuf.WellKnownTypes;
using Microsoft.UI.Xaml;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto;
using AzElRange = AlbeNex.LR.Geom11.AzElRange;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.Helpers;

// ReSharper disable CommentTypo

namespace AlbeNex.LR.ToolkitUI11.AutoMeasure.ViewModels
{
    internal class AutoMeasureTargetScaleBarViewModel : AutoMeasureTargetViewModel
    {
        public override string TargetTypeAbbrev { get; } = "SB";

        private AutoMeasureTargetToolingBallViewModel? _tb1;
        private AutoMeasureTargetToolingBallViewModel? _tb2;

        public AutoMeasureTargetScaleBarViewModel(AutoMeasurePlanViewModel plan, Target model, AutoMeasureTargetToolingBallViewModel? tb1 = null, AutoMeasureTargetToolingBallViewModel? tb2 = null) : base(plan, model)
        {
            // Everything below reads Model.Sb without checking the oneof case, so a model whose
            // detail is not a scale bar is rejected here.
            if (model.DetailCase != Target.DetailOneofCase.Sb)
            {
                throw new ArgumentException("Target must be ScaleBar to use this constructor").Log();
            }
            IsMoveToAvailable = false;
            IsMeasureAvailable = false;

            // A null argument skips the setter, so the ids already in Model.Sb are kept rather
            // than blanked.
            if (tb1 != null)
            {
                Tb1 = tb1;
            }

            if (tb2 != null)
            {
                Tb2 = tb2;
            }
        }

        public AutoMeasureTargetToolingBallViewModel? Tb1
        {
            get => _tb1;
            set
            {
                _tb1 = value;
                // Only the ball's id is stored in the model, and a null ball stores an empty
                // string. This setter raises no change notification, so Description is not
                // refreshed unless a caller uses NotifyDescriptionChanged.
                Model.Sb.Tb1 = value?.Model.Id ?? string.Empty;
            }
        }

        public AutoMeasureTargetToolingBallViewModel? Tb2
        {
            get => _tb2;
            set
            {
                _tb2 = value;
                Model.Sb.Tb2 = value?.Model.Id ?? string.Empty;
            }
        }

        public override string Description
        {
            get
            {
                // For balls named A and B with IsAbsolute set, this yields "Scale Bar A to B (Abs:
                // <nominal length>)", followed by the frequency suffix. A null ball leaves an
                // empty name in the text.
                var ret = $"Scale Bar {Tb1?.Name} to {Tb2?.Name}";
                if (IsAbsolute)
                {
                    ret += $" (Abs: {UnitsHelper.LinearToUserStr(NominalLength)})";
                }

                return ret + FrequencyDescriptionSuffix;
            }
        }

        public override bool IsAbsolute
        {
            get => Model.Sb.IsAbsolute;
            set
            {
                // Returning on an unchanged value avoids sending a redundant notification and page
                // message.
                if (Model.Sb.IsAbsolute == value) { return; }

                Model.Sb.IsAbsolute = value;

                OnPropertyChanged(nameof(IsAbsolute));
                OnPropertyChanged(nameof(Description));

                // The page is told that the target was renamed, because toggling IsAbsolute adds
                // or removes the nominal length shown in Description.
                Plan.Page.SendMessage(new AutoMeasureDataChangedMessage(AutoMeasureDataChangedMessage.ChangeType.TargetRenamed,
                    this));
            }
        }

        public double NominalLength
        {
            get => Model.Sb.NominalLength;
            set
            {
                if (Model.Sb.NominalLength == value) { return; }

                Model.Sb.NominalLength = value;

                OnPropertyChanged(nameof(NominalLength));
                OnPropertyChanged(nameof(NominalLengthMeters));
                OnPropertyChanged(nameof(Description));

                // The nominal length appears in Description only for absolute scale bars, so for a
                // relative bar no rename message is needed.
                if (!IsAbsolute) { return; }
                Plan.Page.SendMessage(new AutoMeasureDataChangedMessage(AutoMeasureDataChangedMessage.ChangeType.TargetRenamed,
                    this));
            }
        }

        public override double NominalLengthMeters
        {
            // This passes straight through to NominalLength with no conversion, so both names
            // refer to the same stored value.
            get => NominalLength;
            set => NominalLength = value;
        }

        internal void NotifyDescriptionChanged()
        {
            OnPropertyChanged(nameof(Description));
        }

        public override void RefreshDescription()
        {
            base.RefreshDescription();
            OnPropertyChanged(nameof(NominalLengthMeters));
        }

        public override bool IsScaleBar => true;

        public override async Task AutoMeasure(IAutoMeasureContext context, ILrLock controllerLock, CancellationToken cancellationToken)
        {
            // Every failed check below still records a result, so the iteration leaves a scale bar
            // entry even when no distance is computed.
            if (Tb1 == null || Tb2 == null)
            {
                await AddErrorResult(context, $"Invalid scale bar configuration. First or second Tb is not valid");
                return;
            }


            if (Tb1.Model.Tb.Results.Count == 0)
            {
                await AddErrorResult(context, $"Invalid data state. {Tb1.Name} has no measurements");
                return;
            }
            if (Tb2.Model.Tb.Results.Count == 0)
            {
                await AddErrorResult(context, $"Invalid data state. {Tb2.Name} has no measurements");
                return;
            }

            // Only the first result whose iteration matches is used, and any later results for
            // that same iteration are ignored.
            var r1 =
                Tb1.Model.Tb.Results.FirstOrDefault(m => m.Iteration == context.CurrentIteration);
            var r2 =
                Tb2.Model.Tb.Results.FirstOrDefault(m => m.Iteration == context.CurrentIteration);

            if (r1 == null)
            {
                await AddErrorResult(context, $"Cannot compute distance because {Tb1.Name} does not have a measurement for this iteration");
                return;
            }

            if (r2 == null)
            {
                await AddErrorResult(context, $"Cannot compute distance because {Tb2.Name} does not have a measurement for this iteration");
                return;
            }

            // A result can exist for the iteration but be unsuccessful. Its location is not used
            // in that case.
            if (r1.Success == false)
            {
                await AddErrorResult(context, $"Cannot compute distance because {Tb1.Name} did not measure successfully");
                return;
            }

            if (r2.Success == false)
            {
                await AddErrorResult(context, $"Cannot compute distance because {Tb2.Name} did not measure successfully");
                return;
            }

            // These casts use the alias to convert the stored location into the geometry AzElRange
            // type, so DistanceTo can be called on it.
            var loc1 = (AzElRange)r1.MeasuredLocation;
            var loc2 = (AzElRange)(r2.MeasuredLocation);

            var dist = loc1.DistanceTo(loc2);
            // The result timestamp is taken in UTC, while the CSV row takes its time from local
            // DateTime.Now.
            var result = new ScaleBarResult
            {
                Success = true,
                Error = string.Empty,
                Iteration = context.CurrentIteration,
                Time = DateTime.UtcNow.ToTimestamp(),
                Env = context.CurrentEnv(),
                Distance = dist
            };

            Model.Sb.Results.Add(result);

            // This message carries the new result, which distinguishes it from the rename messages
            // sent by the property setters.
            Plan.Page.SendMessage(new AutoMeasureDataChangedMessage(this, result));

            await CsvLog(context.CsvLogFileName, result);
        }

        /// <summary>
        /// Distance is set to NaN to mark a failed result, and the CSV Distance column then shows
        /// NaN.
        /// </summary>
        public async Task AddErrorResult(IAutoMeasureContext context, string err)
        {
            var result = new ScaleBarResult
            {
                Success = false,
                Error = err,
                Iteration = context.CurrentIteration,
                Time = DateTime.UtcNow.ToTimestamp(),
                Env = context.CurrentEnv(),
                Distance = double.NaN
            };

            Model.Sb.Results.Add(result);

            Plan.Page.SendMessage(new AutoMeasureDataChangedMessage(this, result));

            await CsvLog(context.CsvLogFileName, result);
        }

        public override async Task AddCancelledResult(IAutoMeasureContext context)
        {
            // A cancelled run is stored as an ordinary failed result whose error text is
            // "Cancelled".
            await AddErrorResult(context, "Cancelled");
        }

        public override async Task AddTimedOutResult(IAutoMeasureContext context)
        {
            // A timed-out run is likewise stored as a failed result, with the error text
            // "Timeout".
            await AddErrorResult(context, "Timeout");
        }

        private async Task CsvLog(string filename, ScaleBarResult pt, string nameSuffix = "")
        {
            // The placeholder is replaced with "SB", so scale bar rows go to a file of their own
            // rather than sharing the file used by other target types.
            var fname = filename.Replace("$$TARGET_TYPE$$", TargetTypeAbbrev);
            // The header is written only when the file does not exist yet. This writer is disposed
            // before the append writer below opens the same file.
            if (!File.Exists(fname))
            {
                await using var f1 = new StreamWriter(fname, false);
                await f1.WriteLineAsync(
                    "Time,Iter,Name,Tb1,Tb2,Distance,IsAbsolute,NominalLength,Err,HeadTemp,AirTemp,AirPressure,Humidity,FiberTemp,IoaBottomTemp,LrmModuleTemp,LrmTecBaseTemp");
            }

            await using var sw = new StreamWriter(fname, true);
            // Commas in the error text are replaced with spaces, which keeps the column count
            // matching the header.
            var s = $"{DateTime.Now.ToString(CultureInfo.InvariantCulture)},{pt.Iteration}," +
                    $"{Name}{nameSuffix}," +
                    $"{Tb1?.Name ?? "Unknown"},{Tb2?.Name ?? "Unknown"}," +
                    $"{pt.Distance.ToString(CultureInfo.InvariantCulture)}," +
                    $"{IsAbsolute},{NominalLength.ToString(CultureInfo.InvariantCulture)}," +
                    $"{pt.Error.Replace(',', ' ')}," +
                    $"{pt.Env.ToCsv()}";
            await sw.WriteLineAsync(s);
        }
    }
}
