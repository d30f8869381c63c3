/*
 * Acts as the COM sink for tag events, passing each call to the single delegate set by
 * _ITagEvents_EventProvider and ignoring events for which it holds none.
 */
using System.Runtime.InteropServices;

namespace ComACRServer
{
    /// <summary>
    /// Exposes only _ITagEvents to COM and hides the class in the type library.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _ITagEvents_SinkHelper : _ITagEvents
    {
        public _ITagEvents_DataChangeEventHandler m_DataChangeDelegate;
        public _ITagEvents_WriteCompleteEventHandler m_WriteCompleteDelegate;
        public _ITagEvents_DeviceOnlineEventHandler m_DeviceOnlineDelegate;
        public _ITagEvents_TagsCompleteEventHandler m_TagsCompleteDelegate;

        /// <summary>
        /// Advise cookie, written by the provider and passed back to Unadvise on removal.
        /// </summary>
        public int m_dwCookie;

        public void DataChange(int a, int b)
        {
            if (m_DataChangeDelegate != null)
            {
                m_DataChangeDelegate(a, b);
                return;
            }
        }

        public void WriteComplete(int a, int b)
        {
            if (m_WriteCompleteDelegate != null)
            {
                m_WriteCompleteDelegate(a, b);
                return;
            }
        }

        /// <summary>
        /// Passes the flag through unchanged when a DeviceOnline handler is set.
        /// </summary>
        public void DeviceOnline(bool a)
        {
            if (m_DeviceOnlineDelegate != null)
            {
                m_DeviceOnlineDelegate(a);
                return;
            }
        }

        public void TagsComplete()
        {
            if (m_TagsCompleteDelegate != null)
            {
                m_TagsCompleteDelegate();
                return;
            }
        }

        /// <summary>
        /// Starts with no cookie and no delegates; the provider fills in one of each.
        /// </summary>
        internal _ITagEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_DataChangeDelegate = null;
            m_WriteCompleteDelegate = null;
            m_DeviceOnlineDelegate = null;
            m_TagsCompleteDelegate = null;
        }
    }
}
