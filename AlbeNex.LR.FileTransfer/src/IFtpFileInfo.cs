namespace AlbeNex.LR.FileTransfer
{
	/// <summary>
	/// One entry of a directory listing on the LR's FTP server.
	/// </summary>
	internal interface IFtpFileInfo
	{
		bool IsDirectory { get; }

		/// <summary>
		/// Name without the directory.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Full remote path.
		/// </summary>
		string FullName { get; }

		/// <summary>
		/// Size in bytes.
		/// </summary>
		int Size { get; }
	}
}
