using System;
using System.Globalization;
using System.IO;
using System.Text;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core5;

namespace AlbeNex.LR.Comm5
{
    /// <summary>
    /// The session's environment log: on each timer tick the most recent environment reading of
    /// the connected LR is appended as one comma separated line to
    /// EnvironmentStateLog_&lt;host&gt;.txt in the host's main log folder. A new (or emptied) file
    /// first gets a header naming the host and the columns. Reset forgets the host, so the next
    /// line goes to the file of the host connected then.
    /// </summary>
    internal class EnvironmentLog
    {
        private const string c_strBaseName = "EnvironmentStateLog_";

        private static readonly string[] s_columns =
        {
            "Time", "AirPressure", "TemperatureAir", "TemperatureHead", "TemperatureLOOven", "Humidity",
            "InclinationPitch", "InclinationRoll", "TemperatureOuterOven", "IRLaserPD", "FiberLaserCurrent",
            "IRLaserCurrent", "IRLaserTEC", "InnerOvenTEC", "OuterOvenTEC", "FiberLaserPD"
        };

        private readonly Session _session;
        private string _hostName;

        public EnvironmentLog(Session session)
        {
            _session = session;
        }

        private string HostName
        {
            get
            {
                if (_hostName == null)
                    _hostName = _session.HostName;
                return _hostName;
            }
        }

        public string EnvLogName
        {
            get { return Path.Combine(LRLogFiles.MainLogFolder(HostName), c_strBaseName + HostName + ".txt"); }
        }

        /// <summary>Writes the header when the log file does not exist yet or is empty.</summary>
        public void Initialize()
        {
            try
            {
                string name = EnvLogName;
                if (File.Exists(name) && new FileInfo(name).Length > 0)
                    return;
                using (StreamWriter sw = new StreamWriter(name, true, Encoding.ASCII))
                {
                    sw.WriteLine(string.Format("Environmental Data for: {0}", HostName));
                    sw.WriteLine(string.Join(",", s_columns));
                }
            }
            catch (Exception e)
            {
                MError.Dismiss("Error opening environment log file", e);
            }
        }

        /// <summary>Forgets the host; the next line names the file again.</summary>
        public void Reset()
        {
            _hostName = null;
        }

        /// <summary>Appends the session's most recent environment reading, if there is one.</summary>
        public void LogEnvironmentData()
        {
            ITxnClrEnvironment env = _session.MostRecentEnvironment;
            if (env == null)
                return;
            try
            {
                Initialize();
                double[] values =
                {
                    env.AirPressure, env.TemperatureAir, env.TemperatureHead, env.TemperatureLOOven, env.Humidity,
                    env.InclinationPitch, env.InclinationRoll, env.TemperatureOuterOven, env.IRLaserPD,
                    env.FiberLaserCurrent, env.IRLaserCurrent, env.IRLaserTEC, env.InnerOvenTEC, env.OuterOvenTEC,
                    env.FiberLaserPD
                };
                StringBuilder sb = new StringBuilder(_session.TimeMostRecentEnvironment.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                foreach (double v in values)
                    sb.Append(',').Append(v.ToString("R", CultureInfo.InvariantCulture));
                using (StreamWriter sw = new StreamWriter(EnvLogName, true, Encoding.ASCII))
                    sw.WriteLine(sb.ToString());
            }
            catch (Exception e)
            {
                MError.Dismiss("Error writing environmental log line", e);
            }
        }
    }
}
