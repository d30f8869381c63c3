using System;

namespace AlbeNex.LR.MathLib
{
	/// <summary>
	/// Keeps running statistics on reported values.
	/// </summary>
	[Serializable]
    internal class AsiStat
	{
		#region Protected Members

		/// <summary>Sum of reported values.</summary>
		protected double _sum;

		/// <summary>Sum of the squares of reported values. SSQ.</summary>
		protected double _ssq;

		/// <summary>Number of values reported.</summary>
		protected int _nCount;

		/// <summary>Minimum recorded value.</summary>
		protected double _min;

		/// <summary>Maximum recorded value.</summary>
		protected double _max;
		#endregion

		#region Constructor

		/// <summary>
		/// Creates a statistics object describing values recorded.
		/// </summary>
		public AsiStat()
		{
		}

		#endregion

		#region Setting Data

		/// <summary>Sets up the object with given sum ssq and count.</summary>
		/// <param name="sum">Sum</param>
		/// <param name="ssq">SSQ</param>
		/// <param name="count">Count</param>
		public void Set(double sum, double ssq, int count)
		{
			_sum		= sum;
			_ssq		= ssq;
			// Min and max are left as they were; use the five-argument overload when combining.
			_nCount	= count;
		}

		/// <summary>Sets up the object with given sum ssq and count.</summary>
		/// <param name="sum">Sum</param>
		/// <param name="ssq">SSQ</param>
		/// <param name="count">Count</param>
		/// <param name="max">Maximum</param>
		/// <param name="min">Minimum</param>
		public void Set(double sum, double ssq, int count, double max, double min)
		{
			_sum		= sum;
			_ssq		= ssq;
			_nCount	= count;
			_max		= max;
			_min		= min;
		}

		/// <summary>
		/// Adds a value to this statistics object.
		/// </summary>
		/// <param name="d">Value to be added.</param>
		public virtual void AddValue(double d)
		{
			_sum+= d;
			_ssq+= d * d;
			_nCount++;

			// set min and max, the first value sets both
			if (_nCount == 1)
			{
				_min = d;
				_max = d;
			}
			else
			{
				if (d < _min)
				{
					_min = d;
				}

				if (d > _max)
				{
					_max = d;
				}
			}
		}
		#endregion

		#region Getting Data

		/// <summary>Number of values.</summary>
		public int Count
		{
			get { return _nCount;  }
		}

		/// <summary>Decimates the values by the given factor.</summary>
		public void Decimate(double factor)
		{
			// With a factor of 3 and 10 values, newCount = 10/3 ≈ 3.33, so the sums are divided by
			// it and the count becomes 3.
			if (factor != 0.0 && _nCount > 0)
			{
				double newCount = (double)_nCount / (double)((int)(_nCount / factor));

				// If the factor is 1 or less, newCount is not below the count and nothing changes.
				if (newCount < (double)_nCount)
				{
					_sum/=newCount;
					_ssq/=newCount;

					_nCount = (int)(_nCount/newCount);
				}
			}
		}

		/// <summary>Mean value.</summary>
		public double Mean
		{
			get 
			{
				if (_nCount < 1)
				{
					return 0.0F;
				}
				else
				{
					return _sum/_nCount;
				}
			}
		}

		/// <summary>RMS value.</summary>
		public double RMS
		{
			get 
			{
				if (_nCount < 1)
				{
					return 0.0F;
				}
				else
				{
					// This is the spread about the mean, not about zero: sqrt(SSD/n).
					return Math.Sqrt(SSD/_nCount);
				}
			}
		}

		/// <summary>Standard Deviation.</summary>
		public double StandardDeviation
		{
			get 
			{
				if (_nCount < 2)
				{
					return 0.0F;
				}
				else
				{
					return Math.Sqrt(SSD/(_nCount-1));
				}
			}
		}

		/// <summary>Sum of Squares of the Deviations (SSD).</summary>
		private double SSD
		{
			get 
			{
				if (_nCount < 1)
				{
					return 0.0F;
				}
				else
				{
					// !!! we got the equation to compute SSD from the Internet, however,
					// !!! we're worried if SSD is a very small value, say 2.314E-12, SSD
					// !!!   could be a negative number (instead of a small positive number),
					// !!!   when getting computed from the expression of _ssq - _sum * _sum / _nCount"

					// to prevent the negative SSD, add the next line
					double ssd = _ssq - _sum * _sum / _nCount;
					// Rounding in _ssq - sum²/n can produce a tiny negative value, and Math.Sqrt
					// of that would be NaN in RMS and StandardDeviation.
					if (ssd < 0) ssd *= -1.0F;
					return ssd;
				}
			}
		}

		/// <summary>Variance.</summary>
		public double Variance
		{
			get
			{
				if (_nCount < 2)
				{
					return 0.0F;
				}
				else
				{
					return SSD/(_nCount-1);
				}
			}
		}

		/// <summary>
		/// Removes a single value from statistics.
		/// </summary>
		/// <param name="r">Value to remove.</param>
		public virtual void RemoveValue(double r)
		{
			// Min and max are not updated here, so they can still reflect a removed value.
			if (_nCount > 0)
			{
				_sum -= r;
				_ssq -= r * r;
				_nCount --;
			}
		}
		#endregion

		#region Overrides

		/// <summary>
		/// Resets the data associated with this statistics object
		/// to their default values.
		/// </summary>
		public virtual void Reset()
		{
			_sum    = 0.0;
			_ssq    = 0.0;
			_nCount = 0;
			_min    = 0.0;
			_max    = 0.0;
		}

		/// <summary>
		/// Gets the sum of values reported.
		/// </summary>
		public double Sum
		{
			get { return _sum; }
		}

		/// <summary>
		/// Gets the Sum of Squares.
		/// </summary>
		public double SSQ
		{
			get { return _ssq; }
		}

		/// <summary>
		/// Gets the minimum recorded value.
		/// </summary>
		public double Min
		{
			get { return _min; }
		}

		/// <summary>
		/// Gets the maximum recorded value.
		/// </summary>
		public double Max
		{
			get { return _max; }
		}

		/// <summary>
		/// Gets the string representation of this statistics object.
		/// </summary>
		/// <returns>String representation.</returns>
		public override string ToString()
		{
			return string.Format("AsiStat: sum={0}, ssq={1}, cnt={2}", _sum, _ssq, _nCount);
		}
		#endregion
		#region Operators

		/// <summary>
		/// Appends two statistics objects together.
		/// </summary>
		/// <param name="s1">Statistics object.</param>
		/// <param name="s2">Another statistics object.</param>
		/// <returns>A new combined statistics object.</returns>
		public static AsiStat operator+(AsiStat s1, AsiStat s2)
		{
			AsiStat statsRet = new AsiStat();
			double max = s1.Max;
			double min = s1.Min;

			// An empty side has min and max of zero, which would corrupt the result. Only
			// non-empty sides are used; if both are empty, s1's values are taken.
			if ((s1.Count > 0) && (s2.Count > 0))
			{
				max = Math.Max(s1.Max, s2.Max);
				min = Math.Min(s1.Min, s2.Min);
			}
			else if (s2.Count > 0)
			{
				max = s2.Max;
				min = s2.Min;
			}

			statsRet.Set(s1.Sum + s2.Sum, s1.SSQ + s2.SSQ, s1.Count + s2.Count, max, min);
			return statsRet;
		}

		#endregion
	}
}
