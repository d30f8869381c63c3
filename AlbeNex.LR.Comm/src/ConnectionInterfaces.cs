using System.Windows.Forms;

namespace AlbeNex.LR.Comm
{
    using System;
    using System.Net;

    /// <summary>
    /// Connection contract used by the session. Connection is reported through events rather than
    /// return values, because BeginConnect returns immediately.
    /// </summary>
    internal interface IConnection
    {
        /// <summary>
        /// Raised once a connection is established, as the BeginConnect documentation describes.
        /// </summary>
        event EventHandler OnConnect;

        event EventHandler OnDisconnect;

        /// <summary>
        /// Raised when a BeginConnect attempt finishes. The outcome is carried in ConnectionArgs.
        /// </summary>
        event EventHandler<ConnectionArgs> OnBeginConnectComplete;

        bool Connected { get; }

        bool Initialized { get; }

        IPEndPoint ConnectedEndPoint { get; }

        /// <summary>
        /// The retrieve flag selects between returning the stored name and fetching it again.
        /// </summary>
        string GetConnectedHostName(bool retrieve);

        /// <summary>
        /// Cancels BeginConnect before it finishes. This call is ignored if a plugin is being used.
        /// </summary>
        void CancelConnection();

        /// <summary>
        /// Asynchronously connects the service to the remote endpoint. Service will attempt connection until success.
        /// This function will return immediately. The EventHandler OnConnect will be raised if a connection is established.
        /// </summary>
        /// <param name="ipep">The remote endpoint</param>
        /// <param name="strHostName">The host name of the </param>
        /// <param name="timeoutMsec">The timeout in milliseconds for each connection attempt</param>
        void BeginConnect(IPEndPoint ipep, string strHostName, int timeoutMsec);

        /// <summary>
        /// Orderly disconnect. ForceDisconnect on the internal interface is the separate forced
        /// path.
        /// </summary>
        void Disconnect();
    }

    /// <summary>
    /// Describes a controller host. Status is a HostType flag set, so several states can be
    /// reported together.
    /// </summary>
    internal interface IClrHost
    {
        IPAddress IPAddr { get; }

        int Port { get; }

        HostType Status { get; }

        string HostName { get; }
    }

    /// <summary>
    /// Members for use inside the library only, kept off the public connection contract.
    /// </summary>
    internal interface IConnectionInternal : IConnection
    {
        /// <summary>
        /// Separate from OnConnect, so internal setup can be hooked apart from client notification.
        /// </summary>
        event EventHandler OnInternalConnect;

        /// <summary>
        /// Lets internal code set the name that GetConnectedHostName reports.
        /// </summary>
        void SetConnectedHostName(string hostname);

        void ForceDisconnect();
    }
}
