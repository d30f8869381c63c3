namespace Simulator
{
    //******************************************************************************
    /// <summary>
    /// Signature of DisconnectCallback required by Server
    /// </summary>
    public delegate void DisconnectDelegate();
}
