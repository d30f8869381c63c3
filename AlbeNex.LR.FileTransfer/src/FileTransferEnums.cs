namespace AlbeNex.LR.FileTransfer
{
	/// <summary>
	/// The firmware folder a restore cabinet installs (/root/mv200 ... /root/mv400); the lower-case
	/// name is the folder name. RestoreTypeHelper keeps the highest one found, in this order.
	/// </summary>
	internal enum RestoreType
	{
		Mv200,
		Mv300,
		Mv300m,
		Mv300g,
		Mv400,
	}

	/// <summary>
	/// The QNX version running on the LR, as read from uname.
	/// </summary>
	internal enum OsType
	{
		Unknown,
		Qnx425,
		Qnx65,
		Qnx66,
		Qnx70,
		Invalid,
	}

	/// <summary>
	/// State of a cabinet transfer reported by LRCabProgressEventArgs: in progress, or one of the
	/// terminal states.
	/// </summary>
	internal enum LRCabProgressEventState
	{
		TransferProgress,
		Completed,
		Cancelled,
	}
}
