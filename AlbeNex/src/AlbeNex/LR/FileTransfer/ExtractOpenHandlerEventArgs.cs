namespace AlbeNex.LR.FileTransfer
{
	/// <summary>
	/// Open event args
	/// </summary>
	internal partial class ExtractOpenHandlerEventArgs : AlbeNex.LR.FileTransfer.ExtractCloseHandlerEventArgs
    {
        /// <summary>
        /// Requested size of the file
        /// </summary>
        private int m_nSize;

        /// <summary>
        /// Requested size of the file
        /// </summary>
        public int Size
        {
            // The size is only stored here; nothing in this class checks it, so negative values
            // pass through unchanged.
            get
            {
                return this.m_nSize;
            }
            set
            {
                this.m_nSize = value;
            }
        }
    }
}
