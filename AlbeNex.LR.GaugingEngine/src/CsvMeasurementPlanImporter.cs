/*
 * Turns a CSV measurement plan into a MeasurementPlan. GECsvReaderWriter.Read splits the stream
 * into keyed entries. A leading MeasurementPlan entry names the plan, each Pose entry starts a new
 * pose, and each Feature entry becomes a target attached to the most recent pose. Targets are
 * created by reflection from their FeatureType value, and their other attributes are matched by
 * API name to tagged properties on the target or its feature. Per-type handlers registered in the
 * constructor take over RescanEnabled, hole chamfers and scan paths, and both reflection lookups
 * are cached in static dictionaries shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using AlbeNex.LR.Common;
using API = AlbeNex.LR.API;

namespace AlbeNex.LR.GaugingEngine
{
    internal class CsvMeasurementPlanImporter
    {
        /// <summary>
        /// Keys the generic reflection loop in ReadTarget must not pass to SetTargetProperty,
        /// because they are the reader's Entry marker or are read explicitly elsewhere;
        /// RescanEnabled gets its own default in ReadRescanTarget.
        /// </summary>
        static readonly HashSet<string> s_skipKeys = new HashSet<string>(new string[] { "Entry", "FeatureType", "IsAlignmentFeature", "Name", "RescanEnabled" });
        /// <summary>
        /// Extra keys the generic loop skips for HoleTarget only: ChamferDepth is assigned directly
        /// after the loop, and InnerRadius is not applied at all.
        /// </summary>
        static readonly HashSet<string> s_skipKeysHole = new HashSet<string>(new string[] { "InnerRadius", "ChamferDepth" });

        /// <summary>
        /// Fills the two handler tables. ReadTarget runs a _rescanCases handler first, then either
        /// the _specialCases handler or the generic property loop, so HoleTarget gets both its
        /// rescan default and its chamfer handling.
        /// </summary>
        public CsvMeasurementPlanImporter()
        {
            _specialCases.Add(typeof(ScanPathTarget), this.ReadScanPathTarget);
            _specialCases.Add(typeof(HoleTarget), this.ReadHoleTarget);
            
            _rescanCases.Add(typeof(HoleTarget), this.ReadRescanTarget);
            _rescanCases.Add(typeof(EdgeTarget), this.ReadRescanTarget);
            _rescanCases.Add(typeof(MatteSphereTarget), this.ReadRescanTarget);
            _rescanCases.Add(typeof(PolygonTarget), this.ReadRescanTarget);
            _rescanCases.Add(typeof(PVITarget), this.ReadRescanTarget);
            _rescanCases.Add(typeof(RectangleTarget), this.ReadRescanTarget);
            _rescanCases.Add(typeof(SlotTarget), this.ReadRescanTarget);
            _rescanCases.Add(typeof(StudTarget), this.ReadRescanTarget);
            _rescanCases.Add(typeof(ThreadedHoleTarget), this.ReadRescanTarget);
        }

        /// <summary>
        /// Handlers that replace the generic property loop for their exact target type; lookup uses
        /// the runtime type, so a subclass does not inherit its base class's entry.
        /// </summary>
        private Dictionary<Type, Action<ITarget, GECsvReaderWriter.CsvEntry>> _specialCases = new Dictionary<Type, Action<ITarget, GECsvReaderWriter.CsvEntry>>();
        /// <summary>
        /// Handlers run before and in addition to the property step, keyed by exact type like
        /// _specialCases.
        /// </summary>
        private Dictionary<Type, Action<ITarget, GECsvReaderWriter.CsvEntry>> _rescanCases = new Dictionary<Type, Action<ITarget, GECsvReaderWriter.CsvEntry>>();

        public MeasurementPlan LoadMeasurementPlan(string fileName)
        {
            // The file is opened read-only while still allowing other readers; the using block
            // disposes the stream once the plan is built or reading throws.
            using (Stream s = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return this.LoadMeasurementPlan(s);
            }
        }

        public MeasurementPlan LoadMeasurementPlan(Stream stream)
        {
            // Read has already dropped blank lines, keyless lines and entries holding fewer than
            // two keys, so a file containing only such lines takes the empty branch below.
            var entries = GECsvReaderWriter.Read(stream);
            
            // With nothing to import, the caller still gets a named plan holding one default pose.
            if(entries.Count == 0)
            {
                Pose defaultPose = new Pose("Pose 1", null, null, null);
                return new MeasurementPlan("New Measurement Plan", new Pose[] { defaultPose });
            }
            else
            {
                MeasurementPlan plan = new MeasurementPlan();
                int entryIdx = 0;
                GECsvReaderWriter.CsvEntry entry = entries[entryIdx];

                // Only the very first entry may name the plan, and its Name is required, so a
                // MeasurementPlan entry without one throws; a later MeasurementPlan entry falls to
                // the default case and is ignored.
                if(EntryType(entry) == "MeasurementPlan")
                {
                    plan.Name = GetAttribute(entry, "Name", "", true);
                    entryIdx++;
                }
                else
                {
                    plan.Name = "New Measurement Plan";
                }
                
                // This fallback pose is never added to plan.Poses or linked to the plan. Feature
                // entries that appear before the first Pose entry are therefore attached to an
                // object the returned plan does not reference.
                Pose curPose = new Pose("Pose 1", null, null, null); // intentionally defaults to new Pose 1
                for (; entryIdx < entries.Count; entryIdx++)
                {
                    entry = entries[entryIdx];
                    var entryType = EntryType(entry);                                        
                    // Entry types are compared case-sensitively; anything other than Pose or
                    // Feature is skipped.
                    switch (entryType)
                    {
                        case "Pose":
                            // Each Pose entry replaces curPose, so every following Feature lands
                            // in this pose until the next Pose entry.
                            curPose = ReadPose(entry);
                            curPose.MeasurementPlan = plan;
                            plan.Poses.Add(curPose);
                            break;
                        case "Feature":                            
                            var target = ReadTarget(entry);
                            // ReadTarget returns null only for an unknown FeatureType, which it
                            // has already logged.
                            if (target == null)
                            {
                                continue;
                            }
                            var isAlignment = target.Item2;
                            if (isAlignment)
                            {
                                // The casts throw InvalidCastException if the created target class
                                // does not implement the interface that its IsAlignmentFeature
                                // flag calls for.
                                curPose.AlignmentTargets.Add((IAlignmentTarget)target.Item1);
                            }
                            else
                            {
                                curPose.MeasurementTargets.Add((IMeasurementTarget)target.Item1);   
                            }
                            break;
                        default:
                            continue;
                    }                    
                }        
                return plan;
            }
        }

        /// <summary>
        /// Builds a Pose from one entry. Every attribute except the name is optional, and the
        /// numeric limits fall back to the values the new Pose already holds, so absent keys keep
        /// its defaults.
        /// </summary>
        private Pose ReadPose(GECsvReaderWriter.CsvEntry entry)
        {
            Pose ret = new Pose();
            if (entry.ContainsKey("Name"))
            {
                ret.Name = GetAttribute(entry, "Name", "Pose", false);
            }
            else
            {
                GaugingLogger.Log("CSV Pose entry near line {0} did not contain 'Name' attribute. Falling back to 'Number'. Please update the generator of this CSV file", entry.LineNumber);
                // Number is required here, so an entry with neither Name nor Number throws with
                // the entry's line number.
                ret.Name = GetAttribute(entry, "Number", "Pose", true);
            }
            // An absent key or fewer than 16 values yields the identity; the transform read is
            // then right-multiplied by LRToPolyWorks before being stored.
            ret.NominalAlignment = GetAttribute(entry, "NominalAlignment", API.Transform3D.Identity, false) * API.Transform3D.LRToPolyWorks;
            ret.LRName = GetAttribute(entry, "LaserRadar","", false);
            ret.MaxAllowableTargetDeviation = this.GetAttribute<double>(entry, "MaxAllowableTargetDeviation", ret.MaxAllowableTargetDeviation, false);
            // The CSV key MinNumPoints feeds the minimum alignment-target count, while
            // MinNumTargetPoints feeds the per-target point minimum.
            ret.MinAllowableAlignmentTargets = this.GetAttribute<int>(entry, "MinNumPoints", ret.MinAllowableAlignmentTargets, false);
            ret.MinAllowableAlignmentTargetPoints = this.GetAttribute<int>(entry, "MinNumTargetPoints", ret.MinAllowableAlignmentTargetPoints, false);
            return ret;
        }
        
        /// <summary>
        /// Returns the created target paired with its IsAlignmentFeature flag, or null when
        /// FeatureType names no known target class; a missing FeatureType throws.
        /// </summary>
        private Tuple<ITarget, bool> ReadTarget(GECsvReaderWriter.CsvEntry entry)
        {
            var featureType = GetAttribute(entry, "FeatureType", "", true);
            var libfelType = GetLibFelTargetType(featureType);
            
            if(libfelType == null)
            {
                GaugingLogger.Log("Unknown libfel type: '{0}'", featureType);
                return null;
            }
            
            // there's a an Activator.CreateInstance overload with all the bells and whistles,
            // but it doesn't appear in the reference assembly, so doesn't Appear to be
            // available at runtime either.
            var libfelTypeInstance = (ITarget)Activator.CreateInstance(libfelType);
            
            // The target class needs a public parameterless constructor for CreateInstance above.
            // The Name fallback is built from the feature type, e.g. a FeatureType of X gives
            // 'Unnamed X Target'.
            libfelTypeInstance.Name = GetAttribute(entry, "Name", "Unnamed " + featureType + " Target");
            // An absent or valueless IsAlignmentFeature means a measurement target; a value that
            // bool.Parse rejects throws FormatException.
            var isAlignment = GetAttribute(entry, "IsAlignmentFeature", defaultVal: false);
            
            // set special case attributes
            if (_rescanCases.ContainsKey(libfelType))
            {
                // Runs before the property step, so the RescanEnabled default is in place
                // whichever branch follows.
                _rescanCases[libfelType](libfelTypeInstance, entry);
            }
            if (_specialCases.ContainsKey(libfelType))
            {                
                _specialCases[libfelType](libfelTypeInstance, entry);
            }
            else
            {                
                // Every remaining key is matched by name through SetTargetProperty; keys with no
                // matching property are logged and skipped.
                foreach (var key in entry.Keys.Where(k => !s_skipKeys.Contains(k)))
                {
                    SetTargetProperty(libfelTypeInstance, key, entry[key]);
                }
            }                        
            return new Tuple<ITarget, bool>(libfelTypeInstance, isAlignment);
        }

        /// <summary>
        /// Applies one CSV attribute by reflection. The value is converted to the mapped property's
        /// declared type, then set on the target itself for a measurement setting or on
        /// target.Feature for input geometry. Conversion errors from AsType propagate, and an
        /// exception thrown by the setter arrives wrapped in TargetInvocationException.
        /// </summary>
        private void SetTargetProperty(ITarget target, string name, GECsvReaderWriter.CsvAttribute val)
        {            
            var effectiveInterface = GetLibFelTargetProperty(target.GetType(), name);
            if (effectiveInterface != null)
            {
                var property_type = effectiveInterface.Item1.GetGetMethod().ReturnType;
                var effectiveValue = val.AsType(property_type);
                if (effectiveInterface.Item2)
                {
                    //set measurement setting                 
                    effectiveInterface.Item1.GetSetMethod().Invoke(target, new[] { effectiveValue });
                }
                else
                {
                    //set input geometry
                    effectiveInterface.Item1.GetSetMethod().Invoke(target.Feature, new[] { effectiveValue });
                }
            }
            else
            {
                GaugingLogger.Log("Unable to apply CSV attribute '{0}' to target type '{1}'.", name, target.GetType().Name);
            }
        }

        /// <summary>
        /// Sets a hole's properties generically, except ChamferDepth and InnerRadius, then assigns
        /// the chamfer values directly. ChamferAngle is not in the skip set, so it also passes
        /// through SetTargetProperty before being assigned directly here.
        /// </summary>
        private void ReadHoleTarget(ITarget target, GECsvReaderWriter.CsvEntry csvEntry)
        {
            foreach (var key in csvEntry.Keys.Where
                (k => !s_skipKeys.Concat(s_skipKeysHole).Contains(k)))
            {
                SetTargetProperty(target, key, csvEntry[key]);
            }

            // When a chamfer key is absent, the target keeps the value it was constructed with.
            var holeTarget = target as HoleTarget;
            //Interprets CSV old version(without ChamferDepth and ChamferAngle). 
            if (csvEntry.ContainsKey("ChamferDepth"))
            {
                holeTarget.ChamferDepth = (double)csvEntry["ChamferDepth"].AsType(typeof(double));
            }
            if (csvEntry.ContainsKey("ChamferAngle"))
            {
                holeTarget.ChamferAngle = (double)csvEntry["ChamferAngle"].AsType(typeof(double));
            }
        }


        /// <summary>
        /// Applies the same rule to every registered target type. RescanEnabled defaults to true
        /// when the entry lacks the key; otherwise the value goes through SetTargetProperty, which
        /// needs a property exposed under the API name RescanEnabled. A target of any other type is
        /// left unchanged.
        /// </summary>
        private void ReadRescanTarget(ITarget target, GECsvReaderWriter.CsvEntry csvEntry)
        {
            //Multi-target same logic
            if(target is StudTarget)
            {
                var t = target as StudTarget;
                //RescanEnabled not contained? Use default value: true.
                if(csvEntry.ContainsKey("RescanEnabled") == false)
                {
                    t.RescanEnabled = true;                
                }
                else //Read from csv                
                {
                    SetTargetProperty(target, "RescanEnabled", csvEntry["RescanEnabled"]);
                }
        }
            else if (target is HoleTarget)
            {
                var t = target as HoleTarget;
                //RescanEnabled not contained? Use default value: true.
                if (csvEntry.ContainsKey("RescanEnabled") == false)
                {
                    t.RescanEnabled = true;
                }
                else //Read from csv                
                {
                    SetTargetProperty(target, "RescanEnabled", csvEntry["RescanEnabled"]);
                }
            }
            else if (target is EdgeTarget)
            {
                var t = target as EdgeTarget;
                //RescanEnabled not contained? Use default value: true.
                if (csvEntry.ContainsKey("RescanEnabled") == false)
                {
                    t.RescanEnabled = true;
                }
                else //Read from csv                
                {
                    SetTargetProperty(target, "RescanEnabled", csvEntry["RescanEnabled"]);
                }
            }
            else if (target is MatteSphereTarget)
            {
                var t = target as MatteSphereTarget;
                //RescanEnabled not contained? Use default value: true.
                if (csvEntry.ContainsKey("RescanEnabled") == false)
                {
                    t.RescanEnabled = true;
                }
                else //Read from csv                
                {
                    SetTargetProperty(target, "RescanEnabled", csvEntry["RescanEnabled"]);
                }
            }
            else if (target is PolygonTarget)
            {
                var t = target as PolygonTarget;
                //RescanEnabled not contained? Use default value: true.
                if (csvEntry.ContainsKey("RescanEnabled") == false)
                {
                    t.RescanEnabled = true;
                }
                else //Read from csv                
                {
                    SetTargetProperty(target, "RescanEnabled", csvEntry["RescanEnabled"]);
                }
            }
            else if (target is PVITarget)
            {
                var t = target as PVITarget;
                //RescanEnabled not contained? Use default value: true.
                if (csvEntry.ContainsKey("RescanEnabled") == false)
                {
                    t.RescanEnabled = true;
                }
                else //Read from csv                
                {
                    SetTargetProperty(target, "RescanEnabled", csvEntry["RescanEnabled"]);
                }
            }
            else if (target is RectangleTarget)
            {
                var t = target as RectangleTarget;
                //RescanEnabled not contained? Use default value: true.
                if (csvEntry.ContainsKey("RescanEnabled") == false)
                {
                    t.RescanEnabled = true;
                }
                else //Read from csv                
                {
                    SetTargetProperty(target, "RescanEnabled", csvEntry["RescanEnabled"]);
                }
            }
            else if (target is SlotTarget)
            {
                var t = target as SlotTarget;
                //RescanEnabled not contained? Use default value: true.
                if (csvEntry.ContainsKey("RescanEnabled") == false)
                {
                    t.RescanEnabled = true;
                }
                else //Read from csv                
                {
                    SetTargetProperty(target, "RescanEnabled", csvEntry["RescanEnabled"]);
                }
            }
            else if (target is ThreadedHoleTarget)
            {
                var t = target as ThreadedHoleTarget;
                //RescanEnabled not contained? Use default value: true.
                if (csvEntry.ContainsKey("RescanEnabled") == false)
                {
                    t.RescanEnabled = true;
                }
                else //Read from csv                
                {
                    SetTargetProperty(target, "RescanEnabled", csvEntry["RescanEnabled"]);
                }
            }
        }

        /// <summary>
        /// Builds the scan path from the Path attribute's flat list of coordinates, read three at a
        /// time as x, y, z, and then applies the optional uniform point spacing and quality
        /// threshold.
        /// </summary>
        private void ReadScanPathTarget(ITarget target, GECsvReaderWriter.CsvEntry csvEntry)
        {            
            ScanPathTarget scanPathTarget = target as ScanPathTarget;
            if (scanPathTarget == null)
            {
                // This exception is thrown outside the try block, so it is not wrapped with the
                // line number.
                throw new ArgumentException("target must be of type ScanPath");
            }
            try
            {
                // The format is set before any early return, so even an empty path carries LR_XYZ.
                scanPathTarget.Feature.Path.SerializationFormat = PointDataFormat.LR_XYZ;
                if (!csvEntry.ContainsKey("Path"))
                {
                    GaugingLogger.Log("ScanPath target on line {0} did not contain a Path attribute. ScanPath will be empty.", csvEntry.LineNumber);
                    // Returning here also skips PointSpacing and ScanQualityThreshold.
                    return;
                }
                var scanPath = csvEntry["Path"];
                if (scanPath.Count % 3 != 0)
                {
                    GaugingLogger.Log("Path attribute for ScanPath target on line {0} contained {1} value(s), which is not a multiple of 3. Ignoring extra.", csvEntry.LineNumber, scanPath.Count);
                }
                // Integer division drops leftovers: 7 values give 2 points, and the seventh value
                // is ignored. With fewer than 3 values numPoints is 0, the Repeat call below
                // throws for a count of -1, and the catch turns that into a parse error.
                int numPoints = scanPath.Count / 3;
                API.Point3D[] points = new API.Point3D[numPoints];
                for (int i = 0; i < numPoints; ++i)
                {
                    points[i] = new API.Point3D(double.Parse(scanPath[i * 3], CultureInfo.InvariantCulture), double.Parse(scanPath[i * 3 + 1], CultureInfo.InvariantCulture), double.Parse(scanPath[i * 3 + 2], CultureInfo.InvariantCulture));
                }

                // Holds one flag per link between consecutive points: a 1 keeps point i joined to
                // point i+1, and a 0 would end the current segment at point i.
                int[] old = Enumerable.Repeat(1, numPoints - 1).ToArray();

                int start = -1;
                // start marks the first point of an open run, and a 0 flag at i closes points
                // start through i (i - start + 1 of them) into a segment. Every flag here is 1, so
                // the run opens at i = 0 and the tail step adds all points as one segment. A
                // single point leaves start at -1 and adds nothing.
                for (int i = 0; i < numPoints - 1; ++i)
                {
                    if (old[i] == 1)
                    {
                        if (start == -1) start = i;
                    }
                    else if (old[i] == 0)
                    {
                        if (start >= 0) { scanPathTarget.Feature.Path.AddSegment(points.Skip(start).Take(i - start + 1)); }
                        start = -1;
                    }
                }
                if (start >= 0) { scanPathTarget.Feature.Path.AddSegment(points.Skip(start)); }

                if (csvEntry.ContainsKey("PointSpacing"))
                {
                    // A PointSpacing key switches the target to uniform spacing before its value
                    // is set.
                    scanPathTarget.PointSpacingType = PointSpacing.PointSpacingDefintion.Uniform;
                    scanPathTarget.PointSpacing.UniformPointSpacing = (double)csvEntry["PointSpacing"].AsType(typeof(double));
                }
                if (csvEntry.ContainsKey("ScanQualityThreshold"))
                {
                    scanPathTarget.QualityThreshold = (double)csvEntry["ScanQualityThreshold"].AsType(typeof(double));
                }
            }
            catch (Exception e)
            {
                // Every failure inside the try, including number parsing, is logged and rethrown
                // with the line number, keeping the original as the inner exception.
                var error = String.Format("Error parsing ScanPath feature near line {0}. Error was: {1}",
                    csvEntry.LineNumber, e.Message);
                GaugingLogger.Log("{0}", error);
                throw new Exception(error, e);
            }
        }

        /// <summary>
        /// Returns the first value of the Entry key. The call resolves to the raw CsvAttribute
        /// overload, so a missing or empty Entry throws instead of falling back.
        /// </summary>
        private string EntryType(GECsvReaderWriter.CsvEntry entry)
        {
            var entryName = GetAttribute(entry, "Entry", false);
            if (entryName != null && entryName.Count > 0)
            {
                return entryName[0];
            }
            else
            {
                throw new Exception(String.Format("Entry type not found for entry near line {0}.", entry.LineNumber));
            }
        }

        /// <summary>
        /// Returns the first value as a string. With require set a missing key throws; otherwise an
        /// absent or valueless key yields defaultVal.
        /// </summary>
        private string GetAttribute(GECsvReaderWriter.CsvEntry entry, string attributeName, string defaultVal, bool require = false)
        {
            var attr = GetAttribute(entry, attributeName, require);
            if (attr != null && attr.Count > 0)
            {
                return (string)attr.AsType(typeof(string));
            }
            return defaultVal;
        }

        /// <summary>
        /// Absence is checked before the raw lookup, so a missing key returns defaultVal even when
        /// require is true; only a present value reaches AsType, which throws if it is not a valid
        /// bool.
        /// </summary>
        private bool GetAttribute(GECsvReaderWriter.CsvEntry entry, string attributeName, bool defaultVal, bool require = false)
        {
            if (!entry.ContainsKey(attributeName))
            {
                return defaultVal;
            }
            var attr = GetAttribute(entry, attributeName, require);
            if (attr.Count > 0)
            {
                return (bool)attr.AsType(typeof(bool));
            }
            return defaultVal;
        }

        /// <summary>
        /// Follows the same pattern for any type AsType knows. The cast unboxes, so T must match
        /// the converted type exactly: T of int works because AsType returns a boxed int. An
        /// unsupported T throws inside AsType.
        /// </summary>
        private T GetAttribute<T>(GECsvReaderWriter.CsvEntry entry, string attributeName, T defaultVal, bool require = false)
        {
            if (!entry.ContainsKey(attributeName))
            {
                return defaultVal;
            }
            var attr = GetAttribute(entry, attributeName, require);
            if (attr.Count > 0)
            {
                return (T)attr.AsType(typeof(T));
            }
            return defaultVal;
        }

        /// <summary>
        /// Needs at least 16 values; fewer, say 12, return defaultVal instead of throwing.
        /// </summary>
        private API.Transform3D GetAttribute(GECsvReaderWriter.CsvEntry entry, string attributeName, API.Transform3D defaultVal, bool require = false)
        {
            if (!entry.ContainsKey(attributeName))
            {
                return defaultVal;
            }
            var attr = GetAttribute(entry, attributeName, require);
            if (attr.Count >= 16)
            {
                return (API.Transform3D)attr.AsType(typeof(API.Transform3D));
            }
            return defaultVal;
        }

        /// <summary>
        /// The raw lookup that the other overloads build on: it returns null for a missing optional
        /// key and throws with the entry's line number for a missing required one.
        /// </summary>
        private GECsvReaderWriter.CsvAttribute GetAttribute(GECsvReaderWriter.CsvEntry entry, string attributeName, bool require = false)
        {
            if(entry.ContainsKey(attributeName))
            {
                return entry[attributeName];
            }
            else
            {
                if(require)
                {
                    throw new Exception(String.Format("Attribute '{0}' not found for entry near line number {1}.", attributeName, entry.LineNumber));
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Maps API names to target classes; it is built on first use and then shared by all
        /// importers.
        /// </summary>
        static Dictionary<string, Type> s_libFelTargetMap = null;

        /// <summary>
        /// Returns the LibFel Target type identified by the specified string, or null if no matching target exists.
        /// </summary>
        /// <param name="typStr">Target type string i.e. 'SphereOfBallBank'</param>
        /// <returns></returns>
        static Type GetLibFelTargetType(string typStr)
        {
            // look for libfel features with the given name attribute
            if (s_libFelTargetMap == null)
            {
                // Only classes in this importer's own assembly that carry GEAPITargetAttribute are
                // scanned. The first such attribute supplies the key, and two classes with the
                // same API name make Add throw.
                s_libFelTargetMap = new Dictionary<string, Type>();
                foreach (var kvp in typeof(CsvMeasurementPlanImporter).Assembly
                    .GetTypes().Where(t => t.GetCustomAttributes(typeof(GEAPITargetAttribute), false).Length > 0)
                    .Select(t => new KeyValuePair<string, Type>
                        (t.GetCustomAttributes(typeof(GEAPITargetAttribute), false).Cast<GEAPITargetAttribute>().First().APIName, t)))
                {
                    s_libFelTargetMap.Add(kvp.Key, kvp.Value);
                }
            }

            // The match is case-sensitive; an unknown name gives null, so ReadTarget can log and
            // skip the entry.
            if (s_libFelTargetMap.ContainsKey(typStr))
                return s_libFelTargetMap[typStr];
                            
            return null;
        }

        /// <summary>
        /// Per target type, maps each API name to the property to set and a flag telling whether
        /// that property lives on the target (true) or on its feature (false).
        /// </summary>
        static Dictionary<Type, Dictionary<string, Tuple<System.Reflection.PropertyInfo, bool>>> s_libFelTargetProperties = new Dictionary<Type, Dictionary<string, Tuple<System.Reflection.PropertyInfo, bool>>>();

        /// <summary>
        /// Builds a type's map on first request, then returns the requested entry or null.
        /// </summary>
        static Tuple<System.Reflection.PropertyInfo, bool> GetLibFelTargetProperty(Type targetType, string propertyName)
        {
            if(!s_libFelTargetProperties.ContainsKey(targetType))
            {
                s_libFelTargetProperties[targetType] = new Dictionary<string, Tuple<System.Reflection.PropertyInfo, bool>>();
            }

            var propMap = s_libFelTargetProperties[targetType];
            // An empty map marks a type that has not yet been scanned.
            if(propMap.Keys.Count == 0)
            {
                // Public properties of the target tagged with GEAPIMeasurementSettingAttribute
                // become settings; a repeated API name among them makes Add throw.
                foreach (var p in targetType.GetProperties())
                {
                    var api = p.GetCustomAttribute<GEAPIMeasurementSettingAttribute>();
                    if (api != null)
                    {
                        propMap.Add(api.APIName, new Tuple<System.Reflection.PropertyInfo, bool>(p, true));
                    }
                }
                var t = targetType.GetCustomAttribute<MeasuresFeaturesOfTypeAttribute>();
                if (t == null)
                {
                    throw ExceptionHelper.Log(new System.Exception(string.Format("Invalid Target class definition '{0}': does not measure any feature types", targetType.Name)));
                }

                // Only the first declared feature type supplies input geometry; an empty list
                // throws from First before reaching the null check.
                var featureType = t.FeatureTypes.First();
                if (featureType == null)
                {
                    throw ExceptionHelper.Log(new System.Exception(string.Format("Invalid Target class definition '{0}': does not measure any feature types", targetType.Name)));
                }
                foreach (var p in featureType.GetProperties())
                {
                    var api = p.GetCustomAttribute<GEAPIInputGeometryAttribute>();
                    if(api != null)
                    {
                        // An input-geometry property may not reuse a measurement setting's API
                        // name; a clash throws instead of being added.
                        if(propMap.ContainsKey(api.APIName))
                        {
                            throw ExceptionHelper.Log(new System.Exception(string.Format("Invalid Target class definition '{0}': Feature class '{1}' contains same LibFel Property Name: '{2}'.",
                                targetType.Name, featureType.Name, api.APIName)));
                        }
                        propMap.Add(api.APIName, new Tuple<System.Reflection.PropertyInfo, bool>(p, false));
                    }
                }
            }
            if(!propMap.ContainsKey(propertyName)) 
                return null;
            return propMap[propertyName];
        }


    }
}
