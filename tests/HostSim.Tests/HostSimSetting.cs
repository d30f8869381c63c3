using System;
using AlbeNex.LR.HostSimRemoteControl;

namespace HostSim.Tests
{
    /// <summary>Sets a HostSim registry value for a test and puts the previous one back.</summary>
    internal sealed class HostSimSetting : IDisposable
    {
        private readonly string _name;
        private readonly object _previous;

        public HostSimSetting(string name, string value)
        {
            _name = name;
            _previous = HostSimRegistry.GetRegValue(name);
            HostSimRegistry.SetRegValueStr(name, value);
        }

        public void Dispose()
        {
            if (_previous == null) HostSimRegistry.DeleteRegValue(_name);
            else HostSimRegistry.SetRegValue(_name, _previous);
        }
    }
}
