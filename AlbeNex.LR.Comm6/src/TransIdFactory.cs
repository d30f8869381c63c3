/*
 * Hands out increasing integer ids from 1, one per read of Next, until Reset.
 */
using AlbeNex.LR.Common;

namespace AlbeNex.LR.Comm6
{
    internal class TransIdFactory
    {
        int _nNext = 1;

        public int Next
        {
            get { return _nNext++; }
        }

        public void Reset()
        {
            _nNext = 1;
        }
    }
}
