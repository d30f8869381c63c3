/*
 * Collects restore information across several assignments: once HasSettings is true it stays true,
 * and RestoreType only moves to a higher value, so lower assignments are ignored.
 */
namespace AlbeNex.LR.FileTransfer
{
    internal class RestoreTypeHelper
    {
        private RestoreType _restoreType;
        private bool _hasSettings;
        public bool HasSettings { get { return _hasSettings; } set { _hasSettings |= value; } }
        public RestoreType RestoreType
        {
            get { return _restoreType; }
            set { if (_restoreType < value) { _restoreType = value; } }
        }
    }
}
