namespace AlbeNex.LR.API
{
    /// <summary>
    /// Default implementation of the robot quick calibration settings.
    /// </summary>
    internal class CLRRobotQuickCalSettings : ILRRobotQuickCalSettings
    {
        /// <summary>
        /// The backing field starts as ShinyTB, so a settings object that is never changed still
        /// names a target type.
        /// </summary>
        private LRRobotQuickCalTargetType m_targetType;

        /// <summary>
        /// Constructs settings using a shiny tooling ball target.
        /// </summary>
        public CLRRobotQuickCalSettings()
        {
            // This default matches the one used in InitializeRobotQuickCal when null settings are
            // passed in.
            m_targetType = LRRobotQuickCalTargetType.ShinyTB;
        }

        /// <summary>
        /// Gets or sets the type of target used for the calibration.
        /// </summary>
        public LRRobotQuickCalTargetType TargetType
        {
            get { return m_targetType; }
            set { m_targetType = value; }
        }
    }
}
