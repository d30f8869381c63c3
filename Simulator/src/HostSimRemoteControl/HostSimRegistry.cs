using Microsoft.Win32;
using System;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace AlbeNex.LR.HostSimRemoteControl
{
    /// <summary>
    /// Values under HKCU\Software\AlbeNex\LR\HostSim that steer a running HostSim from outside
    /// (accelerometer, camera, linearity, next measurement). The static members read and write
    /// single values; an instance watches the key and raises OnRegistryChanged when any value
    /// under it changes.
    /// </summary>
    internal class HostSimRegistry
    {
        public const string KeyPath = "Software\\AlbeNex\\LR\\HostSim";

        /// <summary>How often the listener compares the key with its last snapshot.</summary>
        private const int PollMSEC = 250;

        private Timer _timer;
        private string _snapshot;
        private readonly object _lock = new object();

        public event EventHandler OnRegistryChanged;

        public static object GetRegValue(string name)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                return key?.GetValue(name);
            }
        }

        public static void SetRegValue(string name, object value)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                key?.SetValue(name, value);
            }
        }

        public static void DeleteRegValue(string name)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                key?.DeleteValue(name, false);
            }
        }

        /// <summary>
        /// Reads a number stored as text (invariant culture) or as a DWORD/QWORD. A missing or
        /// unreadable value gives defaultValue, which is written to the key when writeDefault is set.
        /// </summary>
        public static double GetRegValueDouble(string name, double defaultValue, bool writeDefault)
        {
            object obj = GetRegValue(name);
            double value;
            if (obj is int || obj is long)
            {
                return Convert.ToDouble(obj, CultureInfo.InvariantCulture);
            }
            if (obj is string && double.TryParse((string)obj, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            if (writeDefault)
            {
                SetRegValueDouble(name, defaultValue);
            }
            return defaultValue;
        }

        public static void SetRegValueDouble(string name, double value)
        {
            SetRegValue(name, value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static string GetRegValueStr(string name, string defaultValue)
        {
            object obj = GetRegValue(name);
            return obj != null ? Convert.ToString(obj, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetRegValueStr(string name, string value)
        {
            SetRegValue(name, value ?? string.Empty);
        }

        /// <summary>
        /// A DWORD, or text "1"/"true", counts as set.
        /// </summary>
        public static bool GetRegValueBool(string name, bool defaultValue)
        {
            object obj = GetRegValue(name);
            if (obj is int)
            {
                return (int)obj != 0;
            }
            if (obj is string)
            {
                bool b;
                if (bool.TryParse((string)obj, out b)) return b;
                int i;
                if (int.TryParse((string)obj, out i)) return i != 0;
            }
            return defaultValue;
        }

        public void ListenStart()
        {
            lock (_lock)
            {
                if (_timer != null) return;
                _snapshot = Snapshot();
                _timer = new Timer(OnPoll, null, PollMSEC, PollMSEC);
            }
        }

        public void ListenStop()
        {
            lock (_lock)
            {
                if (_timer == null) return;
                _timer.Dispose();
                _timer = null;
            }
        }

        private void OnPoll(object state)
        {
            string snapshot;
            lock (_lock)
            {
                if (_timer == null) return;
                try
                {
                    snapshot = Snapshot();
                }
                catch
                {
                    return;
                }
                if (snapshot == _snapshot) return;
                _snapshot = snapshot;
            }
            OnRegistryChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>All value names and values of the key as one text, for comparison.</summary>
        private static string Snapshot()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                if (key == null) return string.Empty;
                return string.Join("\n", key.GetValueNames().OrderBy(n => n, StringComparer.Ordinal)
                    .Select(n => n + "=" + Convert.ToString(key.GetValue(n), CultureInfo.InvariantCulture)));
            }
        }
    }
}
