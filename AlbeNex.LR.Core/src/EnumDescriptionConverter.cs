/*
 * Converts enum values to and from strings using each member's DescriptionAttribute text. When a
 * member has no description, it falls back to the member name. ConvertTo and ConvertFrom are
 * inverses as long as no two members share a description.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace AlbeNex.LR.Core
{

    class EnumDescriptionConverter : EnumConverter
    {

        private Type _enumType;

        public EnumDescriptionConverter(Type type)
            : base(type)
        {
            _enumType = type;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return destType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            // The value is turned into its member name to find the field. A value with no defined
            // name, such as a combined flag, gives a null name, and GetField then throws.
            FieldInfo fi = _enumType.GetField(Enum.GetName(_enumType, value));
            DescriptionAttribute dna = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));

            if (dna != null)
                return dna.Description;
            else
                return value.ToString();
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
        {
            return srcType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            foreach (FieldInfo fi in _enumType.GetFields())
            {
                DescriptionAttribute dna = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));
                // The first field whose description matches wins, so duplicate descriptions always
                // map to the earliest declared member.
                if ((dna != null) && ((string)value == dna.Description))
                    return Enum.Parse(_enumType, fi.Name);
            }

            // If no description matches, the text is parsed as a member name, and Enum.Parse
            // throws when that also fails.
            return Enum.Parse(_enumType, (string)value);
        }

    }

}
