/*
 * Holds one axis's ten servo tuning values, loads them from and writes them to a sectioned
 * configuration store, and copies, compares, clamps and prints them. MotionControlParameters fixes
 * the contract, and MEIParameters implements it with ten int properties. Import and export share
 * one key scheme: a per-axis section, with keys built from an axis prefix plus an index from 0 to
 * 9. The index order ties each key to one property, so both methods must keep the same order.
 * Export first clamps every value in place to the signed 16-bit range, so the object itself
 * changes when it is saved.
 */
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.ToolkitUI6.Properties;
using System;
using System.ComponentModel;
using System.Globalization;

namespace AlbeNex.LR.ToolkitUI6.InField_Diagnostics.External_Tuning
{
    /// <summary>
    /// Contract for a set of axis tuning values: read them from and write them to a configuration
    /// store for one axis, compare with and copy into another set of the same kind, clamp to
    /// limits, and render as text.
    /// </summary>
    abstract class MotionControlParameters
    {
        public abstract void ImportParameters(ICfgGeneric cfgScanParms, AxisType axis);
        public abstract void ExportParameters(ref ICfgGeneric cfgScanParms, AxisType axis);
        public abstract bool CompareParameters(Object pid);
        public abstract void TransferParameters(Object target);
        public abstract void ValidateParameters();
        public abstract override string ToString();
    }

    class MEIParameters : MotionControlParameters
    {
        /// <summary>
        /// Backing fields for the ten tuning values; the shown code reads and writes them only
        /// through their properties, and the property order matches key indexes 0 to 9 used by
        /// import and export.
        /// </summary>
        private int _proportional;
        private int _integration;
        private int _derivative;
        private int _accelerationFeedForward;
        private int _velocityFeedForward;
        private int _integrationLimit;
        private int _offset;
        private int _dacLimit;
        private int _shift;
        private int _frictionFeedForward;

        /// <summary>
        /// Only P, I, D and Aff carry Browsable(true), so a property grid shows just these four;
        /// the other six are hidden there but are still imported, exported, compared and copied.
        /// </summary>
        [Category("Tuning Parameters"), Description("Determines the overall response based on the position error."), Browsable(true)]
        public int P
        {
            get { return this._proportional; }
            set { this._proportional = value; }
        }

        [Category("Tuning Parameters"), Description("Helps the system overcome static position errors based on summation of position error as a funciton of time."), Browsable(true)]
        public int I
        {
            get { return this._integration; }
            set { this._integration = value; }
        }

        [Category("Tuning Parameters"), Description("Provides damping and stability based on the rate of change of the position error."), Browsable(true)]
        public int D
        {
            get { return this._derivative; }
            set { this._derivative = value; }
        }

        [Category("Tuning Parameters"), Description("Changes output signal based on acceleration rate."), Browsable(true)]
        public int Aff
        {
            get { return this._accelerationFeedForward; }
            set { this._accelerationFeedForward = value; }
        }

        [Category("Tuning Parameters"), Description("Changes output signal based on command velocity. [typically used for velocity controlled servos and closed loop step motors]"), Browsable(false)]
        public int Vff
        {
            get { return this._velocityFeedForward; }
            set { this._velocityFeedForward = value; }
        }

        [Category("Tuning Parameters"), Description("Limits integrator, preventing buildup of large position error summations."), Browsable(false)]
        public int ILimit
        {
            get { return this._integrationLimit; }
            set { this._integrationLimit = value; }
        }

        [Category("Tuning Parameters"), Description("Adds/Subtracts a fixed value to output signal. [always zero]"), Browsable(false)]
        public int Offset
        {
            get { return this._offset; }
            set { this._offset = value; }
        }

        [Category("Tuning Parameters"), Description("Sets the maximum output of the DAC. [Always set to max]"), Browsable(false)]
        public int DACLimit
        {
            get { return this._dacLimit; }
            set { this._dacLimit = value; }
        }

        [Category("Tuning Parameters"), Description("Scales the output signal to adjust resolution."), Browsable(false)]
        public int Shift
        {
            get { return this._shift; }
            set { this._shift = value; }
        }

        [Category("Tuning Parameters"), Description("Adds a constant value to the output signal when velocity is non-zero. [typically used for torque-controlled motors]"), Browsable(false)]
        public int Fff
        {
            get { return this._frictionFeedForward; }
            set { this._frictionFeedForward = value; }
        }

        /// <summary>
        /// Reads the ten values for one axis, e.g. Elevation reads keys El0 to El9 from section
        /// Control_Parameters_EL, with El0 going to P and El9 to Fff.
        /// </summary>
        public override void ImportParameters(ICfgGeneric cfgScanParms, AxisType axis)
        {
            // Get parameter names, based on tuning axis
            string paramSection = "";
            string[] paramName = new string[10];
            switch (axis)
            {
                case AxisType.Azimuth:
                    paramSection = "Control_Parameters_AZ";
                    // Key names are the prefix followed by the index, e.g. Az0 to Az9; this switch
                    // is repeated in ExportParameters and the two must stay identical or saved
                    // values will not load back.
                    for (int i = 0; i < 10; i++)
                        paramName[i] = "Az" + i.ToString();
                    break;
                case AxisType.Elevation:
                    paramSection = "Control_Parameters_EL";
                    for (int i = 0; i < 10; i++)
                        paramName[i] = "El" + i.ToString();
                    break;
                case AxisType.LaserFocus:
                    paramSection = "Control_Parameters_Focus";
                    for (int i = 0; i < 10; i++)
                        paramName[i] = "Focus" + i.ToString();
                    break;
            }
            try
            {
                // Each value is parsed as a double with the invariant culture, so text like 12.7
                // reads the same on any machine locale, then cast to int, which truncates toward
                // zero: 12.7 becomes 12 and -3.9 becomes -3. A parse failure skips the remaining
                // assignments, leaving the earlier properties already updated, and its message is
                // passed to MError.Throw.
                this.P = (int)double.Parse(cfgScanParms[paramSection, paramName[0]], System.Globalization.CultureInfo.InvariantCulture);
                this.I = (int)double.Parse(cfgScanParms[paramSection, paramName[1]], System.Globalization.CultureInfo.InvariantCulture);
                this.D = (int)double.Parse(cfgScanParms[paramSection, paramName[2]], System.Globalization.CultureInfo.InvariantCulture);
                this.Aff = (int)double.Parse(cfgScanParms[paramSection, paramName[3]], System.Globalization.CultureInfo.InvariantCulture);
                this.Vff = (int)double.Parse(cfgScanParms[paramSection, paramName[4]], System.Globalization.CultureInfo.InvariantCulture);
                this.ILimit = (int)double.Parse(cfgScanParms[paramSection, paramName[5]], System.Globalization.CultureInfo.InvariantCulture);
                this.Offset = (int)double.Parse(cfgScanParms[paramSection, paramName[6]], System.Globalization.CultureInfo.InvariantCulture);
                this.DACLimit = (int)double.Parse(cfgScanParms[paramSection, paramName[7]], System.Globalization.CultureInfo.InvariantCulture);
                this.Shift = (int)double.Parse(cfgScanParms[paramSection, paramName[8]], System.Globalization.CultureInfo.InvariantCulture);
                this.Fff = (int)double.Parse(cfgScanParms[paramSection, paramName[9]], System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                MError.Throw(ex.Message);
            }
        }
        
        /// <summary>
        /// Clamps via ValidateParameters and then writes the ten values for one axis as
        /// invariant-culture integer text, under the same section and key names that
        /// ImportParameters reads; the store is passed by ref, but only its indexer is used here.
        /// </summary>
        public override void ExportParameters(ref ICfgGeneric cfgScanParms, AxisType axis)
        {
            // Make sure all parameters export properly.
            ValidateParameters();

            // Get parameter names, based on tuning axis
            string paramSection = "";
            string[] paramName = new string[10];
            switch (axis)
            {
                case AxisType.Azimuth:
                    paramSection = "Control_Parameters_AZ";
                    for (int i = 0; i < 10; i++)
                        paramName[i] = "Az" + i.ToString();
                    break;
                case AxisType.Elevation:
                    paramSection = "Control_Parameters_EL";
                    for (int i = 0; i < 10; i++)
                        paramName[i] = "El" + i.ToString();
                    break;
                case AxisType.LaserFocus:
                    paramSection = "Control_Parameters_Focus";
                    for (int i = 0; i < 10; i++)
                        paramName[i] = "Focus" + i.ToString();
                    break;
            }
            try
            {
                // Index order must match ImportParameters, since a swapped index would load one
                // gain into another property on the next read without any error.
                cfgScanParms[paramSection, paramName[0]] = this.P.ToString(CultureInfo.InvariantCulture);
                cfgScanParms[paramSection, paramName[1]] = this.I.ToString(CultureInfo.InvariantCulture);
                cfgScanParms[paramSection, paramName[2]] = this.D.ToString(CultureInfo.InvariantCulture);
                cfgScanParms[paramSection, paramName[3]] = this.Aff.ToString(CultureInfo.InvariantCulture);
                cfgScanParms[paramSection, paramName[4]] = this.Vff.ToString(CultureInfo.InvariantCulture);
                cfgScanParms[paramSection, paramName[5]] = this.ILimit.ToString(CultureInfo.InvariantCulture);
                cfgScanParms[paramSection, paramName[6]] = this.Offset.ToString(CultureInfo.InvariantCulture);
                cfgScanParms[paramSection, paramName[7]] = this.DACLimit.ToString(CultureInfo.InvariantCulture);
                cfgScanParms[paramSection, paramName[8]] = this.Shift.ToString(CultureInfo.InvariantCulture);
                cfgScanParms[paramSection, paramName[9]] = this.Fff.ToString(CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                MError.Throw(ex.Message);
            }
        }

        /// <summary>
        /// Returns true only when pid is exactly an MEIParameters, not a subclass, since GetType is
        /// tested for equality, and all ten values match; any other type gives false rather than an
        /// error.
        /// </summary>
        public override bool CompareParameters(object pid)
        {
            if (pid.GetType() != typeof(MEIParameters))
                return false;

            bool result = (this.P == ((MEIParameters)pid).P) &&
                (this.I == ((MEIParameters)pid).I) &&
                (this.D == ((MEIParameters)pid).D) &&
                (this.Aff == ((MEIParameters)pid).Aff) &&
                (this.Vff == ((MEIParameters)pid).Vff) &&
                (this.ILimit == ((MEIParameters)pid).ILimit) &&
                (this.Offset == ((MEIParameters)pid).Offset) &&
                (this.DACLimit == ((MEIParameters)pid).DACLimit) &&
                (this.Shift == ((MEIParameters)pid).Shift) &&
                (this.Fff == ((MEIParameters)pid).Fff);

            return result;
        }

        /// <summary>
        /// Copies all ten values from this set into target, overwriting what it held; target must
        /// be exactly an MEIParameters, otherwise MError.Throw gets the TransferError resource text
        /// and nothing is copied.
        /// </summary>
        public override void TransferParameters(Object target)
        {
            if (target.GetType() != typeof(MEIParameters))
            {
                MError.Throw(Resources.TransferError);
                return;
            }
            ((MEIParameters)target).P = this.P;
            ((MEIParameters)target).I = this.I;
            ((MEIParameters)target).D = this.D;
            ((MEIParameters)target).Aff = this.Aff;
            ((MEIParameters)target).Vff = this.Vff;
            ((MEIParameters)target).ILimit = this.ILimit;
            ((MEIParameters)target).Offset = this.Offset;
            ((MEIParameters)target).DACLimit = this.DACLimit;
            ((MEIParameters)target).Shift = this.Shift;
            ((MEIParameters)target).Fff = this.Fff;
        }

        public override void ValidateParameters()
        {
            // Clamps each value in place to the signed 16-bit range, e.g. a P of 40000 becomes
            // 32767 and -50000 becomes -32768, while values already in range stay unchanged.
            // Because min is below max, at most one of the two checks per property changes its
            // value.
            int min = -32768, max = 32767; // range limit on servo axes
            this.P = this.P > max ? max : this.P;
            this.P = this.P < min ? min : this.P;
            this.I = this.I > max ? max : this.I;
            this.I = this.I < min ? min : this.I;
            this.D = this.D > max ? max : this.D;
            this.D = this.D < min ? min : this.D;
            this.Aff = this.Aff > max ? max : this.Aff;
            this.Aff = this.Aff < min ? min : this.Aff;
            this.Vff = this.Vff > max ? max : this.Vff;
            this.Vff = this.Vff < min ? min : this.Vff;
            this.ILimit = this.ILimit > max ? max : this.ILimit;
            this.ILimit = this.ILimit < min ? min : this.ILimit;
            this.Offset = this.Offset > max ? max : this.Offset;
            this.Offset = this.Offset < min ? min : this.Offset;
            this.DACLimit = this.DACLimit > max ? max : this.DACLimit;
            this.DACLimit = this.DACLimit < min ? min : this.DACLimit;
            this.Shift = this.Shift > max ? max : this.Shift;
            this.Shift = this.Shift < min ? min : this.Shift;
            this.Fff = this.Fff > max ? max : this.Fff;
            this.Fff = this.Fff < min ? min : this.Fff;
        }

        public override string ToString()
        {
            // Produces one line such as
            // P=100,I=5,D=200,Aff=0,Vff=0,ILimit=0,Offset=0,DACLimit=32767,Shift=0,Fff=0,
            // formatting the numbers with the current culture.
            return string.Format("P={0},I={1},D={2},Aff={3},Vff={4},ILimit={5},Offset={6},DACLimit={7},Shift={8},Fff={9}",
                this.P, this.I, this.D, this.Aff, this.Vff, this.ILimit, this.Offset, this.DACLimit, this.Shift, this.Fff);
        }


    }
}
