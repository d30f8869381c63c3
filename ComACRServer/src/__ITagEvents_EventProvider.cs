/*
 * Connects .NET handlers for four tag events to a COM event source through a connection point. The
 * container is held weakly, and the first add runs Init to find the connection point and create
 * the sink list. Every add advises a new _ITagEvents_SinkHelper carrying one delegate and records
 * its cookie. Every remove unadvises the first sink with an equal delegate of that kind, releasing
 * the connection point when that sink was the last in the list. Calls are serialized by locking on
 * the provider.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace ComACRServer
{
    internal sealed partial class _ITagEvents_EventProvider : _ITagEvents_Event, System.IDisposable
    {
        /// <summary>
        /// Weakly held event source; if it has been collected before the first add, Init has no
        /// container to query.
        /// </summary>
        private System.WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// Sinks for DataChange, WriteComplete, DeviceOnline and TagsComplete handlers all share
        /// this one list.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Set lazily by Init and cleared after the final remove; its being null is the signal to
        /// reconnect.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Builds the event interface IID from a fixed 16-byte array and asks the container for the
        /// matching connection point.
        /// </summary>
        private void Init()
        {
            IConnectionPoint tmpConnectionPoint = null;
            Guid tmpIID = new Guid(new byte[] { 137, 173, 38, 89, 83, 95, 102, 64, 132, 233, 39, 173, 173, 221, 181, 229 });
            ((IConnectionPointContainer)(m_wkConnectionPointContainer.Target)).FindConnectionPoint(ref tmpIID, out tmpConnectionPoint);
            m_ConnectionPoint = tmpConnectionPoint;
            m_aEventSinkHelpers = new ArrayList();
        }
        public void add_DataChange(_ITagEvents_DataChangeEventHandler handler)
        {
            // Guards the lazy Init and the list against concurrent adds and removes.
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // Each subscription gets its own sink and cookie, so the source calls every sink
                // for every event and each sink passes on only its own kind.
                _ITagEvents_SinkHelper oSink = new _ITagEvents_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(oSink, out dwCookie);
                oSink.m_dwCookie = dwCookie;
                // Stored after Advise, so a DataChange delivered before this line reaches a sink
                // with no delegate and is lost.
                oSink.m_DataChangeDelegate = handler;
                m_aEventSinkHelpers.Add(oSink);
            }
        }
        public void remove_DataChange(_ITagEvents_DataChangeEventHandler handler)
        {
            lock (this)
            {
                // Nothing subscribed, so return quietly.
                if (m_aEventSinkHelpers != null)
                {
                    // Total count of sinks of every kind, taken before removal; 1 means this sink
                    // is the last one.
                    int lCount = m_aEventSinkHelpers.Count;
                    for (int iCookie = 0; iCookie < lCount; iCookie++)
                    {
                        _ITagEvents_SinkHelper oSink = (_ITagEvents_SinkHelper)m_aEventSinkHelpers[iCookie];
                        // Equal delegates match, including a separately created delegate for the
                        // same target and method; only the first such sink is removed.
                        if (oSink.m_DataChangeDelegate != null && oSink.m_DataChangeDelegate.Equals(handler))
                        {
                            // Breaking right after this removal keeps the stale lCount and index
                            // from being used again.
                            m_aEventSinkHelpers.RemoveAt(iCookie);
                            m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                            // Example: one DataChange and one TagsComplete handler give 2 sinks;
                            // removing DataChange sees 2 and keeps the connection, while removing
                            // TagsComplete afterwards sees 1 and releases it.
                            if (lCount == 1)
                            {
                                // Releasing the connection point and nulling both fields returns
                                // the provider to its state before the first add.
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
        /// Advises a new sink that forwards only WriteComplete to this handler.
        /// </summary>
        public void add_WriteComplete(_ITagEvents_WriteCompleteEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ITagEvents_SinkHelper oSink = new _ITagEvents_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(oSink, out dwCookie);
                oSink.m_dwCookie = dwCookie;
                oSink.m_WriteCompleteDelegate = handler;
                m_aEventSinkHelpers.Add(oSink);
            }
        }
        /// <summary>
        /// Keyed on the WriteComplete delegate; other sinks stay advised.
        /// </summary>
        public void remove_WriteComplete(_ITagEvents_WriteCompleteEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int lCount = m_aEventSinkHelpers.Count;
                    for (int iCookie = 0; iCookie < lCount; iCookie++)
                    {
                        _ITagEvents_SinkHelper oSink = (_ITagEvents_SinkHelper)m_aEventSinkHelpers[iCookie];
                        if (oSink.m_WriteCompleteDelegate != null && oSink.m_WriteCompleteDelegate.Equals(handler))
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
        /// Advises a new sink that forwards only DeviceOnline to this handler.
        /// </summary>
        public void add_DeviceOnline(_ITagEvents_DeviceOnlineEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ITagEvents_SinkHelper oSink = new _ITagEvents_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(oSink, out dwCookie);
                oSink.m_dwCookie = dwCookie;
                oSink.m_DeviceOnlineDelegate = handler;
                m_aEventSinkHelpers.Add(oSink);
            }
        }
        /// <summary>
        /// Keyed on the DeviceOnline delegate; a handler not found leaves everything unchanged.
        /// </summary>
        public void remove_DeviceOnline(_ITagEvents_DeviceOnlineEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int lCount = m_aEventSinkHelpers.Count;
                    for (int iCookie = 0; iCookie < lCount; iCookie++)
                    {
                        _ITagEvents_SinkHelper oSink = (_ITagEvents_SinkHelper)m_aEventSinkHelpers[iCookie];
                        if (oSink.m_DeviceOnlineDelegate != null && oSink.m_DeviceOnlineDelegate.Equals(handler))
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
        /// Advises a new sink that forwards only TagsComplete to this handler.
        /// </summary>
        public void add_TagsComplete(_ITagEvents_TagsCompleteEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ITagEvents_SinkHelper oSink = new _ITagEvents_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(oSink, out dwCookie);
                oSink.m_dwCookie = dwCookie;
                oSink.m_TagsCompleteDelegate = handler;
                m_aEventSinkHelpers.Add(oSink);
            }
        }
        /// <summary>
        /// Keyed on the TagsComplete delegate, with the same last-sink release.
        /// </summary>
        public void remove_TagsComplete(_ITagEvents_TagsCompleteEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int lCount = m_aEventSinkHelpers.Count;
                    for (int iCookie = 0; iCookie < lCount; iCookie++)
                    {
                        _ITagEvents_SinkHelper oSink = (_ITagEvents_SinkHelper)m_aEventSinkHelpers[iCookie];
                        if (oSink.m_TagsCompleteDelegate != null && oSink.m_TagsCompleteDelegate.Equals(handler))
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
        /// The cast rejects a non-null object that is not an IConnectionPointContainer at
        /// construction time.
        /// </summary>
        public _ITagEvents_EventProvider(Object inContainer)
        {
            m_wkConnectionPointContainer = new System.WeakReference((IConnectionPointContainer)(inContainer), false);
        }

        /// <summary>
        /// Calls Finalize itself and then suppresses GC finalization, so that cleanup is not run
        /// twice.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
}
