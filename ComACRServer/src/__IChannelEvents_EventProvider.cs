/*
 * Bridges COM connection-point events to .NET delegates for five channel events. The provider
 * holds its container only through a weak reference and fetches the connection point lazily in
 * Init on the first add. Each add then creates a fresh _IChannelEvents_SinkHelper, advises it on
 * that connection point, stores the returned cookie and one delegate in it, and keeps it in a
 * shared list. Each remove finds the first sink holding an equal delegate of that event kind and
 * unadvises it by cookie. Once the list had held only that sink, remove also releases the
 * connection point and clears both fields, so the next add starts over with Init; all add and
 * remove calls lock on the instance.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace ComACRServer
{
    internal sealed partial class _IChannelEvents_EventProvider : _IChannelEvents_Event, System.IDisposable
    {
        /// <summary>
        /// Weak so the provider does not keep the event source alive; the target is read only in
        /// Init, which therefore needs the container still reachable when the first handler is
        /// added.
        /// </summary>
        private System.WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// One sink per added handler, shared across all five event kinds; null before the first
        /// add and again after the last remove, and its count decides when the connection point is
        /// released.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null until Init runs; set back to null together with the list when the last sink is
        /// removed.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Looks up the connection point for the event interface whose IID is built from the 16
        /// bytes below, then starts an empty sink list; callers run it only while m_ConnectionPoint
        /// is null.
        /// </summary>
        private void Init()
        {
            IConnectionPoint tmpConnectionPoint = null;
            Guid tmpIID = new Guid(new byte[] { 107, 151, 127, 149, 14, 217, 232, 71, 148, 253, 108, 74, 53, 254, 25, 181 });
            ((IConnectionPointContainer)(m_wkConnectionPointContainer.Target)).FindConnectionPoint(ref tmpIID, out tmpConnectionPoint);
            m_ConnectionPoint = tmpConnectionPoint;
            m_aEventSinkHelpers = new ArrayList();
        }
        public void add_StatusWaiting(_IChannelEvents_StatusWaitingEventHandler handler)
        {
            // Serializes with every other add and remove, since all of them read and replace the
            // shared connection point and list.
            lock (this)
            {
                // First handler since construction or since the last removal, so connect afresh.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // A new sink per handler, even for a delegate already added, so adding the same
                // handler twice gives two advised sinks with two cookies.
                _IChannelEvents_SinkHelper oSink = new _IChannelEvents_SinkHelper();
                int dwCookie = 0;
                // Advise happens before the delegate is stored, so an event delivered in that gap
                // finds the delegate still null and is ignored by the sink.
                m_ConnectionPoint.Advise(oSink, out dwCookie);
                // The cookie is what Unadvise later needs to detach exactly this sink.
                oSink.m_dwCookie = dwCookie;
                oSink.m_StatusWaitingDelegate = handler;
                m_aEventSinkHelpers.Add(oSink);
            }
        }
        public void remove_StatusWaiting(_IChannelEvents_StatusWaitingEventHandler handler)
        {
            lock (this)
            {
                // Null when nothing was ever added or everything was removed; removing is then a
                // no-op.
                if (m_aEventSinkHelpers != null)
                {
                    // Counts sinks of all event kinds, not just StatusWaiting ones.
                    int lCount = m_aEventSinkHelpers.Count;
                    for (int iCookie = 0; iCookie < lCount; iCookie++)
                    {
                        _IChannelEvents_SinkHelper oSink = (_IChannelEvents_SinkHelper)m_aEventSinkHelpers[iCookie];
                        // Matches by delegate equality and skips sinks built for other events,
                        // whose StatusWaiting delegate is null; a handler never added matches
                        // nothing and is ignored.
                        if (oSink.m_StatusWaitingDelegate != null && oSink.m_StatusWaitingDelegate.Equals(handler))
                        {
                            // Only the first matching sink goes, so a handler added twice needs
                            // two removes; the loop breaks right after, so the list shrinking
                            // mid-iteration skips no item.
                            m_aEventSinkHelpers.RemoveAt(iCookie);
                            m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                            // lCount was taken before RemoveAt, so 1 means the list is now empty.
                            // Example: adding a StatusWaiting and a DataWaiting handler gives 2
                            // sinks; removing StatusWaiting sees 2 and keeps the connection point,
                            // then removing DataWaiting sees 1 and releases it.
                            if (lCount == 1)
                            {
                                // Drops the runtime's reference to the COM connection point;
                                // nulling the fields makes the next add call Init again.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same steps as add_StatusWaiting, but the handler goes into the sink's WatchdogTimeout
        /// slot, so this sink forwards only that event.
        /// </summary>
        public void add_WatchdogTimeout(_IChannelEvents_WatchdogTimeoutEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IChannelEvents_SinkHelper oSink = new _IChannelEvents_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(oSink, out dwCookie);
                oSink.m_dwCookie = dwCookie;
                oSink.m_WatchdogTimeoutDelegate = handler;
                m_aEventSinkHelpers.Add(oSink);
            }
        }
        /// <summary>
        /// Removes the first sink whose WatchdogTimeout delegate equals the handler; because the
        /// list is shared, a remaining sink of any kind keeps the connection point open.
        /// </summary>
        public void remove_WatchdogTimeout(_IChannelEvents_WatchdogTimeoutEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int lCount = m_aEventSinkHelpers.Count;
                    for (int iCookie = 0; iCookie < lCount; iCookie++)
                    {
                        _IChannelEvents_SinkHelper oSink = (_IChannelEvents_SinkHelper)m_aEventSinkHelpers[iCookie];
                        if (oSink.m_WatchdogTimeoutDelegate != null && oSink.m_WatchdogTimeoutDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(iCookie);
                            m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                            if (lCount == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Advises a new sink that forwards only WatchdogReconnect to this handler.
        /// </summary>
        public void add_WatchdogReconnect(_IChannelEvents_WatchdogReconnectEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IChannelEvents_SinkHelper oSink = new _IChannelEvents_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(oSink, out dwCookie);
                oSink.m_dwCookie = dwCookie;
                oSink.m_WatchdogReconnectDelegate = handler;
                m_aEventSinkHelpers.Add(oSink);
            }
        }
        /// <summary>
        /// Same search and last-sink release as the other removes, keyed on the WatchdogReconnect
        /// delegate.
        /// </summary>
        public void remove_WatchdogReconnect(_IChannelEvents_WatchdogReconnectEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int lCount = m_aEventSinkHelpers.Count;
                    for (int iCookie = 0; iCookie < lCount; iCookie++)
                    {
                        _IChannelEvents_SinkHelper oSink = (_IChannelEvents_SinkHelper)m_aEventSinkHelpers[iCookie];
                        if (oSink.m_WatchdogReconnectDelegate != null && oSink.m_WatchdogReconnectDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(iCookie);
                            m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                            if (lCount == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Advises a new sink that forwards only DataWaiting to this handler.
        /// </summary>
        public void add_DataWaiting(_IChannelEvents_DataWaitingEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IChannelEvents_SinkHelper oSink = new _IChannelEvents_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(oSink, out dwCookie);
                oSink.m_dwCookie = dwCookie;
                oSink.m_DataWaitingDelegate = handler;
                m_aEventSinkHelpers.Add(oSink);
            }
        }
        /// <summary>
        /// Keyed on the DataWaiting delegate; sinks for other events never match here.
        /// </summary>
        public void remove_DataWaiting(_IChannelEvents_DataWaitingEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int lCount = m_aEventSinkHelpers.Count;
                    for (int iCookie = 0; iCookie < lCount; iCookie++)
                    {
                        _IChannelEvents_SinkHelper oSink = (_IChannelEvents_SinkHelper)m_aEventSinkHelpers[iCookie];
                        if (oSink.m_DataWaitingDelegate != null && oSink.m_DataWaitingDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(iCookie);
                            m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                            if (lCount == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Advises a new sink that forwards only AlarmEvent to this handler.
        /// </summary>
        public void add_AlarmEvent(_IChannelEvents_AlarmEventEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IChannelEvents_SinkHelper oSink = new _IChannelEvents_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(oSink, out dwCookie);
                oSink.m_dwCookie = dwCookie;
                oSink.m_AlarmEventDelegate = handler;
                m_aEventSinkHelpers.Add(oSink);
            }
        }
        /// <summary>
        /// Keyed on the AlarmEvent delegate; releases the connection point only when this was the
        /// sole remaining sink.
        /// </summary>
        public void remove_AlarmEvent(_IChannelEvents_AlarmEventEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int lCount = m_aEventSinkHelpers.Count;
                    for (int iCookie = 0; iCookie < lCount; iCookie++)
                    {
                        _IChannelEvents_SinkHelper oSink = (_IChannelEvents_SinkHelper)m_aEventSinkHelpers[iCookie];
                        if (oSink.m_AlarmEventDelegate != null && oSink.m_AlarmEventDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(iCookie);
                            m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                            if (lCount == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Casting up front makes a non-null object that is not an IConnectionPointContainer fail
        /// here rather than at the first add; no connection is made until a handler is added.
        /// </summary>
        public _IChannelEvents_EventProvider(Object inContainer)
        {
            // false: the reference is not tracked once the container has been finalized.
            m_wkConnectionPointContainer = new System.WeakReference((IConnectionPointContainer)(inContainer), false);
        }

        /// <summary>
        /// Runs the Finalize method directly, then stops the garbage collector from finalizing this
        /// object again.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
}
