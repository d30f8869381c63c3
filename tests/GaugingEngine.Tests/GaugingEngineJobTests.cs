using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using AlbeNex.LR.API;
using AlbeNex.LR.API.GaugingEngine;
using AlbeNex.LR.GaugingEngine;
using AlbeNex.LR.GaugingEngine.Licensing;
using Xunit;

namespace GaugingEngine.Tests
{
    public class GaugingEngineJobTests
    {
        private const string PlanCsv =
            "Entry,MeasurementPlan\nName,Test plan\n\n" +
            "Entry,Pose\nName,Pose 1\nNominalAlignment,1,0,0,0,0,1,0,0,0,0,1,0,0,0,0,1\n\n" +
            "Entry,Feature\nName,Hole far\nFeatureType,Hole\nLocation,3,1.2,0.1\nNormal,-1,0,0\nRadius,0.005\nIsAlignmentFeature,False\n\n" +
            "Entry,Feature\nName,Hole near\nFeatureType,Hole\nLocation,3,0.1,0.1\nNormal,-1,0,0\nRadius,0.004\nIsAlignmentFeature,False\n\n" +
            "Entry,Feature\nName,Stud\nFeatureType,Stud\nLocation,3,0.5,0.2\nAxis,-1,0,0\nRadius,0.003\nHeight,0.01\nRadiusTolerance,0.0007\nIsAlignmentFeature,False\n\n" +
            "Entry,Feature\nName,Ball\nFeatureType,MatteSphere\nLocation,2.5,-0.3,0\nRadius,0.0127\nIsAlignmentFeature,True\n";

        private static MeasurementPlan Import(string csv)
        {
            return new CsvMeasurementPlanImporter().LoadMeasurementPlan(new MemoryStream(Encoding.ASCII.GetBytes(csv)));
        }

        private static string Export(MeasurementPlan plan)
        {
            var ms = new MemoryStream();
            new CsvMeasurementPlanExporter().ExportMeasurementPlan(plan, ms);
            return Encoding.ASCII.GetString(ms.ToArray());
        }

        private static HoleTarget Hole(string name, double x, double y, double z)
        {
            var h = new HoleTarget();
            h.Name = name;
            h.Feature.Location = new Point3D(x, y, z);
            h.Feature.Normal = new Vector3D(-1, 0, 0);
            h.Feature.Radius = 0.005;
            return h;
        }

        [Fact]
        public void CsvPlan_ImportExportImport_KeepsTargets()
        {
            MeasurementPlan plan = Import(PlanCsv);
            Pose pose = Assert.Single(plan.Poses);
            Assert.Equal(new[] { "Hole far", "Hole near", "Stud" }, pose.MeasurementTargets.Select(t => t.Name));
            Assert.IsType<MatteSphereTarget>(Assert.Single(pose.AlignmentTargets));

            MeasurementPlan again = Import(Export(plan));
            var hole = (HoleTarget)again.Poses[0].MeasurementTargets[1];
            Assert.Equal("Test plan", again.Name);
            Assert.Equal(0.1, hole.Feature.Location.Y, 9);
            Assert.Equal(0.004, hole.Feature.Radius, 9);
            Assert.Equal(-1, hole.Feature.Normal.I, 9);
            Assert.Equal(2.5, again.Poses[0].AlignmentTargets[0].Location.X, 9);
            var stud = (StudTarget)again.Poses[0].MeasurementTargets[2];
            Assert.Equal(0.0007, stud.Feature.RadiusTolerance, 9);
            Assert.Equal(-1, stud.Feature.Axis.I, 9);
        }

        [Fact]
        public void PolyWorksFeatureFile_ImportsFeaturesInMetres_AndExportsAsTargets()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllLines(file, new[]
                {
                    "circle 1,X,2500,0", "circle 1,Y,400,0", "circle 1,Z,50,0",
                    "circle 1,I,-1000,0", "circle 1,J,0,0", "circle 1,K,0,0", "circle 1,Diameter,12,0",
                    "tooling ball 1,X,2400,0", "tooling ball 1,Y,-300,0", "tooling ball 1,Z,0,0", "tooling ball 1,Diameter,25.4,0",
                });
                var features = new PolyWorksFeatureFileImporter().LoadFeatureFile(file).ToList();
                var hole = Assert.IsType<HoleFeature>(features[0]);
                Assert.Equal(2.5, hole.Location.X, 9);
                Assert.Equal(0.006, hole.Radius, 9);
                Assert.Equal(-1, hole.Normal.I, 9);
                Assert.Equal(0.0127, Assert.IsType<MatteSphereFeature>(features[1]).Radius, 9);

                var targets = TargetFactory.Generate(features).ToList();
                var pose = new Pose("Pose 1", targets.OfType<IAlignmentTarget>(), targets.Where(t => !(t is IAlignmentTarget)).Cast<IMeasurementTarget>(), null);
                MeasurementPlan back = Import(Export(new MeasurementPlan("PolyWorks", new[] { pose })));
                var holeTarget = Assert.IsType<HoleTarget>(Assert.Single(back.Poses[0].MeasurementTargets));
                Assert.Equal("circle 1", holeTarget.Name);
                Assert.Equal(0.4, holeTarget.Feature.Location.Y, 9);
                Assert.Equal(-0.3, Assert.Single(back.Poses[0].AlignmentTargets).Location.Y, 9);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void PlanJson_IsValidBySchema_AndReadsBack()
        {
            MeasurementPlan plan = Import(PlanCsv);
            string json = JsonHelper.FileSerializer.ToJson(plan);
            string error;
            Assert.True(JsonHelper.FileSerializer.Validate(json, out error), error);
            Assert.Null(error);

            var back = JsonHelper.FileSerializer.FromJson<MeasurementPlan>(json);
            Assert.Equal(new[] { "Hole far", "Hole near", "Stud" }, back.Poses[0].MeasurementTargets.Select(t => t.Name));
            Assert.Equal(1.2, ((HoleTarget)back.Poses[0].MeasurementTargets[0]).Feature.Location.Y, 9);
        }

        [Fact]
        public void CsvPlan_WithAPlanHeaderOfOnlyItsEntryRow_Imports()
        {
            MeasurementPlan plan = Import("Entry,MeasurementPlan\n\n" + PlanCsv.Substring(PlanCsv.IndexOf("Entry,Pose")));
            Assert.Equal("New Measurement Plan", plan.Name);
            Assert.Equal(3, Assert.Single(plan.Poses).MeasurementTargets.Count);
        }

        [Fact]
        public void PlanJson_WrittenToAStream_KeepsNonAsciiNames()
        {
            MeasurementPlan plan = Import(PlanCsv);
            plan.Name = "T\u00f4le c\u00f4t\u00e9 gauche";
            var ms = new MemoryStream();
            JsonHelper.FileSerializer.ToJson(plan, ms);
            var back = JsonHelper.FileSerializer.FromJson<MeasurementPlan>(new MemoryStream(ms.ToArray()));
            Assert.Equal(plan.Name, back.Name);
        }

        [Fact]
        public void PoseResultJson_WithThePoseWrittenById_ReadsBack()
        {
            Guid poseId = Guid.NewGuid(), planResultId = Guid.NewGuid();
            string json = "{ \"$type\": \"PoseResult\", \"$id\": \"" + Guid.NewGuid() + "\", \"MeasurementPlanResult\": \"" + planResultId +
                "\", \"Pose\": \"" + poseId + "\", \"AlignmentTargetResults\": [], \"MeasurementTargetResults\": [] }";
            var back = JsonHelper.FileSerializer.FromJson<PoseResult>(json);
            Assert.Equal(poseId, back.Pose.Guid);
            Assert.Equal(planResultId, back.MeasurementPlanResult.Guid);
        }

        [Fact]
        public void InvalidPlanJson_IsRejectedBySchema()
        {
            string error;
            Assert.False(JsonHelper.FileSerializer.Validate("{ \"$type\": \"MeasurementPlan\", \"Name\": \"x\", \"Poses\": \"Pose 1\" }", out error));
            Assert.Contains("Poses", error);
            Assert.False(JsonHelper.FileSerializer.Validate("not json", out error));
        }

        [Fact]
        public void TargetList_IsOptimized_FromTheStartingLocation()
        {
            var targets = new[] { Hole("middle", 3, 0.6, 0.1), Hole("near", 3, 0.1, 0.1), Hole("far", 3, 1.2, 0.1) }
                .Select(t => new GETarget(t));
            var order = targets.Optimize(new Point3D(3, 1.3, 0.1)).Select(t => t.Name).ToList();
            Assert.Equal(new[] { "far", "middle", "near" }, order);
        }

        [Fact]
        public void PoseResult_ScanData_IsExportedAsPolyWorksPsl_ByScanLine_AboveTheQualityThreshold()
        {
            var target = new ScanPathTarget { Name = "scan", QualityThreshold = 20 };
            var plan = new MeasurementPlan("PSL", new[] { new Pose("Pose 1", new IAlignmentTarget[0], new IMeasurementTarget[] { target }, null) });
            PoseResult pose = new MeasurementPlanResult(plan).PoseResults.Single();
            TargetResult result = pose.MeasurementTargetResults.Single();
            result.Target.Ref = target;   // as when the result is read together with its plan
            ScanData scan = result.ScanData;
            scan.AddScanData(new[] { new Point3DQuality(3, 0.01, 0, 50), new Point3DQuality(3, 0.02, 0, 5), new Point3DQuality(3, 0.03, 0, 60) }, 0);
            scan.AddScanData(new[] { new Point3DQuality(3, 0, 0.01, 70), new Point3DQuality(3, 0, 0.02, 80) }, 1);

            var ms = new MemoryStream();
            new PslPoseResultExporter().ExportPoseResult(pose, ms);
            var psl = new PwPslFile(new MemoryStream(ms.ToArray()));

            var lines = Assert.Single(psl.Passes).ScanLines;
            Assert.Equal(new[] { 0.01, 0.03 }, lines[0].Points.Select(p => Math.Round(p.Y, 6)));
            Assert.Equal(new[] { 0.01, 0.02 }, lines[1].Points.Select(p => Math.Round(p.Z, 6)));
        }

        [Fact]
        public void ScanData_WrittenAsBinary_KeepsItsCoordinateSystem()
        {
            var scan = new ScanData(new[] { new Point3DQuality(3, 0.01, 0, 50) }) { CoordSys = ScanData.CoordSysHint.User };
            ScanData back = ScanDataBinaryConverter.ReadScanDataFromBase64(ScanDataBinaryConverter.WriteScanDataToBase64(scan));
            Assert.Equal(ScanData.CoordSysHint.User, back.CoordSys);
        }

        private sealed class AbortWatchingTask : AlbeNex.LR.GaugingEngine.Task
        {
            public bool SawAbort;
            protected override void PerformExecute() { SawAbort = AbortRequested.WaitOne(0); }
        }

        [Fact]
        public void Task_AbortedBeforeItRuns_DoesNotBlock_AndTheRunSeesTheAbort()
        {
            using (var task = new AbortWatchingTask())
            {
                var abort = System.Threading.Tasks.Task.Run(() => task.Abort());
                Assert.True(abort.Wait(TimeSpan.FromSeconds(5)), "Abort blocked on a task that had not started");
                task.Execute();
                Assert.True(task.SawAbort);
            }
        }

        /// <summary>
        /// HostSim's server and simulator on loopback (firmware 10 reports its feature list, which
        /// names the gauging engine) and an SDK controller connected to it.
        /// </summary>
        private static void WithLR(int port, Action<LRController> job)
        {
            var server = new Simulator.Server(new Simulator.ServerStartupParameters { Port = port, IPAddress = System.Net.IPAddress.Loopback });
            Assert.True(server.InitializeServer());
            var sim = new Simulator6.Simulator(server, AlbeNex.LR.Core.ScannerType.MV430, 10, 0);
            sim.LoadConfigMgr();
            LRController lr = LRControllerFactory.Create(ScannerType.MV430);
            try
            {
                Assert.Equal(LRError.None, lr.Connect("127.0.0.1", server.Port, TimeSpan.FromSeconds(20)));
                Assert.True(lr.HardwareInfo.IsCapabilitySupported(HardwareCapabilities.GaugingEngine));
                job(lr);
            }
            finally
            {
                try { lr.Dispose(); }
                catch (FileNotFoundException ex) when (ex.Message.Contains("PresentationFramework")) { }
                sim.Dispose();
            }
        }

        [Fact]
        public void MeasureTargetList_OnAnLRWithTheGaugingEngine_IsRefusedByTheLicenceCheck()
        {
            WithLR(18100, lr =>
            {
                var ge = new AlbeNex.LR.API.GaugingEngine.GaugingEngine(lr);
                string message;
                Assert.False(ge.CheckLicense(out message));
                Assert.Equal(GELicenseCheckStatus.LicensingSystemIntegrityFailure.ErrorMessage(), message);
                var ex = Assert.Throws<Exception>(() => ge.MeasureTargetList(new[] { new GETarget(Hole("h", 3, 0, 0)) }));
                Assert.StartsWith("No license present for Gauging Engine", ex.Message);

                // The engine itself refuses to run a job on this LR.
                var engine = new AlbeNex.LR.GaugingEngine.GaugingEngine(new GaugingEngineContext());
                engine.Context.Controller = lr;
                var plan = new MeasurementPlan("p", new[] { new Pose("Pose 1", new IAlignmentTarget[0], new IMeasurementTarget[] { Hole("h", 3, 0, 0) }, null) });
                engine.Context.EnqueueJobTasks(new MeasurementPlanResult(plan).PoseResults);
                var refused = Assert.Throws<GELicenseFailureException>(() => engine.Run());
                Assert.Equal(GELicenseCheckStatus.LicensingSystemIntegrityFailure, refused.Status);
            });
        }

        private sealed class Results : IProgress<IEnumerable<GETargetResult>>
        {
            public readonly List<GETargetResult> List = new List<GETargetResult>();
            public void Report(IEnumerable<GETargetResult> value) { lock (List) List.AddRange(value); }
        }

        [Fact]
        public void MeasureTargetListAsync_ReportsEachTargetResultFromTheLR()
        {
            WithLR(18110, lr =>
            {
                var targets = new[] { new GETarget(Hole("a", 3, 0.1, 0.1)), new GETarget(Hole("b", 3, -0.2, 0.1)) };
                var results = new Results();
                new AlbeNex.LR.API.GaugingEngine.GaugingEngine(lr).MeasureTargetListAsync(targets, results, TimeSpan.FromSeconds(60)).Wait();
                // Progress is posted (System.Progress), so the last report may follow the completion.
                for (int i = 0; i < 50 && results.List.Count < targets.Length; i++)
                    System.Threading.Thread.Sleep(100);

                Assert.Equal(targets.Select(t => t.Guid).OrderBy(g => g), results.List.Select(r => r.TargetGuid).OrderBy(g => g));
                Assert.All(results.List, r => Assert.True(r.Success));
                var b = results.List.Single(r => r.TargetGuid == targets[1].Guid);
                Assert.Equal(-0.2, ((Point3D)b.OutputGeometry["Location"]).Y, 6);
            });
        }
    }
}
