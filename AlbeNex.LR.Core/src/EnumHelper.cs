namespace AlbeNex.LR.Core
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// Helper class for enums
    /// </summary>
    internal static class EnumHelper
    {
        /// <summary>
        /// This method gets the description of the enum (const string description)
        /// </summary>
        /// <param name="value">this</param>
        /// <returns>description string</returns>
        public static string GetDescription(Enum value)
        {
            // The value must be a single named member. For a combined or unnamed value, ToString
            // gives no field name, GetField returns null and the call throws.
            string description = value.ToString();
            object[] fieldCustomAttributes = value.GetType().GetField(description).GetCustomAttributes(typeof(DescriptionAttribute), false);
            // A member without a DescriptionAttribute falls back to its name.
            if ((fieldCustomAttributes != null) && (fieldCustomAttributes.Length > 0))
            {
                description = ((DescriptionAttribute)fieldCustomAttributes[0]).Description;
            }

            return description;
        }

        /// <summary>
        /// Method uses reflection to convert an enum to a list of value-description
        /// </summary>
        /// <param name="type">enum type</param>
        /// <returns>list of values</returns>
        public static IList ToList(Type type)
        {
            // Each item is a KeyValuePair of the value and its description, in Enum.GetValues
            // order.
            var list = new ArrayList();
            foreach (var value in Enum.GetValues(type))
            {
                list.Add(new KeyValuePair<Enum, string>((Enum)value, GetDescription((Enum)value)));
            }

            return list;
        }
    }

    /// <summary>
    /// Custom enum description converter for editor UI
    /// </summary>
    internal class EnumDescriptionConverter : EnumConverter
    {
        /// <summary>
        /// The enum type is kept because every conversion looks up fields on it.
        /// </summary>
        private Type _enumType;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlbeNex.LR.Core.EnumDescriptionConverter"/> class.
        /// </summary>
        /// <param name="type">type of enum to convert</param>
        public EnumDescriptionConverter(Type type)
            : base(type)
        {
            this._enumType = type;
        }

        /// <summary>
        /// Tell the converter that this is a special type.
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="destType">destine type</param>
        /// <returns>true if type of sting</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return destType == typeof(string);
        }

        /// <summary>
        /// convertor to sting
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="culture">culture</param>
        /// <param name="value">enum to convert</param>
        /// <param name="destType">destine type</param>
        /// <returns>description of the enum</returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType)
        {
            // Enum.GetName returns null for a value with no member, and the field lookup then
            // throws. destType is not checked because CanConvertTo admits only string.
            DescriptionAttribute attributes = (DescriptionAttribute)Attribute.GetCustomAttribute(_enumType.GetField(Enum.GetName(_enumType, value)), typeof(DescriptionAttribute));
            if (attributes != null)
            {
                return attributes.Description;
            }

            return value.ToString();
        }

        /// <summary>
        /// Tell the converter that this is a special type.
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="srcType">source type</param>
        /// <returns>true if source type is string</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type srcType)
        {
            return srcType == typeof(string);
        }

        /// <summary>
        /// Convert the string back to an enum value
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="culture">culture</param>
        /// <param name="value">value to convert</param>
        /// <returns>enum</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Descriptions are matched before names, exactly and case-sensitively. When two
            // members share a description, the first field returned wins.
            foreach (var field in _enumType.GetFields())
            {
                DescriptionAttribute attributes = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));

                if (attributes != null)
                {
                    if ((string)value == attributes.Description)
                    {
                        return Enum.Parse(_enumType, field.Name);
                    }
                }
            }

            // Falls back to the member name. Enum.Parse also accepts a number or a comma list
            // here, and unmatched text throws ArgumentException.
            return Enum.Parse(_enumType, (string)value);
        }
    }
}
