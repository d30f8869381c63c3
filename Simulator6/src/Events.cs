/*
 * Defines event-argument classes that carry a result code, an id and a transaction object, or a
 * hardware state, environment record or fan status, out to event handlers.
 * OnDopplerAccelerationUpdateArgs is the only one with logic. Its StreamFlags and Count setters
 * keep the Streams dictionary matched to the chosen flags, with one list per set flag, sized by
 * Count.
 */
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Simulator6
{
	class OnCompleteArgs : EventArgs
	{
		public int Id;
		public ClrCode Code;
		public OnCompleteArgs(int id, ClrCode code)
		{
			Id = id;
			Code = code;
		}
	}

	class OnLinearizationArgs : EventArgs
	{
		public int Id;
		public ClrCode Code;
		public double CurrentLin;
		public double CurrentMaxDev;
		public int InTolCount;
		public int Iteration;
		public string Status;
		public bool Success;
		public OnLinearizationArgs(int id, ClrCode code, double currentLin, double currentMaxDev, int inTolCount, int iteration, string status, bool success)
		{
			Id = id;
			Code = code;
			CurrentLin = currentLin;
			CurrentMaxDev = currentMaxDev;
			InTolCount = inTolCount;
			Iteration = iteration;
			Status = status;
			Success = success;
		}
	}

	/// <summary>
	/// ScanLineIndex stays -1 when the single-argument constructor is used.
	/// </summary>
	class OnScanUpdateArgs : EventArgs
	{
		public AzElRangeVectorQuality[] Measurements;
		public int ScanLineIndex = -1;
		public OnScanUpdateArgs(AzElRangeVectorQuality[] measurements)
		{
			Measurements = measurements;
		}
		public OnScanUpdateArgs(AzElRangeVectorQuality[] measurements, int scanLineIndex)
		{
			Measurements = measurements;
			ScanLineIndex = scanLineIndex;
		}
	}

	class OnScanCompleteArgs : EventArgs
	{
		public int Id;
		public ClrCode Code;
		internal TxnClrScan Txn;
		internal OnScanCompleteArgs(int id, ClrCode code, TxnClrScan txn)
		{
			Id = id;
			Code = code;
			Txn = txn;
		}
	}

	class OnUserScanCompleteArgs : EventArgs
	{
		public int Id;
		public ClrCode Code;
		internal TxnClrMeasureUserPatternMetrology Txn;
		internal OnUserScanCompleteArgs(int id, ClrCode code, TxnClrMeasureUserPatternMetrology txn)
		{
			Id = id;
			Code = code;
			Txn = txn;
		}
	}

	class OnSectionCutCompleteArgs : EventArgs
	{
		public int Id;
		public ClrCode Code;
		internal TxnClrSectionCut Txn;
		internal OnSectionCutCompleteArgs(int id, ClrCode code, TxnClrSectionCut txn)
		{
			Id = id;
			Code = code;
			Txn = txn;
		}
	}

	class OnMeasureCompleteArgs : EventArgs
	{
		public int Id;
		public ClrCode Code;
		internal TxnClrMeasure Txn;
		internal OnMeasureCompleteArgs(int id, ClrCode code, TxnClrMeasure txn)
		{
			Id = id;
			Code = code;
			Txn = txn;
		}
	}

	class OnJsonTxnArgs : EventArgs
	{
		public int Id;
		public ClrCode Code;
		internal TxnClrJson Txn;
		internal OnJsonTxnArgs(int id, ClrCode code, TxnClrJson txn)
		{
			Id = id;
			Code = code;
			Txn = txn;
		}
	}

	class OnMeasureScanPathCompleteArgs : EventArgs
	{
		public int Id;
		public ClrCode Code;
		internal TxnClrMeasureScanPath Txn;
		internal OnMeasureScanPathCompleteArgs(int id, ClrCode code, TxnClrMeasureScanPath txn)
		{
			Id = id;
			Code = code;
			Txn = txn;
		}
	}

	class OnHardwareStateArgs : EventArgs
	{
		public HardwareState State;
		internal OnHardwareStateArgs(HardwareState state)
		{
			State = state;
		}
	}

	class OnEnvironmentArgs : EventArgs
	{
		// The classic or the generic environment record (ITxnClrEnvironmentGeneric).
		public ITxn Txn;
		internal OnEnvironmentArgs(ITxn txn)
		{
			Txn = txn;
		}
	}

	class OnDopplerAccelerationUpdateArgs : EventArgs
	{
		/// <summary>
		/// Count and StreamFlags act on the Streams dictionary only when their value actually
		/// changes. Setting the same value again leaves the lists as they are.
		/// </summary>
		private int _count;
		private DopplerAccelerationStreamFlags _streamFlags;

		internal OnDopplerAccelerationUpdateArgs(ClrCode clrCode)
		{
			ClrCode = clrCode;
		}

		public ClrCode ClrCode { get; }
		public int Count
		{
			get
			{
				return _count;
			}
			// A new Count replaces every non-null list with a new empty list of that capacity, so
			// samples gathered earlier are dropped. The loop runs over a ToList copy because its
			// body writes into Streams.
			set
			{
				if (_count != value)
				{
					_count = value;

					foreach (var streamFlag in Streams.ToList())
					{
						if (streamFlag.Value != null)
						{
							Streams[streamFlag.Key] = new List<double>(Count);
						}
					}
				}
			}
		}
		public DopplerAccelerationStreamFlags StreamFlags
		{
			get
			{
				return _streamFlags;
			}
			// For each enum value, a flag that is now set gets a new list if it has none. A flag
			// that is now clear keeps its key but has its list set to null. Lists for flags that
			// stay set are kept as they are.
			set
			{
				if (_streamFlags != value)
				{
					_streamFlags = value;

					foreach (var e in Enum.GetValues(typeof(DopplerAccelerationStreamFlags)) as DopplerAccelerationStreamFlags[])
					{
						if ((e & StreamFlags) != 0 && (!Streams.ContainsKey(e) || Streams[e] == null))
						{
							Streams[e] = new List<double>(Count);
						}
						if ((e & StreamFlags) == 0 && Streams.ContainsKey(e))
						{
							Streams[e] = null;
						}
					}
				}
			}
		}
		public Dictionary<DopplerAccelerationStreamFlags, List<double>> Streams = new Dictionary<DopplerAccelerationStreamFlags, List<double>>();
	}

	class OnFanStatusArgs : EventArgs
	{
		public ITxnClrFanStatus Txn;
		internal OnFanStatusArgs(ITxnClrFanStatus txn)
		{
			Txn = txn;
		}
	}
}
