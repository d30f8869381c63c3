using System;
using System.Collections;

namespace AlbeNex.LR.MathLib
{
	/// <summary>
	/// Derived class calculates median.
	/// </summary>
	[Serializable]
    internal class AsiMedianStat : AsiStat
	{
		/// <summary>Collection to hold values.</summary>
		private ArrayList _array = new ArrayList();

		#region Constructor

		/// <summary>
		/// Constructor of median filtering.
		/// </summary>
		public AsiMedianStat()
		{
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Adds a value to this statistics collection.
		/// </summary>
		/// <param name="d">Value to be added.</param>
		public override void AddValue(double d)
		{
			// keep track of this value
			_array.Add(d);

			// update the rest
			base.AddValue(d);
		}

		/// <summary>
		/// Resets og the statistics object to default values.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			_array.Clear();
		}
		#endregion

		#region Median

		/// <summary>Median.</summary>
		public double Median(ref int index)
		{
			double dRetVal = 0.0;
			// The index is set to 0 before the call, which is also its value when there are no
			// values.
			index=0;

			if (_array.Count > 0)
			{
				double[] arrVals = new double[_array.Count];

				for (int i = 0; i < _array.Count; ++i)
				{
					arrVals[i] = (double) _array[i];
				}

				AsiMedianFilter mf = new AsiMedianFilter();
				dRetVal = mf.SingleValue(arrVals, ref index);
			}
			return dRetVal;
		}

		/// <summary>Median.</summary>
		public double TrueMedian()
		{
			double dRetVal = 0.0;

			if (_array.Count > 0)
			{
				double[] arrVals = new double[_array.Count];

				for (int i = 0; i < _array.Count; ++i)
				{
					arrVals[i] = (double) _array[i];
				}

				AsiMedianFilter mf = new AsiMedianFilter();
				dRetVal = mf.Median(arrVals);
			}
			return dRetVal;
		}

		/// <summary>
		/// Median.
		/// </summary>
		/// <param name="percent">Percent</param>
		/// <returns></returns>
		public AsiStat Quartile(double percent)
		{
			AsiStat stats = new AsiStat();

			if (_array.Count > 0)
			{
				double[] arrVals = new double[_array.Count];

				for (int i = 0; i < _array.Count; ++i)
				{
					arrVals[i] = (double) _array[i];
				}

				AsiMedianFilter mf = new AsiMedianFilter();
				stats = mf.Quartile(arrVals, percent);
			}
			return stats;
		}

		/// <summary>
		/// The function U_N to use in determining significance in a sample
		/// for testing outliers in a sample. The standard recommended value for
		/// n is 50.
		/// </summary>
		/// <param name="n">
		/// Standard recommended value is 50. You could also use
		/// 25, 50, 75, 95 or 99.
		/// </param>
		/// <returns>The U_N value.</returns>
		public double U_N(int n)
		{
			// With no values there is no mean to measure deviation from, so NaN is returned.
			if (Count == 0)
			{
				return double.NaN;
			}
			else
			{
				double mean = this.Mean;
				double[] diffValues = new double[this._array.Count];

				for (int i = 0; i < this._array.Count; i++) 
				{
					diffValues[i] = Math.Abs((double)this._array[i] - mean);
				}

				Array.Sort(diffValues);

				double percent = n / 100.0;
				// For n = 50 and 10 values, the index is 10*0.5 - 1 = 4, which is the 5th smallest
				// deviation. Out-of-range results are clamped to the ends.
				int index = (int)(diffValues.Length * percent) - 1;

				if (index >= diffValues.Length)
					index = diffValues.Length - 1;
				if (index < 0)
					index = 0;

				return diffValues[index];
			}
		}
		#endregion

		#region Operations

		/// <summary>
		/// Removes a single value from statistics.
		/// </summary>
		/// <param name="r">Values to be removed.</param>
		public override void RemoveValue(double r)
		{
			bool	bFound = false;
			int	i=0;

			// remove the specific value
			while (!bFound && i<_array.Count)
			{
				// Matching uses exact double equality, and only the first occurrence is removed.
				if ((double)_array[i] == r)
				{
					// found it
					bFound = true;
				}
				else
				{
					i++;
				}
			}

			if (bFound)
			{
				_array.RemoveAt(i);
				// The running sums change only when the value was found, which keeps them in step
				// with _array.
				base.RemoveValue (r);
			}
		}

		/// <summary>
		/// Returns the value at the given index.
		/// </summary>
		/// <param name="index">Index of specific value in the array.</param>
		/// <returns>
		/// Double containing the value at the location specified by index.
		/// </returns>
		public double GetValueAtIndex(int index)
		{
			double d = 0;

			if (index >=0 && index < _array.Count)
			{
				d = (double)_array[index];
			}

			return d;
		}
		#endregion

		#region Operator+

		/// <summary>
		/// Operator to combine two objects.
		/// </summary>
		/// <param name="ms1">First object to be combined</param>
		/// <param name="ms2">Second object to be combined.</param>
		/// <returns>The combined object.</returns>
		public static AsiMedianStat operator+(AsiMedianStat ms1, AsiMedianStat ms2)
		{
			AsiMedianStat msRet = new AsiMedianStat();

			for (int i = 0 ; i < ms1.Count ; i++)
			{
				msRet._array.Add(ms1._array[i]);
			}
			for (int i = 0 ; i < ms2.Count ; i++)
			{
				msRet._array.Add(ms2._array[i]);
			}

			// Unlike the base operator, the min and max of an empty side still take part in the
			// comparison.
			msRet.Set(	ms1.Sum + ms2.Sum, 
						ms1.SSQ + ms2.SSQ, 
						ms1.Count + ms2.Count,
						((ms1.Max > ms2.Max) ? ms1.Max : ms2.Max),
						((ms1.Min < ms2.Min) ? ms1.Min : ms2.Min));

			return msRet;
		}
		#endregion
	}
}
