namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Event arguments raised when a video source has been accepted
    /// </summary>
    internal class VideoSourceAcceptedArgs : System.EventArgs
    {
        /// <summary>Whether the view should be resized</summary>
        public bool Resize;

        /// <summary>The device that was last selected</summary>
        public string LastSelectedDevice;

        /// <summary>Create the event arguments</summary>
        /// <param name="resize"></param>
        /// <param name="lastSelectedDevice"></param>
        public VideoSourceAcceptedArgs(bool resize, string lastSelectedDevice)
        {
            // Public fields let handlers read the values directly; the constructor sets both
            // fields once.
            Resize = resize;
            LastSelectedDevice = lastSelectedDevice;
        }
    }
}
