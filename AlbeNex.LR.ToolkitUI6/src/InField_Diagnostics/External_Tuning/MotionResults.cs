/*
 * Formats the analysis held by a MotionData instance as display strings. The values are read each
 * time a property is called, so they follow the latest analysis.
 */
using AlbeNex.LR.Core;

namespace AlbeNex.LR.ToolkitUI6.InField_Diagnostics.External_Tuning
{
    class MotionResults
    {
        MotionData _data;
        public MotionResults(MotionData data)
        {
            _data = data;
        }

        public AxisType Axis
        {
            get { return _data.Axis; }
        }

        public string StepSize
        {
            get 
            {
                // FS values are shown as whole counts. Other axes are converted with
                // CountsToDegrees and shown in degrees from 1.0 upward, otherwise in millidegrees;
                // 100000 counts at 4.8828125e-06 is 0.488 degrees, shown as 488.28 mdeg. A
                // negative step is below 1.0, so it shows in millidegrees.
                if (Axis == AxisType.FS)
                    return _data.StepSize.ToString("F0") + ' ' + Properties.Resources.counts;
                else
                {
                    if ((_data.StepSize * _data.CountsToDegrees) >= 1.0f)
                        return (_data.StepSize * _data.CountsToDegrees).ToString("F2") + ' ' + Properties.Resources.deg;
                    else
                        return (_data.StepSize * _data.CountsToDegrees * 1000).ToString("F2") + ' ' + Properties.Resources.mdeg;
                }
            }
        }

        public string SettleTime
        {
            get 
            {
                // The settle time is divided by the sample rate to give milliseconds, so 40 at a
                // rate of 2000 gives 20.00.
                return (_data.SettleTime / _data.SampleRate * 1000).ToString("F2") + ' ' + Properties.Resources.msec;
            }
        }

        public string Overshoot
        {
            get
            {
                if (Axis == AxisType.FS)
                    return _data.Overshoot.ToString("F0") + ' ' + Properties.Resources.counts;
                else
                    return (_data.Overshoot * _data.CountsToDegrees * 1000).ToString("F2") + ' ' + Properties.Resources.mdeg;
            }
        }

        public string OvershootPct
        {
            get
            {
                // OvershootPercent is a fraction, and the "p" format multiplies it by 100, so 0.05
                // shows as 5 percent in the current culture's style.
                return _data.OvershootPercent.ToString("p");
            }
        }
    }
}
