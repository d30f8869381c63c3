using System;

namespace AlbeNex.LR.FileTransfer
{
	/// <summary>
	/// Progress of one file transfer; a handler sets Cancel to stop the transfer.
	/// </summary>
	internal class LRFileTransferProgressEventArgs : EventArgs
	{
		private readonly string _currentFileName;
		private readonly int _currentFileProgress;
		private readonly int _currentFileSize;

		public LRFileTransferProgressEventArgs(string file, int progress, int size)
		{
			_currentFileName = file;
			_currentFileProgress = progress;
			_currentFileSize = size;
		}

		public LRFileTransferProgressEventArgs(LRFileTransferProgressEventArgs args)
			: this(args.CurrentFileName, args.CurrentFileProgress, args.CurrentFileSize)
		{
			Cancel = args.Cancel;
		}

		public string CurrentFileName { get { return _currentFileName; } }

		/// <summary>
		/// Bytes of the current file transferred so far.
		/// </summary>
		public int CurrentFileProgress { get { return _currentFileProgress; } }

		public int CurrentFileSize { get { return _currentFileSize; } }

		public bool Cancel { get; set; }
	}
}
