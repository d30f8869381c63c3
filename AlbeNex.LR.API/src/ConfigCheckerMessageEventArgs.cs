using System;

namespace AlbeNex.LR.API
{
    /// <summary>
    /// Represents a message from the machine config checking process.
    /// </summary>
    public class ConfigCheckerMessageEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the message text for logging.
        /// </summary>
        public String Message { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigCheckerMessageEventArgs"/> class.
        /// </summary>
        /// <param name="message">
        /// A message sent from the config checker for logging.
        /// </param>
        internal ConfigCheckerMessageEventArgs(String message)
        {
            // Stored as passed, with no null check. The private setter means no code outside this
            // class can change the text after construction.
            this.Message = message;
        }
    }
}
