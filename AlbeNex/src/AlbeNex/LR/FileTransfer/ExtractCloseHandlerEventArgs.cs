namespace AlbeNex.LR.FileTransfer
{
	/// <summary>
	/// Close event args
	/// </summary>
	internal class ExtractCloseHandlerEventArgs : AlbeNex.LR.FileTransfer.ExtractErrorHandlerEventArgs
    {
        /// <summary>
        /// File path
        /// </summary>
        private string m_strFileName;

        /// <summary>
        /// Store path
        /// </summary>
        private string m_strStoreName;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fileName">File path</param>
        /// <param name="storeName">Store path</param>
        public ExtractCloseHandlerEventArgs(string fileName, string storeName)
        {
            // Both paths are stored as given; null or empty values are not rejected.
            this.m_strFileName = fileName;
            this.m_strStoreName = storeName;
        }

        /// <summary>
        /// File path
        /// </summary>
        public string FileName
        {
            get
            {
                return this.m_strFileName;
            }
            set
            {
                this.m_strFileName = value;
            }
        }

        /// <summary>
        /// Store path
        /// </summary>
        public string StoreName
        {
            get
            {
                return this.m_strStoreName;
            }
            set
            {
                this.m_strStoreName = value;
            }
        }
    }
}
