/*
 * Turns a measurement plan, or a pair of target lists, into rows of named multi-value cells and
 * passes them to GECsvReaderWriter.Write for a file or a stream. A plan gives one header entry and
 * then, for each pose, a Pose entry followed by its alignment feature entries and then its
 * measurement feature entries. Feature entries are built by reflection. Properties that carry API
 * attributes, on the target's feature and on the target itself, become columns named by the
 * attribute. A ToList overload chosen by the value's type turns each value into invariant-culture
 * strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlbeNex.LR.API;
using System.Globalization;
using AlbeNex.LR.Common;
using System.Reflection;

namespace AlbeNex.LR.GaugingEngine
{
    internal class CsvMeasurementPlanExporter
    {
        public void ExportMeasurementPlan(MeasurementPlan mp, string fileName)
        {
            // FileMode.Create truncates any existing file, and FileShare.None keeps others from
            // opening it until the stream is disposed after writing.
            using (Stream s = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                ExportMeasurementPlan(mp, s);
            }
        }

        public void ExportMeasurementPlan(MeasurementPlan mp, Stream streamOut)
        {
            GECsvReaderWriter.Write(MeasurementPlanToList(mp), streamOut);
        }

        public void ExportTargetList(IEnumerable<ITarget> alignmentTargets, IEnumerable<ITarget> measurementTargets, string fileName)
        {
            using (Stream s = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                ExportTargetList(alignmentTargets, measurementTargets, s);
            }
        }

        public void ExportTargetList(IEnumerable<ITarget> alignmentTargets, IEnumerable<ITarget> measurementTargets, Stream streamOut)
        {
            // Alignment entries come first and measurement entries are appended after them. Each
            // entry is tagged through IsAlignmentFeature so a reader can tell the two groups
            // apart.
            var alignmentList = TargetListToCsvList(alignmentTargets, true);
            alignmentList.AddRange(TargetListToCsvList(measurementTargets, false));
            GECsvReaderWriter.Write(alignmentList, streamOut);
        }

        private List<GECsvReaderWriter.CsvEntry> TargetListToCsvList(IEnumerable<ITarget> targets, bool isAlignmentTarget)
        {
            // ToList materialises the entries so the loop below can add the flag column to each
            // one; an empty sequence gives an empty list.
            var ml = targets.Select(t => TargetToCsvDict(t)).ToList();

            foreach (var gem in ml)
            {
                gem.Add("IsAlignmentFeature", ToList<string>(isAlignmentTarget ? "True" : "False"));
            }
            return ml;
        }

        private List<GECsvReaderWriter.CsvEntry> MeasurementPlanToList(MeasurementPlan mp)
        {
            List<GECsvReaderWriter.CsvEntry> ml = new List<GECsvReaderWriter.CsvEntry>();
            // The header entry is always the first row, ahead of any pose.
            GECsvReaderWriter.CsvEntry topGEM = new GECsvReaderWriter.CsvEntry();
            topGEM.Add("Entry", ToList("MeasurementPlan"));
            topGEM.Add("Name", ToList(mp.Name));
            topGEM.Add("VersionNumber", ToList("1.0"));
            ml.Add(topGEM);

            // GroupBy keeps groups in the order each LR name first appears, and keeps poses in
            // their original order within a group, so the poses of one laser radar are written
            // together. Example: poses A(L1), B(L2), C(L1) are written as A, C, B.
            var laserRadarPose = mp.Poses.GroupBy(pose => pose.LRName);

            foreach (var lr in laserRadarPose)
            {
                foreach (var pose in lr)
                {
                    GECsvReaderWriter.CsvEntry currentPose = new GECsvReaderWriter.CsvEntry();
                    currentPose.Add("Entry", ToList("Pose"));
                    // A pose with a null LR name still gets a LaserRadar cell, written as
                    // "Unknown"; GroupBy puts such poses in their own null-key group.
                    currentPose.Add("LaserRadar", ToList(pose.LRName ?? "Unknown"));
                    currentPose.Add("Name", ToList(pose.Name));
                    // The nominal alignment is multiplied by PolyWorksToLR before it is written,
                    // so the file holds it in that converted frame rather than as stored on the
                    // pose.
                    currentPose.Add("NominalAlignment", ToList(pose.NominalAlignment * API.Transform3D.PolyWorksToLR));
                    currentPose.Add("MaxAllowableTargetDeviation", ToList(pose.MaxAllowableTargetDeviation));
                    currentPose.Add("MinNumPoints", ToList<int>(pose.MinAllowableAlignmentTargets));
                    currentPose.Add("MinNumTargetPoints", ToList<int>(pose.MinAllowableAlignmentTargetPoints));

                    var alignmentEntries = TargetListToCsvList(pose.AlignmentTargets, true);
                    var measurementEntries = TargetListToCsvList(pose.MeasurementTargets, false);


                    // Row order carries meaning: each Pose entry is followed directly by its own
                    // feature rows, so a feature belongs to the nearest Pose above it.
                    ml.Add(currentPose);
                    ml.AddRange(alignmentEntries);
                    ml.AddRange(measurementEntries);
                }
            }

            return ml;
        }

        private GECsvReaderWriter.CsvEntry TargetToCsvDict(ITarget t)
        {
            GECsvReaderWriter.CsvEntry gem = new GECsvReaderWriter.CsvEntry();
            gem.Add("Entry", ToList("Feature"));
            gem.Add("Name", ToList(t.Name));
            gem.Add("FeatureType", ToList(GetGEAPITarget(t)));

            // These two parallel arrays pair each object with the attribute that marks its
            // exported properties. Index 0 is the feature's input geometry and index 1 is the
            // target's measurement settings; the loop bound of 2 must match their length.
            object[] attrToGet = new object[] { t.Feature, t };
            Type[] geType = new Type[] { typeof(GEAPIInputGeometryAttribute), typeof(GEAPIMeasurementSettingAttribute) };


            for (int geAttr = 0; geAttr < 2; geAttr++)
            {
                foreach (var pi in attrToGet[geAttr].GetType().GetProperties())
                {
                    // Properties without the attribute are skipped, and inherited attributes are
                    // searched too. The attribute must implement IHasAPIName, because its APIName
                    // becomes the column name.
                    var att = pi.GetCustomAttributes(geType[geAttr], true).FirstOrDefault();
                    if (att != null)
                    {
                        string attName = ((IHasAPIName)att).APIName;
                        var val = pi.GetGetMethod().Invoke(attrToGet[geAttr], null);
                        GECsvReaderWriter.CsvAttribute l;

                        // The order of these tests picks the formatter. Any value not matched
                        // falls to the generic ToList, which writes a list of int as one cell per
                        // item and anything else through ToString.
                        if (val is double)
                            l = ToList((double)val);
                        else if (val is API.Point3D)
                            l = ToList((API.Point3D)val);
                        else if (val is API.Vector3D)
                            l = ToList((API.Vector3D)val);
                        else if (val is API.Transform3D)
                            l = ToList((API.Transform3D)val);
                        else if (val is IEnumerable<double[]>)
                            l = ToList((IEnumerable<double[]>)val);
                        else
                            l = ToList(val);


                        // Only the generic formatter can return null, for an empty list; the
                        // column is then left out instead of being written empty.
                        if (l != null)
                        {
                            gem.Add(attName, l);
                        }
                    }
                }
            }

            return gem;
        }

        /// <summary>
        /// A list of double arrays becomes one cell per point, built from the first three elements
        /// of each array. A list of int becomes one cell per number, and an empty list of either
        /// kind gives null. Any other value becomes a single cell from its ToString.
        /// </summary>
        private GECsvReaderWriter.CsvAttribute ToList<T>(T s)
        {
            GECsvReaderWriter.CsvAttribute csvAttribute = new GECsvReaderWriter.CsvAttribute();

            if (s is List<double[]>)
            {
                foreach (double[] points in s as IEnumerable)
                {
                    var val = new AlbeNex.LR.API.Point3D((double)points.GetValue(0), (double)points.GetValue(1), (double)points.GetValue(2));
                    csvAttribute.Add(val.ToString("G", ",", CultureInfo.InvariantCulture));
                }

                if (csvAttribute.Count == 0)
                    return null;
            }
            else if (s is List<int>)
            {
                foreach (int i in s as IEnumerable)
                {
                    csvAttribute.Add(i.ToString());
                }

                if (csvAttribute.Count == 0)
                    return null;
            }
            else
                csvAttribute.Add(s.ToString());

            return csvAttribute;
        }

        private GECsvReaderWriter.CsvAttribute ToList(API.Point3D p)
            => p.ToArray().Select(v => v.ToString("G", CultureInfo.InvariantCulture)).ToCsvAttribute();

        private GECsvReaderWriter.CsvAttribute ToList(API.Vector3D p)
            => p.IJK.Select(v => v.ToString("G", CultureInfo.InvariantCulture)).ToCsvAttribute();

        /// <summary>
        /// The difference falls below Epsilon only when the magnitude is exactly MaxValue or
        /// infinite, because neighbouring doubles that large are far apart. Those values get G17,
        /// which keeps every significant digit, so MaxValue is written as 1.7976931348623157E+308;
        /// all other values use the shorter G form.
        /// </summary>
        private GECsvReaderWriter.CsvAttribute ToList(double d)
        {
            var stringFormat = double.MaxValue - Math.Abs(d) < double.Epsilon ?
                               "G17" :
                               "G";

            return new GECsvReaderWriter.CsvAttribute() {  d.ToString(stringFormat, CultureInfo.InvariantCulture) };
        }

        private GECsvReaderWriter.CsvAttribute ToList(AlbeNex.LR.API.Transform3D t)
            => t.MatrixValues.Select(v => v.ToString("G", CultureInfo.InvariantCulture)).ToCsvAttribute();

        /// <summary>
        /// All arrays are flattened into one run of cells, so array boundaries are lost:
        /// [[1,2],[3]] gives "1","2","3".
        /// </summary>
        private GECsvReaderWriter.CsvAttribute ToList(IEnumerable<double[]> val)
        {
            GECsvReaderWriter.CsvAttribute gem = new GECsvReaderWriter.CsvAttribute();
            foreach (var isValues in val)
            {
                foreach (var element in isValues)
                {
                    gem.Add(element.ToString("G", CultureInfo.InvariantCulture));
                }
            }
            return gem;
        }

        /// <summary>
        /// Reads the GEAPITarget attribute from the target's runtime class, inherited ones
        /// included, and falls back to "Unknown" when there is none.
        /// </summary>
        private string GetGEAPITarget(ITarget t)
        {
            GEAPITargetAttribute gem = t.GetType().GetCustomAttributes(typeof(GEAPITargetAttribute), true)
                .Cast<GEAPITargetAttribute>().FirstOrDefault();

            if (gem == null)
                return "Unknown";
            else
                return gem.APIName;
        }
    }

    /// <summary>
    /// Wraps a LINQ string sequence as a CsvAttribute in one call, as the Point3D, Vector3D and
    /// Transform3D formatters do.
    /// </summary>
    internal static class EnumerableToCsvAttribute
    {
        public static GECsvReaderWriter.CsvAttribute ToCsvAttribute(this IEnumerable<string> e)
        {
            return new GECsvReaderWriter.CsvAttribute(e);
        }
    }
}
