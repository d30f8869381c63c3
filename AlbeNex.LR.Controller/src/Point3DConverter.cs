/*
 * Edits the X, Y and Z coordinates of a point shown through a property descriptor, converting
 * between the point's stored units and the display's user units. Both directions ignore the point
 * held by the property itself. They read the whole point from context.Instance, which must
 * implement IPointConverter, and pick the coordinate by the property descriptor's name.
 * ConvertFrom writes the full updated point back to that instance. Unit rules and text formatting
 * come from the shared DisplayFormat.TheInstance.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Controller
{
  /// <summary>
  /// Provides a unified way of converting types of values to and from other types for
  /// point in the Cartesian system of coordinates.
  /// </summary>
  internal class Point3DConverter : TypeConverter
  {
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context,
      CultureInfo culture, object value, Type destinationType)
    {
      // Only a double bound for a string is handled here; any other pair goes to the base
      // converter.
      if (destinationType == typeof(string) && value is double)
      {
        // The incoming value is only a fallback: it is formatted unchanged when the property name
        // is not X, Y or Z.
        double result = (double)value;
        AsiPoint3D controlPoint = (context.Instance as IPointConverter).ConverterPoint;
        DisplayFormat format = DisplayFormat.TheInstance;
        // The stored point is converted as a whole, so the chosen coordinate is shown in user
        // units.
        controlPoint = format.PointUnitsToUserUnits(controlPoint);
        if (context.PropertyDescriptor.Name == "X")
        {
          result = controlPoint.X;
        }
        if (context.PropertyDescriptor.Name == "Y")
        {
          result = controlPoint.Y;
        }
        if (context.PropertyDescriptor.Name == "Z")
        {
          result = controlPoint.Z;
        }
        return format.FormatLinearToString(result);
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
          // Parsing follows the caller's culture, so under a culture whose decimal separator is a
          // comma, "1,5" reads as 1.5.
          double result = double.Parse((string)value, culture.NumberFormat);
          IPointConverter controlProgram =
            context.Instance as IPointConverter;
          AsiPoint3D point = controlProgram.ConverterPoint;
          DisplayFormat format = DisplayFormat.TheInstance;
          // The new coordinate is set on the point in user units, then the whole point is
          // converted back. The other two coordinates therefore pass through both conversions.
          point = format.PointUnitsToUserUnits(point);
          if (context.PropertyDescriptor.Name == "X")
          {
            point.X = result;
            point = format.UserUnitsToPointUnits(point);
            controlProgram.ConverterPoint = point;
            // The result is the new coordinate in stored units, read after converting back.
            return point.X;
          }
          if (context.PropertyDescriptor.Name == "Y")
          {
            point.Y = result;
            point = format.UserUnitsToPointUnits(point);
            controlProgram.ConverterPoint = point;
            return point.Y;
          }
          if (context.PropertyDescriptor.Name == "Z")
          {
            point.Z = result;
            point = format.UserUnitsToPointUnits(point);
            controlProgram.ConverterPoint = point;
            return point.Z;
          }
        }
        catch
        {
          // Any exception in the try surfaces as this ArgumentException, not only a parse failure,
          // for example a context instance that is not an IPointConverter.
          throw new ArgumentException("Can not convert '" + (string)value + "' to type double");
        }
      }
      // Non-string values reach here, and so do strings for a property not named X, Y or Z.
      return base.ConvertFrom(context, culture, value);
    }
  }  
}
