namespace AlbeNex.LR.Comm
{
    using Core = AlbeNex.LR.Core;

    /// <summary>
    /// Interface to define a Gimbal CLR Text Transaction. Concrete implementations
    /// will control gimbal logging actions. Not all will be encodable 
    /// for sending to the CLR
    /// </summary>
    internal interface ITxnClrText : ITxn
    {
        /// <summary>
        /// Gets the action to be performed on the CLR in respone to this transaction.
        /// </summary>
        TxnClrTextLogAction Action { get; }

        /// <summary>
        /// File name used by the file actions.
        /// </summary>
        string Filename { get; }

        /// <summary>
        /// Raw text as bytes. Text is the string form.
        /// </summary>
        byte[] TextData { get; }

        /// <summary>
        /// Text to write, append or log.
        /// </summary>
        string Text { get; }
    }

    /// <summary>
    /// The action to take upon receipt of an ITxnClrText Transaction.
    /// </summary>
    internal enum TxnClrTextLogAction
    {
        /// <summary>
        /// Each value is the character code of the matching action letter, for example 'w' is 119.
        /// </summary>
        WriteToFile = 'w',

        AppendToFile = 'a',

        LogToWindow = 't'
    }
}
