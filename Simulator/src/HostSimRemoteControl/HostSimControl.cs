namespace AlbeNex.LR.HostSimRemoteControl
{
    /// <summary>
    /// The simulated device's values that can be steered from outside while HostSim runs. Each is
    /// kept in the HostSim registry key (see <see cref="HostSimRegistry"/>), so a remote-control
    /// tool changes them by writing the value and the simulator reads the change.
    /// </summary>
    internal class HostSimControl
    {
        private static readonly HostSimControl s_instance = new HostSimControl();

        public static HostSimControl Instance
        {
            get { return s_instance; }
        }

        private HostSimControl()
        {
        }

        /// <summary>Current linearity reported by the device.</summary>
        public double Linearity
        {
            get { return HostSimRegistry.GetRegValueDouble("Linearity", 0.002, false); }
            set { HostSimRegistry.SetRegValueDouble("Linearity", value); }
        }

        /// <summary>
        /// When set, a change of the HostSim key sends the linearity update at once instead of
        /// waiting for the update timer.
        /// </summary>
        public bool SendNextLinearityNow
        {
            get { return HostSimRegistry.GetRegValueBool("SendNextLinearityNow", false); }
            set { HostSimRegistry.SetRegValue("SendNextLinearityNow", value ? 1 : 0); }
        }

        /// <summary>
        /// Values queued for the next measurement only: reading takes them and clears them from
        /// the key. A value not queued is NaN.
        /// </summary>
        public NextMeasurementValues NextMeasurement
        {
            get
            {
                lock (this)
                {
                    var next = new NextMeasurementValues
                    {
                        ToolingBallQuality = HostSimRegistry.GetRegValueDouble("NextToolingBallQuality", double.NaN, false)
                    };
                    HostSimRegistry.DeleteRegValue("NextToolingBallQuality");
                    return next;
                }
            }
        }

        internal class NextMeasurementValues
        {
            public double ToolingBallQuality = double.NaN;
        }
    }
}
