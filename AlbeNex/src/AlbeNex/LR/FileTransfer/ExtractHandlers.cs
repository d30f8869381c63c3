namespace AlbeNex.LR.FileTransfer
{
	/// <summary>
	/// Raised by CabIn before a file is extracted: the handler sets FileName to the local file to
	/// extract to, or leaves it empty to skip the file.
	/// </summary>
	internal delegate void ExtractOpenHandler(object sender, ExtractOpenHandlerEventArgs args);

	/// <summary>
	/// Raised by CabIn after a file has been extracted to FileName; a handler that sets Exception
	/// stops the extraction.
	/// </summary>
	internal delegate void ExtractCloseHandler(object sender, ExtractCloseHandlerEventArgs args);

	internal partial class ExtractOpenHandlerEventArgs
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="fileName">File path to extract to (empty: skip the file)</param>
		/// <param name="storeName">Name of the file in the cabinet</param>
		/// <param name="size">Size of the file in the cabinet</param>
		public ExtractOpenHandlerEventArgs(string fileName, string storeName, int size)
			: base(fileName, storeName)
		{
			this.m_nSize = size;
		}
	}
}
