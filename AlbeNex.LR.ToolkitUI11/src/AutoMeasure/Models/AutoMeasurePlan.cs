/*
 * Wraps a protobuf Plan and exposes properties that read and write its fields, converting the
 * trihedral and active transforms between the proto form and Transform3D. A plan can start empty,
 * be built from a drive file's target list, or be parsed from a serialized protobuf file. ToJson
 * writes the plan inside an envelope whose Data object holds the plan fields, and FromJson takes a
 * token shaped like that Data object and rebuilds a plan from it. Missing JSON keys fall back to
 * defaults, and non-numeric coordinates become NaN. The Preferences and StopCondition getters
 * create and store empty messages when the proto has none.
 */
using System;
using System.IO;
using System.Linq;

using AlbeNex.LR.Geom11;

using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Security.Principal;
using AlbeNex.LR.Comm11.Utils;
using Newtonsoft.Json.Linq;
using System.Text.Json;
using AzElRange = AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.AzElRange;
using GeomAzElRange = AlbeNex.LR.Geom11.AzElRange;
using AzElRangeSpacing = AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.AzElRangeSpacing;
using DisplayPreferences = AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.DisplayPreferences;
using FlipTestTarget = AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.FlipTestTarget;
using Plan = AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.Plan;
using ScaleBarTarget = AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.ScaleBarTarget;
using SelfTestTarget = AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.SelfTestTarget;
using StopCondition = AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.StopCondition;
using StopConditionMode = AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.StopConditionMode;
using ToolingBallTarget = AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.ToolingBallTarget;
using Target = AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.Target;
using Transform = AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.Transform;
using TrajectoryMotionTarget = AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.TrajectoryMotionTarget;

namespace AlbeNex.LR.ToolkitUI11.AutoMeasure.Models
{
    /// <summary>
    /// Class that loads saves and stores an automeasure plan.
    /// </summary>
    internal class AutoMeasurePlan
    {
        /// <summary>
        /// Every wrapper property reads or writes this message; the file constructor replaces this
        /// default instance with the parsed one.
        /// </summary>
        public Plan Plan { get; } = new Plan();

        /// <summary>
        /// For new file
        /// </summary>
        public AutoMeasurePlan()
        {
        }

        /// <summary>
        /// For vsta plan
        /// </summary>
        public AutoMeasurePlan(DriveFile drive)
        {
            // Each drive target becomes a tooling-ball target with a freshly generated Guid id, so
            // loading the same drive twice gives different ids.
            Plan.Targets.AddRange(drive.TargetList.Select(t =>
            {
                var target = new Target() { Name = t.Name, Id = Guid.NewGuid().ToString() };
                target.Tb = new ToolingBallTarget() { Diameter = t.Diameter, Location = new AzElRange(t.AzElRangeQuality) };
                target.Tb.Location.FromGeomAer(t.AzElRangeQuality);
                return target;
            }));
            // The drive's transform is used only when its trihedral quality is above zero; zero or
            // negative quality stores Invalid.
            TrihedralTransform = drive.TrihedralQuality > 0 ? drive.Transform : Transform3D.Invalid;
            ActiveTransform = Transform3D.Identity;
        }

        /// <summary>
        /// Transition between the two formats, reading a serialized proto plan
        /// </summary>
        /// <param name="fileName"></param>
        public AutoMeasurePlan(string fileName)
        {
            // load up a protobuf file and convert it to our model
            var buffer = File.ReadAllBytes(fileName);
            // Throws if the file cannot be read or the bytes are not a valid Plan message, leaving
            // no object.
            Plan = Plan.Parser.ParseFrom(buffer);
            // The parser leaves ActiveTransform null when the file has none; such a plan keeps the identity.
            Plan.ActiveTransform ??= Transform.Identity();
            // Targets saved without an id get a new Guid, so every target has a non-empty Id after
            // loading.
            foreach (var t in Plan.Targets)
            {
                if (string.IsNullOrEmpty(t.Id))
                {
                    t.Id = Guid.NewGuid().ToString();
                }
            }
        }


        /// <summary>
        /// The getter is private, so callers can set the name but not read it here; ToJson reads
        /// Plan.Name directly.
        /// </summary>
        public string Name
        {
            private get => Plan.Name;
            set => Plan.Name = value;
        }

        /// <summary>
        /// Reading this property can change the plan, because a missing message is created and
        /// stored; init lets FromJson supply it in its object initializer.
        /// </summary>
        public DisplayPreferences Preferences
        {
            get => Plan.Preferences ??= new DisplayPreferences();
            init => Plan.Preferences = value;
        }

        /// <summary>
        /// Reading this property likewise stores a new StopCondition in the proto when none is
        /// present.
        /// </summary>
        public StopCondition StopCondition
        {
            get => Plan.StopCondition ??= new StopCondition();
            set => Plan.StopCondition = value;
        }

        /// <summary>
        /// RepeatedField.Remove drops the first element equal to t, and protobuf messages compare
        /// by value, so an equal copy also matches; a target that is not found leaves the list
        /// unchanged.
        /// </summary>
        public void RemoveTarget(Target t)
        {
            Plan.Targets.Remove(t);
        }

        /// <summary>
        /// Kept only on this wrapper, not in the proto, so neither the protobuf file nor ToJson
        /// carries it.
        /// </summary>
        public string? FileName { get; set; }

        /// <summary>
        /// The setter writes the values into the proto's existing transform message rather than
        /// assigning a new one.
        /// </summary>
        public Transform3D TrihedralTransform
        {
            get => Plan.TrihedralTransform.ToGeomTransform3D();
            set => Plan.TrihedralTransform.SetFromGeomTransform3D(value);
        }

        /// <summary>
        /// The file constructor gives ActiveTransform an identity when absent, so this getter has a
        /// message to convert.
        /// </summary>
        public Transform3D ActiveTransform
        {
            get => Plan.ActiveTransform.ToGeomTransform3D();
            set => Plan.ActiveTransform.SetFromGeomTransform3D(value);
        }

        public uint CurrentIteration
        {
            get => Plan.CurrentIteration;
            set => Plan.CurrentIteration = value;
        }

        /// <summary>
        /// Restores a blank plan: targets, IMU log entries, transforms, file name, name and stop
        /// condition are reset, while Preferences, CurrentIteration and ElapsedTime keep their
        /// values.
        /// </summary>
        public void Reset()
        {
            Plan.Targets.Clear();
            Plan.ImuLogEntries.Clear();
            TrihedralTransform = Transform3D.Invalid;
            ActiveTransform = Transform3D.Identity;
            FileName = null;
            Name = "New Automeasure Plan";
            Plan.StopCondition = new StopCondition();
        }

        /// <summary>
        /// Besides Data, the envelope records the current Windows identity name as Creator and the
        /// local time as CreationTime; the local helpers write the shapes that the parsing methods
        /// below read back.
        /// </summary>
        public string ToJson()
        {
            // Rotation is written as three row arrays, R11..R13 first, which
            // JTokenToProtoTransform reads back by row.
            static JObject TransformToJson(Transform t) => new JObject() {{ "IsValid", t.IsValid }, { "IsIdentity", t.IsIdentity }, { "Translation", new JArray() { t.Tx, t.Ty, t.Tz } }, { "Rotation", new JArray() { new JArray() { t.R11, t.R12, t.R13 }, new JArray() { t.R21, t.R22, t.R23 }, new JArray() { t.R31, t.R32, t.R33 } } } };
            // Mode is written as its enum name so ParseStopConditionJToken can recover it with
            // Enum.TryParse.
            static JObject StopConditionToJson(StopCondition sc) => new JObject() {{ "Mode", sc.Mode.ToString() }, { "IterationCount", sc.IterationCount }, { "DurationSeconds", sc.DurationSeconds } };
            // JSON has no NaN literal, so NaN is written as the string "NaN"; on reading,
            // JTokenToDoubleValue turns that non-numeric token back into NaN.
            static JToken AerToJson(AzElRange p) => new JArray() { double.IsNaN(p.Az) ? "NaN" : p.Az, double.IsNaN(p.El) ? "NaN" : p.El, double.IsNaN(p.Range) ? "NaN" : p.Range };
            static JToken ScanPointsToJson(Google.Protobuf.Collections.RepeatedField<AzElRangeSpacing> s) 
            {
                JArray result = new JArray();
                
                foreach (var p in s)
                {
                    // Each point is written as four numbers, azimuth, elevation, range and
                    // spacing, matching the exact count of four that ParseScanPointsJtoken
                    // requires.
                    result.Add(new JArray() { double.IsNaN(p.Az) ? "NaN" : p.Az, double.IsNaN(p.El) ? "NaN" : p.El, double.IsNaN(p.Range) ? "NaN" : p.Range, double.IsNaN(p.PointSpacing) ? "NaN" : p.PointSpacing }); 
                }

                return result;
            };
            // The kind fields are checked in the order Tb, Ft, St, Tm, Sb and the first non-null
            // one sets Type; a target with none gets no Type key, which FromJson reads as
            // "Unknown".
            static JObject TargetToJson(Target t)
            {
                var result = new JObject() {{ "Name", t.Name },
                                            { "Id", t.Id },
                                            { "IsEnabled", t.IsEnabled },
                                            { "MeasureEveryNthIteration", t.MeasureEveryNthIteration },
                                            { "MeasurementFrequency", t.MeasurementFrequency } };

                if (t.Tb is not null)
                {
                    result["Type"] = "ToolingBall";
                    result["Diameter"] = t.Tb.Diameter;
                    result["LocationAer"] = AerToJson(t.Tb.Location);
                }
                else if (t.Ft is not null)
                {
                    result["Type"] = "FlipTest";
                    result["Diameter"] = t.Ft.Diameter;
                    result["LocationAer"] = AerToJson(t.Ft.Location);
                }
                else if (t.St is not null)
                {
                    result["Type"] = "SelfTest";
                }
                else if (t.Tm is not null)
                {
                    result["Type"] = "TrajectoryMotion";
                    result["ScanPoints"] = ScanPointsToJson(t.Tm.ScanPoints);
                }
                else if (t.Sb is not null)
                {
                    // The two ball references are written as plain strings, exactly as stored in
                    // the message.
                    result["Type"] = "ScaleBar";
                    result["Tb1"] = t.Sb.Tb1;
                    result["Tb2"] = t.Sb.Tb2;
                    result["IsAbsolute"] = t.Sb.IsAbsolute;
                    result["NominalLength"] = t.Sb.NominalLength;
                }

                return result;
            };
 

            // emit a json object
            var result = new JObject() { {"Type", "LR.AutoMeasurePlan"},
                                         {"Creator", WindowsIdentity.GetCurrent().Name},
                                         {"CreationTime", DateTime.Now },
                                         {"Data", new JObject() { { "Name", Plan.Name },
                                                                  { "TrihedralTransform", TransformToJson(Plan.TrihedralTransform) },
                                                                  { "ActiveTransform", TransformToJson(Plan.ActiveTransform)},
                                                                  { "CurrentIteration", CurrentIteration },
                                                                  { "DisplayPreferences", Preferences.ToJson() },
                                                                  { "ElapsedTime", Plan.ElapsedTime },
                                                                  { "StopCondition", StopConditionToJson(StopCondition) },
                                                                  { "Targets", new JArray() } } } };
            // The array was inserted just above, so this lookup finds it; the throw only satisfies
            // the null check.
            var targets = result["Data"]?["Targets"] as JArray ?? throw new Exception("Impossible");
            foreach (var t in Plan.Targets)
            {
                targets.Add(TargetToJson(t));
            }

            // JToken.ToString without arguments produces indented JSON.
            return result.ToString();
        }


        /// <summary>
        /// Expects the object ToJson places under Data, not the whole envelope; the envelope's
        /// Creator and CreationTime are not read.
        /// </summary>
        public static AutoMeasurePlan FromJson(JToken j)
        {
            // load it into a proto which throws away old entries and unknown keys
            var result = new AutoMeasurePlan() { Name = j["Name"]?.Value<string>() ?? String.Empty,
                                                 TrihedralTransform = JTokenToProtoTransform(j["TrihedralTransform"]),
                                                 ActiveTransform = JTokenToProtoTransform(j["ActiveTransform"]),
                                                 Preferences = DisplayPreferencesJson.Parse(j["DisplayPreferences"]),
                                                 StopCondition = ParseStopConditionJToken(j["StopCondition"]) };

            // The counter advances only for targets without a Name, so named A, unnamed, unnamed
            // yields A, Unknown0, Unknown1.
            var index = 0;
            var jTargets = j["Targets"];
            // A missing or non-array Targets value gives a plan with no targets.
            if (jTargets is not null && jTargets.Type == JTokenType.Array)
            {
                foreach (var jt in jTargets)
                {
                    var type = jt["Type"]?.Value<string>() ?? "Unknown";
                    // A missing Id gets a new Guid, but an Id present as an empty string is kept;
                    // missing flags and counts default to false and zero.
                    var t = new Target() { Name = jt["Name"]?.Value<string>() ?? $"Unknown{index++}",
                                            Id= jt["Id"]?.Value<string>() ?? Guid.NewGuid().ToString(),
                                            IsEnabled = jt["IsEnabled"]?.Value<bool>() ?? false,
                                            MeasureEveryNthIteration = jt["MeasureEveryNthIteration"]?.Value<int>() ?? 0,
                                            MeasurementFrequency = jt["MeasurementFrequency"]?.Value<double>() ?? 0};
                    // An unrecognized or missing Type leaves every kind field unset, but the
                    // target is still added below.
                    switch (type)
                    {
                        case "ToolingBall":
                            t.Tb = new ToolingBallTarget()
                            {
                                Diameter = jt["Diameter"]?.Value<double>() ?? .5 / 39.3700787402,
                                Location = ParseArJToken(jt["LocationAer"])
                            };
                            break;
                        case "FlipTest":
                            t.Ft = new FlipTestTarget()
                            {
                                Diameter = jt["Diameter"]?.Value<double>() ?? .5 / 39.3700787402,
                                Location = ParseArJToken(jt["LocationAer"])
                            };
                            break;
                        case "SelfTest":
                            t.St = new SelfTestTarget();
                            break;
                        case "TrajectoryMotion":
                            t.Tm = new TrajectoryMotionTarget();
                            // Points are appended into the new message's repeated field, which
                            // starts empty.
                            ParseScanPointsJtoken(jt["ScanPoints"], t.Tm.ScanPoints);
                            break;
                        case "ScaleBar":
                            t.Sb = new ScaleBarTarget()
                            {
                                Tb1 = jt["Tb1"]?.Value<string>() ?? string.Empty,
                                Tb2 = jt["Tb2"]?.Value<string>() ?? string.Empty,
                                IsAbsolute = jt["IsAbsolute"]?.Value<bool>() ?? false,
                                NominalLength= jt["NominalLength"]?.Value<double>() ?? 0
                            };
                            break;
                    }

                    result.Plan.Targets.Add(t);
                }
            }


            return result;
        }

        /// <summary>
        /// A null token returns a default StopCondition; a Mode string that does not parse leaves
        /// the default mode, and missing counts become zero.
        /// </summary>
        internal static StopCondition ParseStopConditionJToken(JToken? jt)
        {
            StopCondition result = new StopCondition();
            if ( jt is null)
            {
                return result;
            }
            String? sMode = jt["Mode"]?.Value<string>();
            if (Enum.TryParse(sMode, out StopConditionMode smode))
            {
                result.Mode = smode;
            }
            result.IterationCount = (uint) ( jt["IterationCount"]?.Value<int>() ?? 0);
            result.DurationSeconds = jt["DurationSeconds"]?.Value<double>() ?? 0;

            return result;
        }


        /// <summary>
        /// Only Integer and Float tokens give a number; null, strings such as "NaN" or "1.5",
        /// booleans and objects all give NaN.
        /// </summary>
        internal static double JTokenToDoubleValue(JToken? t)
        {
            if (t is null || (t.Type != JTokenType.Float && t.Type != JTokenType.Integer))
            {
                return double.NaN;
            }
            return t.Value<double>();
        }

        /// <summary>
        /// Anything other than an array of at least three items gives an Invalid location; items
        /// past the third are ignored.
        /// </summary>
        internal static AzElRange ParseArJToken(JToken? t)
        {
            if (t is not JArray a || a.Count < 3)
            {
                return new AzElRange(GeomAzElRange.Invalid);
            }

            var result = new AzElRange();
            result.Az = JTokenToDoubleValue(a[0]);
            result.El = JTokenToDoubleValue(a[1]);
            result.Range = JTokenToDoubleValue(a[2]);

            return result;
        }
        /// <summary>
        /// Points are appended to sp, not replaced; entries that are not arrays of exactly four are
        /// skipped, so [[1,2,3,4],[1,2,3]] adds one point.
        /// </summary>
        internal static void ParseScanPointsJtoken(JToken? t, Google.Protobuf.Collections.RepeatedField<AzElRangeSpacing> sp)
        {
            if (t is null || t.Type != JTokenType.Array)
            {
                return;
            }

            foreach (var x in (JArray)t)
            {
                if (x is JArray a && a.Count == 4)
                {
                    sp.Add(new AzElRangeSpacing()
                    {
                        Az = JTokenToDoubleValue(a[0]),
                        El = JTokenToDoubleValue(a[1]),
                        Range = JTokenToDoubleValue(a[2]),
                        PointSpacing = JTokenToDoubleValue(a[3])
                    });
                }
            }
        }


        /// <summary>
        /// The protobuf writer/reader will not allow us to construct or keep a broken transform, so assert identity to make it serialize correctly.
        /// </summary>
        internal static Transform3D JTokenToProtoTransform(JToken? jt)
        {
            // A missing token or an IsValid that is absent or false both produce Invalid.
            if (jt is null)
            {
                return Transform3D.Invalid;
            }

            var valid = jt["IsValid"]?.Value<bool>() ?? false;
            if (!valid)
            {
                return Transform3D.Invalid;
            }
            // nothing determines this, so do identity first
            var isIdentity = jt["IsIdentity"]?.Value<bool>() ?? false;
            if (isIdentity)
            {
                return Transform3D.Identity;
            }

            // figure out some raw values
            var rot = new double[3, 3];
            // Components start as NaN so a missing or wrongly sized Translation or Rotation leaves
            // NaN rather than zeros.
            var trans = new double[] { double.NaN, double.NaN, double.NaN };

            if (jt["Translation"] is JArray t)
            {
                if (t.Count == 3)
                {
                    trans[0] = JTokenToDoubleValue(t[0]);
                    trans[1] = JTokenToDoubleValue(t[1]);
                    trans[2] = JTokenToDoubleValue(t[2]);
                }
            }

            for (int i = 0; i < 3; ++i)
            {
                for (int j = 0; j < 3; ++j)
                {
                    rot[i, j] = double.NaN;
                }
            }

            // Each row is filled only when its inner array holds exactly three items, so one
            // malformed row stays NaN while the others are read.
            if (jt["Rotation"] is JArray r)
            {
                if (r.Count == 3)
                {
                    for (int i = 0; i < 3; ++i)
                    {
                        // check inner array length
                        if (r[i] is JArray rr && rr.Count == 3)
                        {
                            rot[i, 0] = JTokenToDoubleValue(rr[0]);
                            rot[i, 1] = JTokenToDoubleValue(rr[1]);
                            rot[i, 2] = JTokenToDoubleValue(rr[2]);
                        }
                    }
                }
            }
            // When the IsIdentity flag was set, this point is never reached, so any Translation or
            // Rotation in that JSON is ignored.
            return new Transform3D(new Vector3D(trans), rot);
        }

    }
}
