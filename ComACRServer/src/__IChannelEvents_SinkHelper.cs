/*
 * Receives channel event calls from a COM connection point and forwards each one to the single
 * delegate the event provider stored in this sink; any event whose delegate is unset is ignored.
 */
using System.Runtime.InteropServices;

namespace ComACRServer
{
    /// <summary>
    /// ClassInterface None means COM sees only the implemented _IChannelEvents interface; FHidden
    /// marks the type hidden in the type library.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _IChannelEvents_SinkHelper : _IChannelEvents
    {
        public _IChannelEvents_StatusWaitingEventHandler m_StatusWaitingDelegate;
        public _IChannelEvents_WatchdogTimeoutEventHandler m_WatchdogTimeoutDelegate;
        public _IChannelEvents_WatchdogReconnectEventHandler m_WatchdogReconnectDelegate;
        public _IChannelEvents_DataWaitingEventHandler m_DataWaitingDelegate;
        public _IChannelEvents_AlarmEventEventHandler m_AlarmEventDelegate;

        /// <summary>
        /// Cookie returned by Advise, kept so the provider can Unadvise this exact sink.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Forwards both values unchanged; a sink set up for another event has no StatusWaiting
        /// delegate and drops the call.
        /// </summary>
        public void StatusWaiting(int a, int b)
        {
            if (m_StatusWaitingDelegate != null)
            {
                m_StatusWaitingDelegate(a, b);
                return;
            }
        }

        public void WatchdogTimeout()
        {
            if (m_WatchdogTimeoutDelegate != null)
            {
                m_WatchdogTimeoutDelegate();
                return;
            }
        }

        public void WatchdogReconnect()
        {
            if (m_WatchdogReconnectDelegate != null)
            {
                m_WatchdogReconnectDelegate();
                return;
            }
        }

        public void DataWaiting()
        {
            if (m_DataWaitingDelegate != null)
            {
                m_DataWaitingDelegate();
                return;
            }
        }

        /// <summary>
        /// Forwards all three values unchanged to the AlarmEvent handler, if this sink holds one.
        /// </summary>
        public void AlarmEvent(int a, int b, int c)
        {
            if (m_AlarmEventDelegate != null)
            {
                m_AlarmEventDelegate(a, b, c);
                return;
            }
        }

        /// <summary>
        /// Internal, so only this assembly creates sinks; the provider sets the cookie and one
        /// delegate after Advise.
        /// </summary>
        internal _IChannelEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_StatusWaitingDelegate = null;
            m_WatchdogTimeoutDelegate = null;
            m_WatchdogReconnectDelegate = null;
            m_DataWaitingDelegate = null;
            m_AlarmEventDelegate = null;
        }
    }
}
