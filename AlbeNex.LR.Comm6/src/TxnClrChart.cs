/*
 * Holds a chart (title, axis labels, Y range, autoscale flag, chart type and float X and Y arrays)
 * and converts it to and from the transaction wire format. The fixed part carries the text and
 * scale settings. The float arrays travel as ancillary data, and their size and layout depend on
 * the chart type. Unpacking must read the main data first, because the ancillary reader uses
 * ChartType to decide how to split the bytes.
 */
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Comm;

namespace AlbeNex.LR.Comm6
{
    internal class TxnClrChart : Txn, ITxnClrChart
    {
        const int c_nBinarySize = 120;

        string _strTitle;
        string _strXLabel;
        string _strYLabel;
        double _rYMin;
        double _rYMax;
        bool _bAutoScale;
        ChartType _typeChart;
        float[] _arrX;
        float[] _arrY;
        public TxnClrChart()
        {
        }

        #region ITxnClrChart Members

        public string Title
        {
            get { return _strTitle; }
            set { _strTitle = value; }
        }

        public string XLabel
        {
            get { return _strXLabel; }
            set { _strXLabel = value; }
        }

        public string YLabel
        {
            get { return _strYLabel; }
            set { _strYLabel = value; }
        }

        public double YMin
        {
            get { return _rYMin; }
            set { _rYMin = value; }
        }

        public double YMax
        {
            get { return _rYMax; }
            set { _rYMax = value; }
        }

        public bool AutoScale
        {
            get { return _bAutoScale; }
            set { _bAutoScale = value; }
        }

        public ChartType ChartType
        {
            get { return _typeChart; }
            set { _typeChart = value; }
        }

        public float[] X
        {
            get { return _arrX; }
            set { _arrX = value; }
        }

        public float[] Y
        {
            get { return _arrY; }
            set { _arrY = value; }
        }

        public void SetTitle(string title)
        {
            Title = title;
        }

        public void SetXLabel(string label)
        {
            XLabel = label;
        }

        public void SetYLabel(string label)
        {
            YLabel = label;
        }

        public void SetYMin(double val)
        {
            YMin = val;
        }

        public void SetYMax(double val)
        {
            YMax = val;
        }

        public void SetAutoScale(bool autoScale)
        {
            AutoScale = autoScale;
        }

        public void SetChartType(ChartType type)
        {
            ChartType = type;
        }

        public void SetXData(float[] vals)
        {
            X = vals;
        }

        public void SetYData(float[] vals)
        {
            Y = vals;
        }


        #endregion

        #region Serialization

        /// <summary>
        /// Fixed layout: three strings in 32-byte fields, YMin and YMax as doubles, then the
        /// autoscale flag and the chart type. UnpackMainData reads them back in the same order.
        /// </summary>
        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackString(Title, 32);
            bp.PackString(XLabel, 32);
            bp.PackString(YLabel, 32);
            bp.PackDouble(YMin);
            bp.PackDouble(YMax);
            bp.PackBOOL(AutoScale);
            bp.PackEnum((int)ChartType);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            Title = bu.UnpackString(32);
            XLabel = bu.UnpackString(32);
            YLabel = bu.UnpackString(32);
            YMin = bu.UnpackDouble();
            YMax = bu.UnpackDouble();
            AutoScale = bu.UnpackBOOL();
            ChartType = (ChartType)bu.UnpackEnum();
        }


        /// <summary>
        /// Four bytes per float. For example, XY_Array with 10 X and 10 Y values gives (10 + 10) *
        /// 4 = 80 bytes. X and Y must be non-null for any type that uses them.
        /// </summary>
        internal override int AuxDataSize
        {
            get
            {
                switch (ChartType)
                {
                    case ChartType.XY_Array:
                    case ChartType.XY_Sorted:
                        return (X.Length + Y.Length) * 4;
                    case ChartType.XOnly:
                        return (X.Length) * 4;
                    case ChartType.YOnly:
                        return (Y.Length) * 4;
                    case ChartType.None:
                    default:
                        return 0;
                }
            }
        }

        internal override void PackAuxData(IBytePacker bp)
        {
            ChartType type = ChartType;
            switch (type)
            {
                // Interleaves pairs X0, Y0, X1, Y1 and so on, driven by X's length, so Y needs at
                // least as many values as X. AuxDataSize matches the bytes written only when X and
                // Y have the same length.
                case ChartType.XY_Array:
                    for (int i = 0; i < X.Length; i++)
                    {
                        bp.PackFloat(X[i]);
                        bp.PackFloat(Y[i]);
                    }
                    break;
                // Writes all X values and then all Y values, unlike the pairs of XY_Array.
                case ChartType.XY_Sorted:
                    for (int i = 0; i < X.Length; i++)
                    {
                        bp.PackFloat(X[i]);
                    }
                    for (int i = 0; i < Y.Length; i++)
                    {
                        bp.PackFloat(Y[i]);
                    }
                    break;
                case ChartType.XOnly:
                    for (int i = 0; i < X.Length; i++)
                    {
                        bp.PackFloat(X[i]);
                    }
                    break;
                case ChartType.YOnly:
                    for (int i = 0; i < Y.Length; i++)
                    {
                        bp.PackFloat(Y[i]);
                    }
                    break;
                case ChartType.None:
                default:
                    break;
            }

        }

        /// <summary>
        /// Relies on ChartType having been set by UnpackMainData. For None or an unknown type, X
        /// and Y keep whatever they held before.
        /// </summary>
        internal override void UnpackAuxData(IByteUnpacker bu, int nAuxSize)
        {
            int nCount;
            ChartType type = ChartType;
            switch (type)
            {
                case ChartType.XY_Array:
                    // Eight bytes per pair: 80 bytes give 10 pairs. A trailing partial pair, as
                    // with 84 bytes, is not read.
                    nCount = nAuxSize / 8;
                    X = new float[nCount];
                    Y = new float[nCount];

                    for (int i = 0; i < nCount; i++)
                    {
                        X[i] = bu.UnpackFloat();
                        Y[i] = bu.UnpackFloat();
                    }

                    break;
                case ChartType.XY_Sorted:
                    // Splits the bytes into two equal blocks, X first and then Y, each holding
                    // nAuxSize / 8 values; 80 bytes give 10 X followed by 10 Y.
                    nCount = nAuxSize / 8;
                    X = new float[nCount];
                    Y = new float[nCount];
                    for (int i = 0; i < X.Length; i++)
                    {
                        X[i] = bu.UnpackFloat();
                    }
                    for (int i = 0; i < Y.Length; i++)
                    {
                        Y[i] = bu.UnpackFloat();
                    }
                    break;
                case ChartType.XOnly:
                    // Four bytes per value: 40 bytes give 10 values.
                    nCount = nAuxSize / 4;
                    X = new float[nCount];
                    for (int i = 0; i < X.Length; i++)
                    {
                        X[i] = bu.UnpackFloat();
                    }
                    break;
                case ChartType.YOnly:
                    // Same rule as XOnly, applied to Y; X keeps whatever it held before.
                    nCount = nAuxSize / 4;
                    Y = new float[nCount];
                    for (int i = 0; i < Y.Length; i++)
                    {
                        Y[i] = bu.UnpackFloat();
                    }
                    break;
                case ChartType.None:
                default:
                    break;
            }
        }
        #endregion
    }
}
