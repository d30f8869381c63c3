/*
 * Builds GE measurement targets from JSON and drives them through scanning and extraction, using
 * reflection throughout. CreateInstance looks up the concrete class by its "Type" name and fills
 * every property tagged as input geometry or measurement setting from the matching JSON arrays.
 * GetLibFelFeature later copies those same tagged properties into a LibFel feature, which supplies
 * the drive points that BuildTrajectory turns into a scan. Scan points collect in ScanData through
 * AddScanData, and the subclass's Extract turns them into a TargetResult.
 */
using System.Reflection;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Comm11.DataTypes;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;
using AlbeNex.LR.LibFel;
using LogLevel = AlbeNex.LR.Common11.LogLevel;

namespace AlbeNex.LR.Comm11.GE.GeImpl
{
    internal abstract class ITarget
    {
        public Guid Guid { get; set; } = Guid.NewGuid();

        public string Name { get; set; }

        // LENZ sometimes asks for a full O3X log file if Data Loss & Recovery is required.
        // This gives us the name of the log folder (entire folder to compress & send off).
        public string MeasurementsLogFolder { get; set; } = string.Empty;
        /// <summary>
        /// Sent to every LibFel feature as the "EffectiveDataRate" setting after all tagged
        /// properties have been applied.
        /// </summary>
        public double EffectiveDataRate { get; set; } = 4069.0;

        [GeApiMeasurementSetting("CaptureSnapshot")]
        public bool CaptureSnapshot { get; set; }

        /// <summary>
        /// Reads the ApiName of the GeApiTarget attribute on the runtime class, so HoleTarget
        /// yields "Hole". This name selects the LibFel descriptor and appears in names and log
        /// messages. A subclass without the attribute throws here, which also means its
        /// construction fails.
        /// </summary>
        public string Type
        {
            get
            {
                var attr = GetType().GetCustomAttribute<GeApiTargetAttribute>();
                if (attr == null)
                {
                    throw new Exception("code logic error");
                }
                return attr.ApiName;
            }
        }

        /// <summary>
        /// GetType() already reports the derived class inside the base constructor, so Type
        /// resolves correctly here.
        /// </summary>
        protected ITarget()
        {
            Name = $"Unnamed {Type}";
        }

        /// <summary>
        /// Does nothing when no log folder is set. Otherwise it prepends a six-column header to the
        /// caller's CSV rows. The write result is discarded, so a failed write does not interrupt
        /// extraction.
        /// </summary>
        protected void WriteFilteredPointsLog(string fileName, string pointsCsv)
        {
            if (MeasurementsLogFolder.Length == 0)
            {
                return;
            }
            string evilPointsCsv = "Az,El,Range,Quality,Index,Velocity" + Environment.NewLine + pointsCsv;
            _ = DiagnosticFileIO.TryWriteAllText(Path.Combine(MeasurementsLogFolder, fileName), evilPointsCsv,
                $"write {Type} filtered-points log");
        }

        /// <summary>
        /// Returns the first public Vector3D property carrying GeOptimizationPoint, with inherited
        /// attributes considered; for HoleTarget that is NominalPoint. If no property matches, it
        /// logs the error and throws.
        /// </summary>
        public Vector3D NominalCenter
        {
            get
            {
                PropertyInfo piLastPoint =
                     GetType().GetProperties()
                        .FirstOrDefault(p => p.GetMethod != null
                            && p.GetMethod.ReturnType == typeof(Vector3D)
                            && p.GetCustomAttributes(typeof(GeOptimizationPointAttribute), true).Length != 0);

                if (piLastPoint == null)
                {
                    throw ExceptionHelper.Log(new Exception(
                        $"Internal error: Target '{Name}' of type '{Type}' does not have a property marked with [{nameof(GeOptimizationPointAttribute)}]"),
                        logLevel: LogLevel.Error);
                }

                return (Vector3D)piLastPoint.GetMethod!.Invoke(this, null)!;
            }
        }

        public bool HasProperty(string name)
        {
            PropertyInfo pi = GetType().GetProperty(name);
            return pi != null;
        }

        /// <summary>
        /// Looks the property up by its C# name, not its API name. A property whose value is null
        /// throws even when T could hold null.
        /// </summary>
        public T GetPropertyValue<T>(string name)
        {
            PropertyInfo pi = GetType().GetProperty(name)
                ?? throw ExceptionHelper.Log(new ArgumentException($"Unknown property '{name}'"), logLevel: LogLevel.Error);
            if (!pi.PropertyType.IsAssignableTo(typeof(T)))
            {
                throw ExceptionHelper.Log(new ArgumentException(
                    $"Property '{name}' has type '{pi.PropertyType.Name}' that cannot be assigned to type '{typeof(T).Name}'"),
                    logLevel: LogLevel.Error);
            }

            MethodInfo getMethod = pi.GetMethod
                ?? throw ExceptionHelper.Log(new ArgumentException($"Property '{name}' has no Get method"), logLevel: LogLevel.Error);

            return (T)(getMethod.Invoke(this, null)
                ?? throw ExceptionHelper.Log(new ArgumentException($"Property '{name}' could not be retrieved"), logLevel: LogLevel.Error));
        }

        /// <summary>
        /// Checks no types before the call, so a value of the wrong type fails inside Invoke.
        /// </summary>
        public void SetPropertyValue<T>(string name, T value)
        {
            PropertyInfo pi = GetType().GetProperty(name)
                ?? throw ExceptionHelper.Log(new ArgumentException($"Unknown property '{name}'"), logLevel: LogLevel.Error);
            MethodInfo setMethod = pi.SetMethod
                ?? throw ExceptionHelper.Log(new ArgumentException($"Property '{name}' has no Set method"), logLevel: LogLevel.Error);

            setMethod.Invoke(this, [value]);
        }

        /// <summary>
        /// A missing Name becomes "Unnamed Target" and replaces the constructor's "Unnamed {Type}".
        /// A missing or empty Guid becomes Guid.Empty, discarding the random one. A malformed Guid
        /// string throws from Guid.Parse.
        /// </summary>
        public static ITarget CreateInstance(JObject j)
        {
            string type = j.Value<string>("Type") ?? throw new Exception("GeTarget Parse: Target must have a Type.");
            if (!GeTargetCatalog.TargetTypes.TryGetValue(type, out Type? t))
            {
                throw new Exception($"GE Target Parse: Unknown type: '{type}'");
            }

            ITarget tt = (Activator.CreateInstance(t) as ITarget) ?? throw new Exception("code logic error");
            tt.Name = j.Value<string>("Name") ?? "Unnamed Target";
            string strGuid = j.Value<string>("Guid") ?? string.Empty;
            tt.Guid = strGuid.Length > 0 ? Guid.Parse(strGuid) : Guid.Empty;

            // loop through our properties, looking for those that have an api name attribute:
            foreach (var pi in t.GetProperties())
            {
                // A property may carry both attributes, and each attribute is searched in its own
                // JSON array. Properties absent from the JSON keep their constructor defaults,
                // such as the HoleTarget values read from application settings.
                GeApiInputGeometryAttribute? apiGeometryInput = pi.GetCustomAttribute<GeApiInputGeometryAttribute>();
                if (apiGeometryInput != null)
                {
                    GetPropertyValue(j["InputGeometry"] as JArray, tt, pi, apiGeometryInput);
                }

                GeApiMeasurementSettingAttribute? apiMeasurementSetting = pi.GetCustomAttribute<GeApiMeasurementSettingAttribute>();
                if (apiMeasurementSetting != null)
                {
                    GetPropertyValue(j["MeasurementSettings"] as JArray, tt, pi, apiMeasurementSetting);
                }
            }
            return tt;
        }

        /// <summary>
        /// Each call builds a fresh feature from the current property values, so edits made after
        /// parsing affect the path.
        /// </summary>
        public virtual IReadOnlyList<AzElRangeSpacing> GetDrivePoints()
        {
            // Callers can manipulate such as stretch Range by generating scan path for Spacing
            return GetLibFelFeature().GetDrivePoints(true);
        }

        /// <summary>
        /// If drive-point generation throws, the message goes to error and the empty list is still
        /// passed to Scan, so the builder always receives a scan call.
        /// </summary>
        public virtual void BuildTrajectory(TrajectoryRequestBuilder trajBuilder, out string error)
        {
            error = string.Empty;

            IReadOnlyList<AzElRangeSpacing> drivePts = new List<AzElRangeSpacing>();
            try
            {
                drivePts = GetDrivePoints();
            }
            catch (Exception ex)
            {
                LogManager.GetLogger().Warn($"Could not generate scan path for {Type} target. Error: {ex.Message}");
                error = ex.Message;
            }

            // Here are the new drive points:
            var mappedPoints = drivePts.Select(p => new AzElRangeSpacing(p.Az, p.El, p.Range, p.PointSpacing)).ToList();
            trajBuilder.Scan(mappedPoints);
        }

        public virtual GeometryHint? GetGeometryHint() => null;

        /// <summary>
        /// First throws when no LibFel descriptor has a Name equal to Type. Settings are matched by
        /// C# property name rather than API name. For example, HoleTarget's PointSpacing goes to
        /// the feature as "PointSpacing" only if the feature has a setting of that name.
        /// </summary>
        protected virtual Feature GetLibFelFeature()
        {
            FeatureDescriptor fd = FeatureModule.LibFelModule().FeatureDescriptors.First(d => d.Name == Type);
            Feature hole = fd.Instantiate();

            // Prepare to set remaining LibFel inputs:
            foreach (PropertyInfo pi in GetType().GetProperties())
            {
                var apiInputAttr = pi.GetCustomAttribute<GeApiInputGeometryAttribute>();
                if (apiInputAttr != null)
                {
                    TrySetLibFelSetting(pi, hole);
                }
                var apiSettingAttr = pi.GetCustomAttribute<GeApiMeasurementSettingAttribute>();
                if (apiSettingAttr != null)
                {
                    TrySetLibFelSetting(pi, hole);
                }
            }
            hole.SetSetting("EffectiveDataRate", EffectiveDataRate);
            return hole;
        }

        /// <summary>
        /// Properties marked deprecated are skipped, as are properties the feature has no setting
        /// for. Supported types are double, int, bool and Vector3D, with enums sent as int. Any
        /// other type, such as a double[,], only logs a warning.
        /// </summary>
        private void TrySetLibFelSetting(PropertyInfo pi, Feature feat)
        {
            if (pi.GetCustomAttribute<GeApiDeprecatedAttribute>() != null)
            {
                return;
            }
            if (!feat.HasSetting(pi.Name))
            {
                return;
            }
            Type ptype = pi.PropertyType;
            object? val = pi.GetValue(this);
            if (ptype == typeof(double) && val is double)
            {
                double valDbl = (double)val;
                feat.SetSetting(pi.Name, valDbl);
                return;
            }

            if (ptype == typeof(int) && val is int)
            {
                int valInt = (int)val;
                feat.SetSetting(pi.Name, valInt);
                return;
            }

            if (ptype == typeof(bool) && val is bool)
            {
                bool valBool = (bool)val;
                feat.SetSetting(pi.Name, valBool);
                return;
            }

            if (ptype == typeof(Vector3D) && val is Vector3D)
            {
                Vector3D valVector = (Vector3D)val;
                feat.SetSetting(pi.Name, valVector);
                return;
            }

            // Unboxing to int succeeds only for enums backed by int; other enum types throw here.
            if (ptype.IsEnum && val != null)
            {
                feat.SetSetting(pi.Name, (int)val);
                return;
            }

            LogManager.GetLogger().Warn($"Unable to set setting {Type}.{pi.Name} (type={ptype.Name})");
        }

        // Override this to give target a chance to process ScanData, such as
        // partial or continuous fitting during a measurement. The results are
        // sent immediately to the external client as PartialResult objects.
        // Note: Base class does not retain the returned points after this method. 
        public virtual IReadOnlyList<TargetResult> AddScanData(IReadOnlyList<ScanPoint> pts)
        {
            // Base behaviour only accumulates points and reports no partial results. Overrides
            // that do partial fitting should still feed ScanData if Extract relies on it.
            ScanData.AddRange(pts);
            return Array.Empty<TargetResult>();
        }

        /// <summary>
        /// Grows across every AddScanData call; this class never clears it.
        /// </summary>
        protected List<ScanPoint> ScanData { get; } = new();

        public abstract TargetResult Extract();


        // Utility function for parsing a json array into their type (x,y,z,i,j,k)
        internal static void GetPropertyValue(JArray? jj, ITarget tt, PropertyInfo pi, GeApiNameAttribute att)
        {
            // Assigns a single property from the first array item whose Name equals the
            // attribute's ApiName. The item's Type string chooses how Value is converted. Any
            // exception is logged and swallowed, so a bad value leaves the property's default and
            // parsing of the remaining properties continues.
            try
            {
                if (jj == null)
                {
                    return; // odd circumstance, don't dignify with exception...
                }
                string name = att.ApiName;
                foreach (var item in jj)
                {
                    // An item without a Name compares as an empty string and is skipped.
                    if ((item.Value<string>("Name") ?? "") != name)
                    {
                        continue;
                    }
                    string type = item.Value<string>("Type") ?? "";
                    switch (type)
                    {
                        case "double":
                            pi.SetValue(tt, item.Value<double>("Value"));
                            break;
                        case "int":
                            pi.SetValue(tt, item.Value<int>("Value"));
                            break;
                        case "bool":
                            pi.SetValue(tt, item.Value<bool>("Value"));
                            break;
                        case "Vector3D":
                        case "Point3D":
                            {
                                // For example,
                                // {"Name":"Location","Type":"Point3D","Value":[0.1,0.2,2.0]} gives
                                // Vector3D(0.1, 0.2, 2.0). A missing Value gives three NaN
                                // components instead.
                                double[] dd = item["Value"]?.Values<double>()?.ToArray() ?? [double.NaN, double.NaN, double.NaN];
                                pi.SetValue(tt, new Vector3D(dd));
                            }
                            break;
                        case "double[,4]":
                            {
                                JArray ja = (item["Value"] as JArray)!;
                                // Each inner array becomes one row. For example,
                                // [[1,2,3,4],[5,6,7,8]] gives a 2×4 matrix.
                                double[,] d4 = new double[ja.Count, 4];
                                for (int i = 0; i < ja.Count; ++i)
                                {
                                    var jo = (ja[i] as JArray)!;
                                    var dd = jo.Values<double>().ToArray();
                                    d4.SetRow(i, dd);
                                }
                                pi.SetValue(tt, d4);
                            }
                            break;
                        case "double[,5]":
                            {
                                JArray ja = (item["Value"] as JArray)!;
                                double[,] d5 = new double[ja.Count, 5];
                                for (int i = 0; i < ja.Count; ++i)
                                {
                                    var jo = (ja[i] as JArray)!;
                                    var dd = jo.Values<double>().ToArray();
                                    d5.SetRow(i, dd);
                                }
                                pi.SetValue(tt, d5);
                            }
                            break;
                        default:
                            // ignore unknowns, hopefully some other attribute uses them...
                            break;
                    }
                    // Stops at the first item with a matching name, even when its Type was
                    // unrecognised, so later duplicates are never read.
                    return;
                }
            }
            catch (Exception ex)
            {
                LogManager.GetLogger().Error($"Error setting GE value {att.ApiName}");
                ExceptionHelper.Log(ex, logLevel: LogLevel.Error); //< Capture call stack
                // ignore errors...
            }
        }
    }
}
