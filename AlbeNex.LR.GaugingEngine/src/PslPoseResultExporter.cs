/*
 * Builds a PSL file from a pose result's target scan data and writes it to a file or stream. Each
 * target gives at most one pass, and each scan-line index from 0 to MaxScanLineIndex gives one
 * scan line holding the points whose quality passes the target's threshold. Empty scan lines and
 * empty passes are dropped. Alignment targets, if included, are added before measurement targets,
 * and flattening happens only after all passes exist, just before writing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AlbeNex.LR.API;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.GaugingEngine {
   /// <summary>
   /// 用于导出点扫描数据的PSL格式的扫描结果。
   /// </summary>
   class PslPoseResultExporter {
      /// <summary>
      /// 获取或设置一个布尔型值，该值控制任何包含质量阈值特性的标靶的扫描数据的跟踪过程中是否执行质量阈值过滤。
      /// 默认情况下，启用质量阈值筛选。
      /// </summary>
      public bool ApplyQualityThresholdFilter { get; set; }

      /// <summary>
      /// 获取或设置一个布尔值，该值指示导出时是否将扫描数据的通行证结构展平。
      /// </summary>
      public bool Flatten { get; set; }

      public PslPoseResultExporter() {
         ApplyQualityThresholdFilter = true;
         Flatten = false;
      }

      public void ExportPoseResult(PoseResult pr, string fileName, bool includeAlignmentTargets = true) {
         using (Stream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None)) {
            ExportPoseResult(pr, stream, includeAlignmentTargets);
         }
      }

      /// <summary>
      /// Disposing the BinaryWriter also closes streamOut, so the caller cannot use the stream
      /// after this returns.
      /// </summary>
      public void ExportPoseResult(PoseResult pr, Stream streamOut, bool includeAlignmentTargets = true) {
         // Data structure being used
         var pslFile = new PwPslFile {
            Comment = pr.Name
         };

         if(includeAlignmentTargets) {
            foreach(var targetRes in pr.AlignmentTargetResults) {
               AddTargetScanData(pslFile, targetRes, pr);
            }
         }
         foreach(var targetRes in pr.MeasurementTargetResults) {
            AddTargetScanData(pslFile, targetRes, pr);
         }

         if(Flatten) {
            pslFile.FlattenPerPass();
         }

         // Dump results to stream
         using (var bw = new BinaryWriter(streamOut)) {
            pslFile.Write(bw);
         }
      }

      private void AddTargetScanData(PwPslFile header, TargetResult res, PoseResult pr) {
         var sd = res.ScanData;
         if (sd.Count == 0)
            return;

         // 质量阈值过滤
         double qt = QualityThresholdForTarget(res);

         var tmpPass = new PwPslFile.PwPslPass();
         for(int scanLineIndex = 0; scanLineIndex <= sd.MaxScanLineIndex; scanLineIndex++) {
            var tmpScanLine = new PwPslFile.PwPslScanLine();
            // The comparison is strict, so a point whose quality equals the threshold is excluded.
            ScanLineAddPoints(tmpScanLine, sd.GetScanDataXYZQ(scanLineIndex).Where(p => p.Q > qt), pr);
            if(tmpScanLine.Points.Count > 0) {
               tmpPass.ScanLines.Add(tmpScanLine);
            }
         }

         if(tmpPass.ScanLines.Count > 0) {
            header.Passes.Add(tmpPass);
         }
      }

      private void ScanLineAddPoints(PwPslFile.PwPslScanLine scanLine, IEnumerable<Point3DQuality> points, PoseResult pr) {
         Point3D sum = Point3D.Origin;
         foreach(var pt in points) {
            sum += (Point3D)pt;
            scanLine.Points.Add((Point3D)pt);
         }
         if(scanLine.Points.Count > 0) {
            // The mean of the line's points is handed to LineOfSight. For example, (0,0,0) and
            // (2,4,6) average to (1,2,3). The count check avoids dividing by zero.
            sum /= scanLine.Points.Count;
            scanLine.Ijk = scanLine.LineOfSight(sum, pr);
         }
      }

      private double QualityThresholdForTarget(TargetResult targetResult) {
         // We need a way to divide off which types of targets we will use the quality threshold on.
         double rv = -1.0;
         if(!ApplyQualityThresholdFilter) {
            return rv;
         }
         if(targetResult == null || targetResult.Target == null || !targetResult.Target.HasRef) {
            return rv;
         }
         var target = targetResult.Target.Ref;
         // The lookup is by name through reflection, so any target type with a public
         // QualityThreshold property is filtered. A value that is not a double fails the cast and
         // falls back to -1.0.
         var prop = target.GetType().GetProperty("QualityThreshold");
         if(prop == null) {
            return rv;
         }
         try {
            return (double)prop.GetGetMethod().Invoke(target, null);
         }
         catch(Exception) {
         }
         return rv;
      }
   }
}
