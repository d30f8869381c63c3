/*
 * Abstract base for one calibration step's data, linked to the CalibrationData that owns it.
 * Subclasses must supply XML serialization and a Version, and may override the raw, FBB and
 * parameter loaders, which read nothing by default. The read-only and completed flags are plain
 * settable state.
 */
using System.IO;
using System.Xml;

namespace AlbeNex.LR.UI6
{
	abstract class CalData
	{
		#region Constructor/Dispose
        protected CalData(CalibrationData dataParent)
		{
			_dataParent = dataParent;
		}
        #endregion

		#region Accessors
		public CalibrationData ParentData {get { return _dataParent;}}

		public bool IsReadOnly
		{
			get { return _bIsReadOnly; }
			set { _bIsReadOnly = value; }
		}

		public bool Completed
		{
			get { return _bIsCompleted; }
			set { _bIsCompleted = value; }
		}
		#endregion

		#region Operations
		public abstract void XmlSerialize(XmlWriter xw);
		public abstract void XmlDeserialize(XmlReader xr);
		#endregion 

		#region Operations
		public virtual void Reset()
		{
			// Reset clears only the read-only flag; Completed keeps its current value.
			IsReadOnly = false;
		}

		public virtual void LoadRawData(System.IO.StreamReader sr, bool extendedData)
		{
		}

		public virtual void LoadFBBData(System.IO.StreamReader sr)
		{
		}

        public virtual void LoadParameters(System.IO.StreamReader sr)
        {
        }
        #endregion

		#region Abstracts
		public abstract int Version { get; }
		#endregion 

		#region Member Variables
		private bool _bIsReadOnly;
		private bool _bIsCompleted;
		private CalibrationData _dataParent;
		#endregion
	}
}
