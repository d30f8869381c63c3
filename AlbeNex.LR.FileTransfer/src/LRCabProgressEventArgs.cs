/*
 * Carries progress for a cabinet transfer, adding a file counter and whole-cabinet totals to
 * per-file progress. A state constructor builds non-progress events with every counter at -1. The
 * other constructors keep the default TransferProgress state and either set the counters
 * explicitly or copy them from a single file's progress. ToString writes all values, including the
 * inherited ones, on one line.
 */
using AlbeNex.LR.Common;

namespace AlbeNex.LR.FileTransfer
{
    internal class LRCabProgressEventArgs : LRFileTransferProgressEventArgs
    {
        private int _curFileNum;
        private int _cabProgress;
        private int _totalFileCount;
        private int _cabSize;
        /// <summary>
        /// This default matters because only the state constructor changes it, so events built by
        /// any other constructor report TransferProgress.
        /// </summary>
        private LRCabProgressEventState _state = LRCabProgressEventState.TransferProgress;

        public LRCabProgressEventArgs(LRCabProgressEventState state)
            :
            base("", state == LRCabProgressEventState.TransferProgress ? 0 : -1, state == LRCabProgressEventState.TransferProgress ? 0 : -1)
        {
            // Only non-progress states belong here: TransferProgress is passed to MError.Throw as
            // an invalid parameter. For the other states the base values above are "" and -1.
            if (state == LRCabProgressEventState.TransferProgress)
            {
                MError.Throw("InvalidParameter", "state", state);
            }
            _state = state;
            _curFileNum = _totalFileCount = _cabProgress = _cabSize = state == LRCabProgressEventState.TransferProgress ? 0 : -1;
        }

        public LRCabProgressEventArgs(
            int curFileNum,
            int totalFileCount,
            int cabProgress,
            int cabSize,
            string file,
            int fileProgress,
            int fileSize)
            : base(file, fileProgress, fileSize)
        {
            _curFileNum = curFileNum;
            _totalFileCount = totalFileCount;
            _cabProgress = cabProgress;
            _cabSize = cabSize;
        }

        public LRCabProgressEventState State { get { return _state; } }
        public int CurrentFileNum { get { return _curFileNum; } }
        public int CabProgress { get { return _cabProgress; } }
        public int TotalFileCount { get { return _totalFileCount; } }
        public int CabSize { get { return _cabSize; } }
        public override string ToString()
        {
            // State is argument {8} but comes first in the output, for example
            // "State:TransferProgress;Files:2/5;TotalProgress:...".
            return string.Format(
                "State:{8};Files:{0}/{1};TotalProgress:{2}/{3};CurFileProgress:{4}/{5};CurFile:{6};Cancel:{7}",
                _curFileNum,
                _totalFileCount,
                _cabProgress,
                _cabSize,
                base.CurrentFileProgress,
                base.CurrentFileSize,
                base.CurrentFileName,
                base.Cancel,
                State.ToString());
        }

        internal LRCabProgressEventArgs(LRFileTransferProgressEventArgs args)
            :
            base(args)
        {
            // Treats a single-file transfer as a one-file cabinet. For example, a file at 300 of
            // 1000 bytes becomes Files 1/1 and TotalProgress 300/1000.
            _curFileNum = 1;
            _totalFileCount = 1;
            _cabProgress = args.CurrentFileProgress;
            _cabSize = args.CurrentFileSize;
        }
        internal LRCabProgressEventArgs(LRFileTransferProgressEventArgs args, int curFileNum, int totalFileCount, int cabProgress, int cabSize)
            :
            base(args)
        {
            _curFileNum = curFileNum;
            _totalFileCount = totalFileCount;
            _cabProgress = cabProgress;
            _cabSize = cabSize;
        }
    }
}
