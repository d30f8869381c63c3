using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace AlbeNex.LR.UI6
{
	/// <summary>
	/// Base class for objects wanting to provide a keyboard hook.
	/// Implemented using a singleton KeyboardHookManager.
	/// </summary>
	internal class KeyboardHook
	{
		/// <summary>
		/// The lock is re-entrant, so Global and AddLocalUIThreadID can read or set Enabled while
		/// already holding it.
		/// </summary>
		object _lock = new object();

		bool _enabled;
		bool _globalHook;
		List<uint> _localUnmanagedThreadIds = new List<uint>();

		KeyboardHookManager _KBHookManager;

		protected KeyboardHook(bool global)
		{
            //get the instance so it's started and ready to go before we start making async calls later
			_enabled = false;

			_globalHook = global;

            _KBHookManager = KeyboardHookManager.Instance;

			// The creating thread is always registered as the first local thread.
			uint currThreadID = (uint)AppDomain.GetCurrentThreadId();
			AddLocalUIThreadID(currThreadID);
		}

		~KeyboardHook()
		{
			Enabled = false;
		}

		public bool Enabled
		{
			get
			{
				lock (_lock)
				{
					return _enabled;
				}
			}
			set
			{
				lock (_lock)
				{
					if (_enabled == value)
					{
						return;
					}
                    
					// The manager is called before the flag changes. If Hook throws, _enabled
					// keeps its old value.
					_KBHookManager.Hook(this, value);
					_enabled = value;

				}
			}
		}

		public bool Global
		{
			get
			{
				lock (_lock)
				{
					return _globalHook;
				}
			}

			set
			{
				lock (_lock)
				{
					if (_globalHook == value)
					{
						return;
					}

					// A hook is registered as either global or local, so an enabled hook is
					// unhooked and rehooked to take the new mode.
					bool reEnable = Enabled;
					if (Enabled)
					{
						Enabled = false;
					}

					_globalHook = value;

					if (reEnable)
					{
						Enabled = true;
					}
				}
			}
		}

		public uint[] LocalUIThreadIDs
		{
			get
			{
				lock (_lock)
				{
					// Returns a copy, so callers can iterate it without holding the lock.
					return _localUnmanagedThreadIds.ToArray();
				}
			}
		}

		public void AddLocalUIThreadID(uint id)
		{
			lock (_lock)
			{
				// Only a local hook that is currently enabled needs the manager told. In the other
				// cases the list alone is enough, because the manager reads it when hooking.
				if (Enabled && !Global)
				{
					//if already enabled, need to let the manager know to start hooking this thread
					//if we're currently disabled, we'll get this thread included when we become enabled later
					_KBHookManager.AddLocalHook(id);
				}
				// Duplicates are not checked, so the same id can appear more than once.
				_localUnmanagedThreadIds.Add(id);

                AlbeNex.LR.Common.LogManager.GetLogger().Debug(string.Format("Added thread id {0} to local keyboard hooks (now have {1} thread(s) hooked)", id, _localUnmanagedThreadIds.Count));
			}
		}

		public void RemoveLocalUIThreadID(uint id)
		{
			lock (_lock)
			{
				if (Enabled && !Global)
				{
					//we just stop checking for key hits; these scenarios will happen naturally when escaping a dialog anyway
					_KBHookManager.RemoveHook(id);
				}
				// Removes only one occurrence of the id.
				_localUnmanagedThreadIds.Remove(id);

                AlbeNex.LR.Common.LogManager.GetLogger().Debug(string.Format("Removed thread id {0} from local keyboard hooks (now have {1} thread(s) hooked)", id, _localUnmanagedThreadIds.Count));
			}
		}
		
		/// Called when the object's associate hook receives a key press.
		virtual public int OnKeyPress(Keys key, int nRepeat, bool bExtendedKey, bool bAltDown, bool bWasDown, bool bGoingDown)
		{
			//by default, just tell windows to proceed as normal
			return 0;
		}
	}

}
