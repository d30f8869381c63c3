using System;
using System.Threading;
using Keysight;

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    /// <summary>
    /// A reading of the interferometer: the travel of the target in metres (NaN when there is
    /// none) and whether it has settled.
    /// </summary>
    class InterferometerEventArgs : EventArgs
    {
        public InterferometerEventArgs(double range, bool settled)
        {
            Range = range;
            Settled = settled;
        }

        public double Range { get; }

        public bool Settled { get; }
    }

    /// <summary>
    /// The range-calibration interferometer (a Keysight laser through its LMK wrapper): connected
    /// for the automation host, told the air and the dead path, read as travel in metres since it
    /// was set up.
    /// </summary>
    class InterferometerController : IDisposable
    {
        /// <summary>
        /// Two readings this far apart (m) or closer count as settled.
        /// </summary>
        const double SettleTolerance = 1e-6;

        const int SettleIntervalMsec = 50;

        private KeysightLMK _laser;

        public bool Connected { get; private set; }

        public string Host { get; private set; }

        public double Temperature { get; private set; }

        public double Pressure { get; private set; }

        public double Humidity { get; private set; }

        public double Deadpath { get; private set; }

        public void Connect(string host)
        {
            Disconnect();
            Host = host;
            _laser = new KeysightLMK();
            Connected = _laser.connect(0f);
        }

        /// <summary>
        /// Air temperature, pressure and humidity for the record; the dead path (m) goes to the
        /// laser, which starts its travel at zero again.
        /// </summary>
        public void SetEnvironment(double temperature, double pressure, double humidity, double deadpath)
        {
            Temperature = temperature;
            Pressure = pressure;
            Humidity = humidity;
            Deadpath = deadpath;
            if (Connected)
            {
                Connected = _laser.connect((float)(deadpath * 1000.0));
            }
        }

        /// <summary>
        /// The travel in metres, NaN when the laser gives no good reading; settled when a second
        /// reading a moment later agrees.
        /// </summary>
        public double GetRange(out bool settled)
        {
            settled = false;
            double first = Read();
            if (double.IsNaN(first))
            {
                return double.NaN;
            }

            Thread.Sleep(SettleIntervalMsec);
            double second = Read();
            if (double.IsNaN(second))
            {
                return double.NaN;
            }

            settled = Math.Abs(second - first) <= SettleTolerance;
            return second;
        }

        private double Read()
        {
            if (!Connected)
            {
                return double.NaN;
            }

            MeasureData data = _laser.measure(true);
            if (data == null || data.getStatus() != MeasureData.LaserStatus.LASER_STATUS_OK)
            {
                return double.NaN;
            }

            return data.getDistance() / 1000.0;
        }

        public void Disconnect()
        {
            if (_laser != null)
            {
                _laser.disconnect();
                _laser = null;
            }

            Connected = false;
        }

        public void Dispose()
        {
            Disconnect();
        }
    }
}
