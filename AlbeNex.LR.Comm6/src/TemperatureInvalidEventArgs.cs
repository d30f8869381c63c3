using System;

namespace AlbeNex.LR.Comm6
{
    /// <summary>
    /// Event arguments for if the environment's temperature has
    /// changed.
    /// </summary>  
    internal class TemperatureInvalidEventArgs : EventArgs
    {
        /// <summary>
        /// Carries the temperature that failed a check and whether the connection may remain open.
        /// </summary>
        private double m_currentTemp;
        /// <summary>
        /// Current temperature of environment
        /// </summary>
        public double CurrentTemp
        {
            get { return m_currentTemp; }
            set { m_currentTemp = value; }
        }

        /// <summary>
        /// Reason scanner failed temperature check
        /// </summary>
        public string FailureReason = String.Empty;

        /// <summary>
        /// If the app can stay connected to the scanner
        /// </summary>
        public bool StayConnected = false;
        
    }
}
