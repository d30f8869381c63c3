namespace AlbeNex.LR.Core
{
    using System;

    /// <summary>
    /// attribute to describe environent unit
    /// </summary>
    internal class EnvironmentUnitAttribute : Attribute
    {
        /// <summary>
        /// No AttributeUsage is given, so the defaults apply: any target, one instance per element,
        /// inherited.
        /// </summary>
        private ClrEnvironmentUnit _unit;

        /// <summary>
        /// Initializes a new instance of the <see cref="EnvironmentUnitAttribute"/> class.
        /// </summary>
        /// <param name="unit">environment unit</param>
        public EnvironmentUnitAttribute(ClrEnvironmentUnit unit)
        {
            this._unit = unit;
        }

        /// <summary>
        /// Gets environmental unit
        /// </summary>
        public ClrEnvironmentUnit Unit
        {
            get { return this._unit; }
        }
    }
}
