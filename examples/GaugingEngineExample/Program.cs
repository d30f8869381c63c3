// Gauging Engine example: imports a CSV measurement plan and a PolyWorks feature file, writes both
// back out (CSV and schema-validated JSON), optimizes the target order and asks an LR (HostSim) to
// measure the targets, which the GE licence check refuses without a licence.
// Usage: GaugingEngineExample [host] [port]   (default 127.0.0.1 8000, HostSim's first port)
// The LR must report the gauging engine in its feature list (HostSim: registry value FirmwareMajor 8
// or more); otherwise MeasureTargetList answers FeatureNotLicensed before the licence check.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlbeNex.LR.API;
using AlbeNex.LR.API.GaugingEngine;
using AlbeNex.LR.GaugingEngine;
using GE = AlbeNex.LR.API.GaugingEngine.GaugingEngine;

namespace GaugingEngineExample
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string host = args.Length > 0 ? args[0] : "127.0.0.1";
            int port = args.Length > 1 ? int.Parse(args[1]) : 8000;
            string dataDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            string outDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "out");
            Directory.CreateDirectory(outDir);

            // 1. CSV measurement plan
            MeasurementPlan plan = new CsvMeasurementPlanImporter().LoadMeasurementPlan(Path.Combine(dataDir, "plan.csv"));
            var planTargets = plan.Poses.SelectMany(p => p.MeasurementTargets).Cast<ITarget>().ToList();
            Console.WriteLine("Plan '{0}': {1} pose(s), {2} measurement target(s)", plan.Name, plan.Poses.Count, planTargets.Count);
            foreach (var t in planTargets)
                Console.WriteLine("  {0} {1}", t.GetType().Name, t.Name);

            // 2. PolyWorks feature file
            var features = new PolyWorksFeatureFileImporter().LoadFeatureFile(Path.Combine(dataDir, "features.csv")).ToList();
            var pwTargets = TargetFactory.Generate(features).ToList();
            Console.WriteLine("PolyWorks features: {0}", features.Count);
            foreach (var t in pwTargets)
                Console.WriteLine("  {0} {1}", t.GetType().Name, t.Name);

            // 3. Written back out: CSV and JSON (validated by the GE schema)
            var exporter = new CsvMeasurementPlanExporter();
            exporter.ExportMeasurementPlan(plan, Path.Combine(outDir, "plan_out.csv"));
            exporter.ExportTargetList(pwTargets.OfType<IAlignmentTarget>(), pwTargets.Where(t => !(t is IAlignmentTarget)), Path.Combine(outDir, "features_out.csv"));
            string json = JsonHelper.FileSerializer.ToJson(plan);
            File.WriteAllText(Path.Combine(outDir, "plan.json"), json);
            string error;
            bool valid = JsonHelper.FileSerializer.Validate(json, out error);
            Console.WriteLine("Wrote out/plan_out.csv, out/features_out.csv, out/plan.json (schema valid: {0})", valid);
            var reread = JsonHelper.FileSerializer.FromJson<MeasurementPlan>(File.ReadAllText(Path.Combine(outDir, "plan.json")));
            Console.WriteLine("Plan read back from JSON: {0} target(s)", reread.Poses.Sum(p => p.MeasurementTargets.Count));

            // An invalid plan is rejected by the schema
            string invalid = File.ReadAllText(Path.Combine(dataDir, "invalid_plan.json"));
            bool invalidOk = JsonHelper.FileSerializer.Validate(invalid, out error);
            Console.WriteLine("invalid_plan.json schema valid: {0}\n{1}", invalidOk, error);

            // 4. Target order optimized for travel from the LR origin
            IEnumerable<GETarget> geTargets = planTargets.Select(t => new GETarget(t)).ToList();
            var optimized = geTargets.Optimize(Point3D.Origin).ToList();
            Console.WriteLine("Optimized order: {0}", string.Join(", ", optimized.Select(t => t.Name)));

            // Target list as SDK JSON (with measurement parameters) and back
            var parameters = GE.GetAvailableMeasurementParams();
            parameters["RequestPartialProgress"] = true;
            string listJson = GE.TargetListToJson(optimized, parameters);
            Dictionary<string, object> readParameters;
            var readBack = GE.TargetListFromJson(listJson, out readParameters).ToList();
            Console.WriteLine("Target list JSON read back: {0} target(s), parameters {1}", readBack.Count,
                string.Join(", ", readParameters.Select(kv => kv.Key + "=" + kv.Value)));

            // 5. Measure on the LR: refused by the GE licence check
            LRController lr = LRControllerFactory.Create(ScannerType.MV430);
            try
            {
                LRError err = lr.Connect(host, port, TimeSpan.FromSeconds(20));
                Console.WriteLine("Connect {0}:{1} -> {2}", host, port, err);
                if (err != LRError.None)
                    return 2;
                using (var ge = new GE(lr))
                {
                    string licence;
                    Console.WriteLine("GE licensed: {0} ({1})", ge.CheckLicense(out licence), licence);
                    try
                    {
                        int rc = ge.MeasureTargetList(optimized);
                        Console.WriteLine("MeasureTargetList -> {0}", rc == (int)LRError.FeatureNotLicensed ? "FeatureNotLicensed (no GE on this LR)" : rc.ToString());
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("MeasureTargetList refused: {0}", ex.Message);
                    }
                    // The asynchronous batch (this path has no licence check of its own): the LR
                    // measures and reports each target's result.
                    try
                    {
                        var names = optimized.ToDictionary(t => t.Guid, t => t.Name);
                        var results = new List<GETargetResult>();
                        ge.MeasureTargetListAsync(optimized, new Progress<IEnumerable<GETargetResult>>(rs => { lock (results) results.AddRange(rs); }), TimeSpan.FromSeconds(60)).Wait();
                        // Progress reports are posted, so the last one may follow the completion.
                        for (int i = 0; i < 50 && results.Count < names.Count; i++)
                            System.Threading.Thread.Sleep(100);
                        lock (results)
                            foreach (var r in results)
                                Console.WriteLine("  {0}: success {1}, location {2} {3}", names[r.TargetGuid], r.Success,
                                    r.OutputGeometry.ContainsKey("Location") ? r.OutputGeometry["Location"] : "-", r.ErrorMessage);
                        Console.WriteLine("MeasureTargetListAsync: {0} result(s)", results.Count);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("MeasureTargetListAsync failed: {0}", ex.Message);
                    }
                    try
                    {
                        ge.OptimizeTargetList(optimized, Point3D.Origin);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("OptimizeTargetList refused: {0}", ex.Message);
                    }
                    try
                    {
                        var pose = new GEPose();
                        pose.MeasurementTargets.AddRange(optimized);
                        ge.MeasurePose(pose);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("MeasurePose refused: {0}", ex.Message);
                    }
                }
            }
            finally
            {
                try
                {
                    lr.Dispose();
                }
                catch (Exception ex)
                {
                    // The LR UI layer closes its WPF windows on dispose, which Mono cannot load.
                    Console.WriteLine("LRController.Dispose failed: {0}", ex.Message);
                }
            }
            return 0;
        }
    }
}
