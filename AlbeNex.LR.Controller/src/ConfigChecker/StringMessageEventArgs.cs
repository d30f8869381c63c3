namespace AlbeNex.LR.Controller.ConfigChecker
{
    using System;

    /// <summary>
    /// These are event args that carry a single text message; the field is public and can be
    /// changed after the event is raised.
    /// </summary>
    internal class StringMessageEventArgs : EventArgs
    {
        public string Message;

        public StringMessageEventArgs(string message)
        {
            Message = message;
        }
    }

    //=====================================================================================
    // We create a new class derived from StringMessageEventArgs so that we can include
    // percent complete information. This exposes the PercentComplete public property.
    //=====================================================================================
    internal class ProgressEventArgs : StringMessageEventArgs
    {
        /// <summary>
        /// Nothing here limits the value to 0..100.
        /// </summary>
        public int PercentComplete;

        public ProgressEventArgs(int percentComplete, string message) : base(message)
        {
            PercentComplete = percentComplete;
        }
    }
}
