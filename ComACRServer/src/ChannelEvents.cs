using System.Runtime.InteropServices;

namespace ComACRServer
{
    /// <summary>
    /// The coclass interface of the ACR channel: "new Channel()" creates a ChannelClass.
    /// </summary>
    [ComImport]
    [Guid("6C635423-8824-4852-B833-CACE08E8AD10")]
    [CoClass(typeof(ChannelClass))]
    public interface Channel : IChannel, _IChannelEvents_Event
    {
    }

    /// <summary>
    /// The channel's COM events as .NET events; the event provider connects them to the
    /// connection point of _IChannelEvents.
    /// </summary>
    [ComEventInterface(typeof(_IChannelEvents), typeof(_IChannelEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _IChannelEvents_Event
    {
        event _IChannelEvents_StatusWaitingEventHandler StatusWaiting;
        event _IChannelEvents_WatchdogTimeoutEventHandler WatchdogTimeout;
        event _IChannelEvents_WatchdogReconnectEventHandler WatchdogReconnect;
        event _IChannelEvents_DataWaitingEventHandler DataWaiting;
        event _IChannelEvents_AlarmEventEventHandler AlarmEvent;
    }

    /// <summary>
    /// The tag COM events as .NET events, through the _ITagEvents connection point.
    /// </summary>
    [ComEventInterface(typeof(_ITagEvents), typeof(_ITagEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _ITagEvents_Event
    {
        event _ITagEvents_DataChangeEventHandler DataChange;
        event _ITagEvents_WriteCompleteEventHandler WriteComplete;
        event _ITagEvents_DeviceOnlineEventHandler DeviceOnline;
        event _ITagEvents_TagsCompleteEventHandler TagsComplete;
    }

    internal sealed partial class _IChannelEvents_EventProvider
    {
        event _IChannelEvents_StatusWaitingEventHandler _IChannelEvents_Event.StatusWaiting { add { add_StatusWaiting(value); } remove { remove_StatusWaiting(value); } }
        event _IChannelEvents_WatchdogTimeoutEventHandler _IChannelEvents_Event.WatchdogTimeout { add { add_WatchdogTimeout(value); } remove { remove_WatchdogTimeout(value); } }
        event _IChannelEvents_WatchdogReconnectEventHandler _IChannelEvents_Event.WatchdogReconnect { add { add_WatchdogReconnect(value); } remove { remove_WatchdogReconnect(value); } }
        event _IChannelEvents_DataWaitingEventHandler _IChannelEvents_Event.DataWaiting { add { add_DataWaiting(value); } remove { remove_DataWaiting(value); } }
        event _IChannelEvents_AlarmEventEventHandler _IChannelEvents_Event.AlarmEvent { add { add_AlarmEvent(value); } remove { remove_AlarmEvent(value); } }

        /// <summary>
        /// Unadvises every sink still connected and releases the connection point.
        /// </summary>
        public void Finalize()
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    return;
                if (m_aEventSinkHelpers != null)
                {
                    foreach (_IChannelEvents_SinkHelper sink in m_aEventSinkHelpers)
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                    m_aEventSinkHelpers = null;
                }
                Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
            }
        }
    }

    internal sealed partial class _ITagEvents_EventProvider
    {
        event _ITagEvents_DataChangeEventHandler _ITagEvents_Event.DataChange { add { add_DataChange(value); } remove { remove_DataChange(value); } }
        event _ITagEvents_WriteCompleteEventHandler _ITagEvents_Event.WriteComplete { add { add_WriteComplete(value); } remove { remove_WriteComplete(value); } }
        event _ITagEvents_DeviceOnlineEventHandler _ITagEvents_Event.DeviceOnline { add { add_DeviceOnline(value); } remove { remove_DeviceOnline(value); } }
        event _ITagEvents_TagsCompleteEventHandler _ITagEvents_Event.TagsComplete { add { add_TagsComplete(value); } remove { remove_TagsComplete(value); } }

        /// <summary>
        /// Unadvises every sink still connected and releases the connection point.
        /// </summary>
        public void Finalize()
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    return;
                if (m_aEventSinkHelpers != null)
                {
                    foreach (_ITagEvents_SinkHelper sink in m_aEventSinkHelpers)
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                    m_aEventSinkHelpers = null;
                }
                Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
            }
        }
    }

    public partial class ChannelClass
    {
        public virtual extern event _IChannelEvents_StatusWaitingEventHandler StatusWaiting;
        public virtual extern event _IChannelEvents_WatchdogTimeoutEventHandler WatchdogTimeout;
        public virtual extern event _IChannelEvents_WatchdogReconnectEventHandler WatchdogReconnect;
        public virtual extern event _IChannelEvents_DataWaitingEventHandler DataWaiting;
        public virtual extern event _IChannelEvents_AlarmEventEventHandler AlarmEvent;
        public virtual extern event _ITagEvents_DataChangeEventHandler DataChange;
        public virtual extern event _ITagEvents_WriteCompleteEventHandler WriteComplete;
        public virtual extern event _ITagEvents_DeviceOnlineEventHandler DeviceOnline;
        public virtual extern event _ITagEvents_TagsCompleteEventHandler TagsComplete;
    }
}
