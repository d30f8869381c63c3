// Stand-in for WPF's System.Windows.WeakEventManager<TEventSource, TEventArgs> (WindowsBase), which
// Mono's WindowsBase lacks (TypeLoadException). Compiled into the UI assemblies that call it, where it
// takes the place of the WindowsBase type (warning CS0436). AddHandler subscribes to the named event
// of the source through a forwarder that holds the handler's target weakly, so the source does not
// keep the listener alive; once the target is collected the forwarder unsubscribes itself.
// RemoveHandler takes the handler off again.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace System.Windows
{
    internal static class WeakEventManager<TEventSource, TEventArgs> where TEventArgs : EventArgs
    {
        private static readonly List<Forwarder> s_forwarders = new List<Forwarder>();

        public static void AddHandler(TEventSource source, string eventName, EventHandler<TEventArgs> handler)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (handler == null) throw new ArgumentNullException("handler");
            EventInfo ev = FindEvent(source.GetType(), eventName);
            var forwarder = new Forwarder(source, ev, handler);
            lock (s_forwarders)
            {
                s_forwarders.Add(forwarder);
            }
            forwarder.Attach();
        }

        public static void RemoveHandler(TEventSource source, string eventName, EventHandler<TEventArgs> handler)
        {
            if (source == null || handler == null) return;
            Forwarder found = null;
            lock (s_forwarders)
            {
                foreach (Forwarder f in s_forwarders)
                {
                    if (f.Matches(source, eventName, handler))
                    {
                        found = f;
                        break;
                    }
                }
                if (found != null) s_forwarders.Remove(found);
            }
            if (found != null) found.Detach();
        }

        private static EventInfo FindEvent(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            EventInfo ev = type.GetEvent(name, flags);
            if (ev != null) return ev;
            // explicit interface events and events of the source's interfaces
            foreach (Type i in type.GetInterfaces())
            {
                ev = i.GetEvent(name, flags);
                if (ev != null) return ev;
            }
            throw new ArgumentException("No event '" + name + "' on " + type);
        }

        private sealed class Forwarder
        {
            private readonly WeakReference _source;
            private readonly EventInfo _event;
            private readonly WeakReference _target;
            private readonly MethodInfo _method;
            private readonly Delegate _proxy;

            public Forwarder(TEventSource source, EventInfo ev, EventHandler<TEventArgs> handler)
            {
                _source = new WeakReference(source);
                _event = ev;
                _target = handler.Target != null ? new WeakReference(handler.Target) : null;
                _method = handler.Method;
                MethodInfo invoke = typeof(Forwarder).GetMethod("OnEvent", BindingFlags.Instance | BindingFlags.NonPublic);
                _proxy = Delegate.CreateDelegate(ev.EventHandlerType, this, invoke);
            }

            public bool Matches(TEventSource source, string eventName, EventHandler<TEventArgs> handler)
            {
                object target = _target != null ? _target.Target : null;
                return ReferenceEquals(_source.Target, source) && _event.Name == eventName
                    && _method == handler.Method && ReferenceEquals(target, handler.Target);
            }

            public void Attach()
            {
                object source = _source.Target;
                if (source != null) _event.GetAddMethod(true).Invoke(source, new object[] { _proxy });
            }

            public void Detach()
            {
                object source = _source.Target;
                if (source != null) _event.GetRemoveMethod(true).Invoke(source, new object[] { _proxy });
            }

            private void OnEvent(object sender, TEventArgs e)
            {
                object target = null;
                if (_target != null)
                {
                    target = _target.Target;
                    if (target == null)
                    {
                        lock (s_forwarders)
                        {
                            s_forwarders.Remove(this);
                        }
                        Detach();
                        return;
                    }
                }
                _method.Invoke(target, new object[] { sender, e });
            }
        }
    }
}
