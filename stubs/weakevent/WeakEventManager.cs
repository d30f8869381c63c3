// Stand-in for System.Windows.WeakEventManager<TEventSource, TEventArgs> of WindowsBase (.NET 4.5 and
// later). Mono's WindowsBase has no generic WeakEventManager, so the parts that subscribe through it
// (026 auto-measure plug-in) use this one: it subscribes to the named event of the source with a
// forwarder that holds the handler's target weakly, so the source does not keep the listener alive;
// once the listener is collected the forwarder unsubscribes itself. Only AddHandler/RemoveHandler.
using System.Collections.Generic;
using System.Reflection;

namespace System.Windows
{
    public class WeakEventManager<TEventSource, TEventArgs> where TEventArgs : EventArgs
    {
        private static readonly object Sync = new object();
        private static readonly List<Forwarder> Forwarders = new List<Forwarder>();

        public static void AddHandler(TEventSource source, string eventName, EventHandler<TEventArgs> handler)
        {
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));
            var eventInfo = FindEvent(source, eventName);
            var forwarder = new Forwarder(source, eventInfo, handler);
            lock (Sync)
            {
                Forwarders.RemoveAll(f => !f.IsAlive);
                Forwarders.Add(forwarder);
            }
            eventInfo.AddEventHandler(source, forwarder.Delegate);
        }

        public static void RemoveHandler(TEventSource source, string eventName, EventHandler<TEventArgs> handler)
        {
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));
            var eventInfo = FindEvent(source, eventName);
            Forwarder found = null;
            lock (Sync)
            {
                found = Forwarders.Find(f => f.Matches(source, eventInfo, handler));
                if (found != null)
                    Forwarders.Remove(found);
            }
            if (found != null)
                eventInfo.RemoveEventHandler(source, found.Delegate);
        }

        private static EventInfo FindEvent(TEventSource source, string eventName)
        {
            var type = source == null ? typeof(TEventSource) : source.GetType();
            var eventInfo = type.GetEvent(eventName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (eventInfo == null)
                throw new ArgumentException("Event '" + eventName + "' not found on " + type.FullName, nameof(eventName));
            return eventInfo;
        }

        private sealed class Forwarder
        {
            private readonly WeakReference _source;
            private readonly EventInfo _event;
            private readonly WeakReference _target;
            private readonly MethodInfo _method;
            private readonly bool _isStatic;

            public Forwarder(object source, EventInfo eventInfo, EventHandler<TEventArgs> handler)
            {
                _source = new WeakReference(source);
                _event = eventInfo;
                _isStatic = handler.Target == null;
                _target = new WeakReference(handler.Target);
                _method = handler.Method;
                var invoke = GetType().GetMethod(nameof(Invoke), BindingFlags.Instance | BindingFlags.NonPublic);
                Delegate = System.Delegate.CreateDelegate(eventInfo.EventHandlerType, this, invoke);
            }

            public Delegate Delegate { get; }

            public bool IsAlive => _source.IsAlive && (_isStatic || _target.IsAlive);

            public bool Matches(object source, EventInfo eventInfo, EventHandler<TEventArgs> handler)
            {
                return ReferenceEquals(_source.Target, source) && _event.Name == eventInfo.Name
                    && ReferenceEquals(_target.Target, handler.Target) && _method == handler.Method;
            }

            private void Invoke(object sender, TEventArgs e)
            {
                object target = _target.Target;
                if (!_isStatic && target == null)
                {
                    // The listener is gone: stop forwarding.
                    var source = _source.Target;
                    if (source != null)
                        _event.RemoveEventHandler(source, Delegate);
                    lock (Sync)
                        Forwarders.Remove(this);
                    return;
                }
                _method.Invoke(target, new object[] { sender, e });
            }
        }
    }
}
