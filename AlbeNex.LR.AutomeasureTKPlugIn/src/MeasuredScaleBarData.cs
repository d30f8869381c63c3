/*
 * Pairs the measurements of a scale bar's two targets and keeps statistics of how far their
 * measured distance deviates from the assigned length. Each run of consecutive measurements of one
 * target is averaged into one AMStat3D group in that target's list. Group i of both lists forms
 * pair i, whose deviation becomes value i of ScaleBarMeasurementStats. OnMeasurement adds a
 * deviation when a pair completes and revises the last one while its target keeps being measured,
 * raising the matching event each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlbeNex.LR.Controller;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    /// <summary>
    /// Collects the measurements of the two targets of a scale bar
    /// and the statistics of the measured length deviation.
    /// </summary>
    internal class MeasuredScaleBarData
    {
        public ScaleBarAssignment ScaleBarAssignment { get; private set; }
        public AMStat ScaleBarMeasurementStats { get; private set; }
        public double ScaleBarAssignmentLength
        { 
            get { return ScaleBarAssignment != null ? ScaleBarAssignment.Length : 0.0; }
        }
        /// <summary>
        /// Index 0 holds the groups for Target1, and index 1 holds the groups for Target2.
        /// </summary>
        List<AMStat3D>[] Targets { get; set; }
        /// <summary>
        /// Index of the target measured last, or -1 after Reset or after a measurement that does
        /// not belong to this bar.
        /// </summary>
        int LastMeasurement { get; set; }
        public event EventHandler OnScaleBarDataAdded;
        public event EventHandler OnScaleBarDataUpdated;

        public MeasuredScaleBarData(ScaleBarAssignment sba)
        {
            ScaleBarAssignment = sba;
            Reset();
        }

        public void Reset()
        {
            ScaleBarMeasurementStats = new AMStat();
            Targets = new List<AMStat3D>[2] { new List<AMStat3D>(), new List<AMStat3D>() };
            LastMeasurement = -1;
        }

        public void OnMeasurement(MeasuredTarget mt)
        {
            int targetIndex = MeasurementIndex(mt);
            if (targetIndex >= 0)
            {
                if (LastMeasurement == targetIndex) // Continue with last measurement unless a new target is measured.
                {
                    Targets[targetIndex].Last().AddValue(mt.Time, mt.AERQ.ToAsiPoint3D(), mt);
                    UpdateScaleBarStats();
                }
                else // First time through or switch of target ... new measurement for this target
                {
                    AMStat3D newStat = new AMStat3D();
                    newStat.AddValue(mt.Time, mt.AERQ.ToAsiPoint3D(), mt);
                    Targets[targetIndex].Add(newStat);
                    AddScaleBarStats();
                }

            }
            // Stored even when it is -1, so an unrelated measurement in between ends the current
            // group: T1, other, T1 gives two groups for Target1.
            LastMeasurement = targetIndex;
        }

        void AddScaleBarStats()
        {
             // Adds one deviation per newly completed pair. Example: after T1, T1, T2 both lists
             // hold one group, so pair 0 is added. A further T1 gives Target1 two groups, but the
             // minimum stays at 1, so nothing more is added until Target2 is measured again.
             while(ScaleBarMeasurementStats.Count < Math.Min(Targets[0].Count, Targets[1].Count))
            {
                int i = ScaleBarMeasurementStats.Count;
                AsiPoint3D pt0 = Targets[0][i].Mean;
                AsiPoint3D pt1 = Targets[1][i].Mean;
                DateTime t = Targets[0][i].MeanTime;
                // Deviation is the measured distance minus the assigned length; for example,
                // 1.0003 measured against 1.0 gives 0.0003.
                double deltaLength = pt0.Distance(pt1) - ScaleBarAssignment.Length;
                ScaleBarMeasurementStats.AddValue(t, deltaLength);
                if (OnScaleBarDataAdded != null) OnScaleBarDataAdded(this, EventArgs.Empty);
            }
        }

        void UpdateScaleBarStats()
        {
            // Revises only when both lists have the same length, which means the extended group
            // belongs to the last completed pair. Extending an unpaired group changes nothing yet.
            if (Targets[0].Count != Targets[1].Count) return;
            int i = ScaleBarMeasurementStats.Count -  1;
            AsiPoint3D pt0 = Targets[0][i].Mean;
            AsiPoint3D pt1 = Targets[1][i].Mean;
            DateTime t = Targets[0][i].MeanTime;
            double deltaLength = pt0.Distance(pt1) - ScaleBarAssignment.Length;
            ScaleBarMeasurementStats.ChangeValue(i, t, deltaLength);
            if (OnScaleBarDataUpdated != null) OnScaleBarDataUpdated(this, EventArgs.Empty);
        }

        int MeasurementIndex(MeasuredTarget mt)
        {
            // Returning -1 here also ensures ScaleBarAssignment.Length is never read while the
            // assignment is null.
            if (ScaleBarAssignment == null || mt == null) return -1;
            if (mt.Nominal.Guid == ScaleBarAssignment.Target1.Guid) return 0;
            if (mt.Nominal.Guid == ScaleBarAssignment.Target2.Guid) return 1;
            return -1;
        }

    }
}
