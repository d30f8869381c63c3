using System;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Comm
{
	/// <summary>
	/// Class containing config id and task name
	/// </summary>
	class ConfigId
	{
		/// <summary>
		/// Wire size: 40 bytes for the fixed-width task name plus 4 bytes for the enum, 44 in
		/// total.
		/// </summary>
		internal const int c_nBinarySize = 40 + 4; // String size + Int size

		/// <summary>
		/// Property defining the type of config to retrieve
		/// </summary>
		public ConfigType Id = (ConfigType)(-1);

		/// <summary>
		/// Property defining the task name
		/// </summary>
		public string TaskName = "";

		/// <summary>
		/// Config id constructor
		/// </summary>
		public ConfigId()
		{
		}

		/// <summary>
		/// Config id constructor
		/// </summary>
		public ConfigId(ConfigType id, string strTaskName)
		{
			Id = id;
			TaskName = strTaskName;
		}

		/// <summary>
		/// Pack
		/// </summary>
		internal void Pack(IBytePacker bp)
		{
			// Compound struct
			bp.PackString(TaskName, 40);
			// The order must match Unpack: the 40-byte name first, then the enum.
			bp.PackEnum((int)Id);
		}

		/// <summary>
		/// Unpack
		/// </summary>
		internal void Unpack(IByteUnpacker bu)
		{
			// Compound struct
			TaskName = bu.UnpackString(40);
			// The value is cast without range checking, so unknown wire values pass through as
			// they are.
			Id = (ConfigType)bu.UnpackEnum();
		}
	}
}
