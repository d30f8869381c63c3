/*
 * Holds one axis's sampled motion trace for use as an event payload, since it derives from
 * EventArgs. The constructor copies the x, commanded and actual series into private lists and
 * computes a per-sample error series once. The properties then expose those lists.
 */
using System;
using System.Collections.Generic;

using AlbeNex.LR.Core;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.FileTransfer;
using AlbeNex.LR.Controller;
using AlbeNex.LR.UI;
using AlbeNex.LR.CabinetLib;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
    class MeiTimeMotionData: EventArgs
    {
        AxisType _axis;

        List<double> _xData = new List<double>();
        List<double> _cmdData = new List<double>();
        List<double> _actData = new List<double>();
        List<double> _errData = new List<double>();

        public MeiTimeMotionData(AxisType axis, List<double> xData, List<double> cmdData, List<double> actData)
        {
            this._axis = axis;
            this._xData.AddRange(xData);
            this._cmdData.AddRange(cmdData);
            this._actData.AddRange(actData);

            // The command and actual enumerators are stepped together, and the loop ends as soon
            // as either runs out. So with 5 commanded and 3 actual samples, ErrData gets 3
            // entries. xData is not compared against either length.
            using (IEnumerator<double> cmdDataEnum = cmdData.GetEnumerator())
            using (IEnumerator<double> actDataEnum = actData.GetEnumerator())
            {
                while (cmdDataEnum.MoveNext() && actDataEnum.MoveNext())
                {
                    // For the AT and payload axes the actual-minus-command difference is
                    // multiplied by 1000: actual 1.2035 with command 1.2000 stores 3.5. Every
                    // other axis stores the raw difference.
                    if (this._axis == AxisType.ATAxis || this._axis == AxisType.PayloadAxis)
                    {
                        this._errData.Add((actDataEnum.Current - cmdDataEnum.Current) * 1000);
                    }
                    else
                    {
                        this._errData.Add(actDataEnum.Current - cmdDataEnum.Current);
                    }
                }
            }
        }

        public AxisType Axis { get { return this._axis; } }

        /// <summary>
        /// Each getter returns the internal list itself, not a copy. Edits a caller makes change
        /// this object, and ErrData is never recomputed after construction.
        /// </summary>
        public List<double> XData
        {
            get
            {
                return this._xData;
            }
        }

        public List<double> CmdData
        {
            get
            {
                return this._cmdData;
            }
        }

        public List<double> ActData
        {
            get
            {
                return this._actData;
            }
        }

        public List<double> ErrData
        {
            get
            {
                return this._errData;
            }
        }
    }
}
