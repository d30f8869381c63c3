/*
 * Event data holding two strings that the constructor sets: a stored name and a temporary restored
 * file name. Both are public fields.
 */
using System;

namespace AlbeNex.LR.FileTransfer
{
    internal class RestoredFileAvailableEventArgs : EventArgs
    {
        public string StoredName;
        public string TempRestoredFileName;

        public RestoredFileAvailableEventArgs(string storedName,
            string tempRestoredName)
        {
            StoredName = storedName;
            TempRestoredFileName = tempRestoredName;
        }
    }
}
