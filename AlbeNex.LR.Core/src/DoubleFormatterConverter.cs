namespace AlbeNex.LR.Core
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    /// <summary>
    /// Custom double converter for editor UI, belive it or not string.format only works for some overloaded calls in
    /// property grid
    /// </summary>
    internal class DoubleFormatterConverter : TypeConverter
    {
        /// <summary>
        /// Shows the stored value multiplied by the factor and parses text back by dividing by it.
        /// </summary>
        private string _strFormat = "";
        private double _factor = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlbeNex.LR.Core.DoubleFormatterConverter"/> class.
        /// </summary>
        /// <param name="strFormat">string format</param>
        /// <param name="factor">factor</param>
        public DoubleFormatterConverter(string strFormat, double factor)
        {
            this._strFormat = strFormat;
            this._factor = factor;
        }

        /// <summary>
        /// Tell the converter that this is a special type.
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="destinationType">source type</param>
        /// <returns>true if source type is string</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// convertor to sting
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="culture">culture</param>
        /// <param name="value">enum to convert</param>
        /// <param name="destinationType">dest type</param>
        /// <returns>description of the enum</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is double)
            {
                // Example: factor 1000 and format "F1" show 0.0125 as "12.5". Formatting and
                // parsing both use the current culture, so the two directions agree.
                return ((double)value * this._factor).ToString(this._strFormat);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Tell the converter that this is a special type.
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="sourceType">source type</param>
        /// <returns>true if source type is string</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Convert the string back to an enum value
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="culture">culture</param>
        /// <param name="value">value to convert</param>
        /// <returns>enum</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                try
                {
                    // With factor 1000, "12.5" is stored as 0.0125. A zero factor yields infinity
                    // or NaN instead of an error.
                    return double.Parse((string)value) / this._factor;
                }
                catch
                {
                    // Format errors and overflow both surface as ArgumentException quoting the
                    // input text.
                    throw new ArgumentException("Can not convert '" + (string)value + "' to type double");
                }
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
