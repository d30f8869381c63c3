using System;
using System.ComponentModel;
using System.Globalization;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller
{
  /// <summary>
  /// Property-grid converter for an angle: the value is held in radians and shown
  /// and typed in the user's angular units.
  /// </summary>
  internal class AngleConverter : TypeConverter
  {
    public override object ConvertTo(ITypeDescriptorContext context,
      CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string) && value is double)
      {
        DisplayFormat format = DisplayFormat.TheInstance;
        return format.FormatAngleToString(format.AngularUnitsToUserUnits((double)value));
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      if (sourceType == typeof(string))
      {
        return true;
      }
      return base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (value is string)
      {
        try
        {
          double result = double.Parse((string)value, (culture ?? CultureInfo.CurrentCulture).NumberFormat);
          return DisplayFormat.TheInstance.UserUnitsToAngularUnits(result);
        }
        catch
        {
          throw new ArgumentException("Can not convert '" + (string)value + "' to type double");
        }
      }
      return base.ConvertFrom(context, culture, value);
    }
  }
}
