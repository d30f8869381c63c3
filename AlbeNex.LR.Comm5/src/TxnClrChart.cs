using System.Diagnostics;

using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm5;

namespace AlbeNex.LR.Comm5
{
	/// <summary>
	/// Chart transaction. Titles, scale and type go in the main data; the X and Y float arrays go
	/// in the aux data.
	/// </summary>
	class TxnClrChart : Txn, ITxnClrChart, IClrChartDataInternal
	{
		const int c_nBinarySize = 120;

		string		_strTitle;
		string		_strXLabel, _strYLabel;
		double		_rYMin, _rYMax;
		bool		_bAutoScale;
		ChartType	_typeChart;

		float[]	_arrX, _arrY;

		public TxnClrChart()
		{
		}

		#region IClrChartData Members

		/// <summary>
		/// Title of the chart displayed in the window caption
		/// </summary>
		public string Title
		{
			get { return _strTitle; }
			set { _strTitle = value; }
		}

		/// <summary>
		/// Axis label for the horizontal axis
		/// </summary>
		public string XLabel
		{
			get { return _strXLabel; }
			set { _strXLabel = value; }
		}

		/// <summary>
		/// Axis label for the vertical axis
		/// </summary>
		public string YLabel
		{
			get { return _strYLabel; }
			set { _strYLabel = value; }
		}

		/// <summary>
		/// minimum Y value for the chart, if auto scaling is set to false.
		/// </summary>
		public double YMin
		{
			get { return _rYMin; }
			set { _rYMin = value; }
		}

		/// <summary>
		/// maximum Y value for the chart, if auto scaling is set to false.
		/// </summary>
		public double YMax
		{
			get { return _rYMax; }
			set { _rYMax = value; }
		}

		/// <summary>
		/// determines whether the y axis automatically adjusts to the data (true),
		/// or falls between YMin and YMax (false).
		/// </summary>
		public bool AutoScale
		{
			get { return _bAutoScale; }
			set { _bAutoScale = value; }
		}

		/// <summary>
		/// determines whether the chart is an x vs y plot
		/// or plots y vs element index.
		/// </summary>
		public ChartType ChartType
		{
			get { return _typeChart; }
			set { _typeChart = value; }
		}

		/// <summary>
		/// array of element index data.
		/// </summary>
		public float[] X
		{
			get { return _arrX; }
			set { _arrX = value; }
		}

		/// <summary>
		/// array of element value data.
		/// </summary>
		public float[] Y
		{
			get { return _arrY; }
			set { _arrY = value; }
		}

		#endregion

		#region IClrChartDataInternal Members

		public void SetTitle(string title)
		{
			this.Title = title;
		}

		public void SetXLabel(string label)
		{
			this.XLabel = label;
		}

		public void SetYLabel(string label)
		{
			this.YLabel = label;
		}

		public void SetYMin(double val)
		{
			this.YMin = val;
		}

		public void SetYMax(double val)
		{
			this.YMax = val;
		}

		public void SetAutoScale(bool autoScale)
		{
			this.AutoScale = autoScale;
		}

		public void SetChartType(ChartType type)
		{
			this.ChartType = type;
		}

		public void SetXData(float[] vals)
		{
			this.X = vals;
		}

		public void SetYData(float[] vals)
		{
			this.Y = vals;
		}

		#endregion

		#region IClrTransaction Members


		/// <summary>
		/// Field order and sizes must match UnpackMainData exactly: three 32-size strings, two
		/// doubles, a BOOL, then the enum.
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
		/// Each float takes 4 bytes. Example: CHART_X_VS_Y with 100 X and 100 Y values gives (100 +
		/// 100) * 4 = 800 bytes.
		/// </summary>
		internal override int AuxDataSize
		{
			get
			{
				switch (this.ChartType)
				{
					case ChartType.CHART_X_VS_Y:
					case ChartType.CHART_X_Y_VS_Z:
						return (X.Length + Y.Length) * 4;

					case ChartType.CHART_X_VS_ELEMENT:
						return X.Length * 4;

					case ChartType.CHART_Y_VS_ELEMENT:
						return Y.Length * 4;

					// Other chart types carry no aux data, so 0 is returned. Debug builds assert.
					default:
						Debug.Assert(false, "this chart type doesn't use aux data");
						return 0;
				}
			}
		}

		internal override void PackAuxData(IBytePacker bp)
		{
			switch (this.ChartType)
			{
				// Writes interleaved X,Y pairs. The loop runs over X.Length, so Y must be at least
				// as long as X.
				case ChartType.CHART_X_VS_Y:
					for (int i = 0; i < X.Length; i++)
					{
						bp.PackFloat(X[i]);
						bp.PackFloat(Y[i]);
					}
					break;

				// Writes the whole X block, then the whole Y block.
				case ChartType.CHART_X_Y_VS_Z:
					for (int i = 0; i < X.Length; i++)
						bp.PackFloat(X[i]);

					for (int i = 0; i < Y.Length; i++)
						bp.PackFloat(Y[i]);
					break;

				case ChartType.CHART_X_VS_ELEMENT:
					for (int i = 0; i < X.Length; i++)
						bp.PackFloat(X[i]);
					break;

				case ChartType.CHART_Y_VS_ELEMENT:
					for (int i = 0; i < Y.Length; i++)
						bp.PackFloat(Y[i]);
					break;
				default:
					Debug.Assert(false, "this chart type doesn't use aux data");
					break;
			}
		}

		internal override void UnpackAuxData(IByteUnpacker bu, int nAuxSize)
		{
			int nLength;

			switch (this.ChartType)
			{
				case ChartType.CHART_X_VS_Y:
					// Each pair takes 8 bytes, so 800 bytes gives 100 points. Leftover bytes that
					// do not fill a whole pair are not read.
					nLength = nAuxSize / 8;

					X = new float[nLength];
					Y = new float[nLength];

					for (int i = 0; i < nLength; i++)
					{
						X[i] = bu.UnpackFloat();
						Y[i] = bu.UnpackFloat();
					}
					break;

				case ChartType.CHART_X_Y_VS_Z:
					// The aux data is split evenly, so X and Y always end up the same length.
					// Example: 800 bytes gives 100 X values followed by 100 Y values.
					nLength = nAuxSize / 8;
					X = new float[nLength];
					Y = new float[nLength];

					for (int i = 0; i < X.Length; i++)
						X[i] = bu.UnpackFloat();

					for (int i = 0; i < Y.Length; i++)
						Y[i] = bu.UnpackFloat();
					break;

				case ChartType.CHART_X_VS_ELEMENT:
					// One float per element, so 400 bytes gives 100 values.
					nLength = nAuxSize / 4;

					X = new float[nLength];

					for (int i = 0; i < X.Length; i++)
						X[i] = bu.UnpackFloat();
					break;

				case ChartType.CHART_Y_VS_ELEMENT:
					nLength = nAuxSize / 4;

					Y = new float[nLength];

					for (int i = 0; i < Y.Length; i++)
						Y[i] = bu.UnpackFloat();
					break;

				default:
					Debug.Assert(false, "this chart type doesn't use aux data");
					break;
			}
		}

		#endregion
	}
}
