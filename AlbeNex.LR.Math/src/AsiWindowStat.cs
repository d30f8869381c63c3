using System;
using System.Diagnostics;

namespace AlbeNex.LR.MathLib
{
	/// <summary>
	/// Stats object that keeps statistics over a window of the most recent values.
	/// </summary>
	[Serializable]
    internal class AsiWindowStat : AsiStat
	{
		#region Private Members

		/// <summary>Circular buffer used to keep the values.</summary>
		double [] _arrVals = new double [1];

		/// <summary>Current index in the circular buffer.</summary>
		int _nIndex;
		#endregion

		#region Constructors

		/// <summary>
		/// Creates a statistics object with a specific window size.  This object
		/// will keep the statistics for the most recent 'n' added values.
		/// </summary>
		/// <param name="nWindowSize">The number of samples to compute statistics on.</param>
		public AsiWindowStat(int nWindowSize)
		{
			WindowSize = nWindowSize;
		}
		#endregion

		#region Overrides

		/// <summary>
		/// Adds a value to this statistics collection.
		/// </summary>
		/// <param name="d">Value to be added.</param>
		public override void AddValue(double d)
		{
			lock(this)
			{
				// The buffer fills through the base class first; once full, the oldest slot at
				// _nIndex is replaced and the count stays at WindowSize.
				if (_nCount < WindowSize)
				{
					base.AddValue (d);
					_arrVals[_nIndex] = d;
				}
				else if (_nCount == WindowSize)
				{
					double dLast = _arrVals[_nIndex];
					_sum -= dLast;
					_ssq -= dLast * dLast;

					_arrVals[_nIndex] = d;

					_sum += d;
					_ssq += d * d;

					// Any change that could move the extremes leads to a full rescan of the
					// buffer.
					if (dLast == _min || dLast == _max || d > _max || d < _max)
					{
						RecalcMinMax();
					}
				}

				// _nIndex wraps around, so it always points at the oldest value once the buffer is
				// full.
				_nIndex = ++_nIndex % _arrVals.Length;
			}
		}

		/// <summary>
		/// Resets the values contained in this statistics object to their
		/// default value.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			_nIndex = 0;
		}

		#endregion
		#region Private Methods

		private void RecalcMinMax()
		{
			// The whole buffer is scanned, so this is only correct while the buffer is full, which
			// is the only case that calls it.
			_min = _max = _arrVals[0];

			for (int i = 1 ; i < _arrVals.Length ; i++)
			{
				_min = Math.Min(_min, _arrVals[i]);
				_max = Math.Max(_max, _arrVals[i]);
			}
		}
		#endregion
		#region Public Properties

		/// <summary>
		/// Gets or sets the window size of samples.
		/// </summary>
		public int WindowSize
		{
			get { return _arrVals.Length; }

			set 
			{ 
				lock (this)
				{
					if (value < 1)
					{
						throw new Exception ("Window size must be greater than or equal to 1");
					}

					// Resizing discards all data. Setting the same size keeps it, but min and max
					// are not cleared here.
					if (value != _arrVals.Length)
					{
						_sum = _ssq = 0.0;
						_nCount = _nIndex = 0;

						_arrVals = new double[value];
						Debug.Assert(_arrVals.Length == value);
					}
				}
			}
		}
		#endregion
	}
}
