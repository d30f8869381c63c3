/*
 * Edits the Rx, Ry and Rz angles of a rotation matrix through a property descriptor. The angles
 * are shown relative to the display coordinate system and in user angular units. The matrix is
 * read from context.Instance, which must implement IRotationConverter. It is re-expressed in the
 * display system by multiplying it with the transposed system matrix of DisplayFormat.TheInstance.
 * One angle is then read or replaced, chosen by the property descriptor's name. On edit, the
 * relative matrix is multiplied by the untransposed system matrix, and the result is stored back
 * on the instance.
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
  /// rotations in the Cartesian system of coordinates.
  /// </summary>
  internal class RotationConverter : TypeConverter
  {
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context,
      CultureInfo culture, object value, Type destinationType)
    {
      // Only a double bound for a string is handled; the passed angle is used only when the name
      // is not Rx, Ry or Rz.
      if (destinationType == typeof(string) && value is double)
      {
        double result = (double)value;
        AsiRotationMatrix rotMatrix = (context.Instance as IRotationConverter).ConverterMatrix;
        DisplayFormat format = DisplayFormat.TheInstance;
        // The transpose of a rotation matrix is its inverse. So this expresses the stored rotation
        // in the display coordinate system before any angle is read.
        rotMatrix = format.CoordinateSystem.Matrix.Transpose().Multiply(rotMatrix);
        if (context.PropertyDescriptor.Name == "Rx")
        {
          // The angle read from the relative matrix is in internal angular units and is converted
          // for display.
          result = format.AngularUnitsToUserUnits(rotMatrix.Rx);
        }
        if (context.PropertyDescriptor.Name == "Ry")
        {
          result = format.AngularUnitsToUserUnits(rotMatrix.Ry);
        }
        if (context.PropertyDescriptor.Name == "Rz")
        {
          result = format.AngularUnitsToUserUnits(rotMatrix.Rz);
        }
        return format.FormatAngleToString(result);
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
          // Parsing follows the caller's culture number format.
          double result = double.Parse((string)value, culture.NumberFormat);
          IRotationConverter transform =
            context.Instance as IRotationConverter;
          AsiRotationMatrix rotMatrix = transform.ConverterMatrix;
          DisplayFormat format = DisplayFormat.TheInstance;
           rotMatrix = format.CoordinateSystem.Matrix.Transpose().Multiply(rotMatrix);
          if (context.PropertyDescriptor.Name == "Rx")
          {
            // The parsed text is in user angular units and is converted to internal units before
            // it is set on the relative matrix.
            double SetValue = format.UserUnitsToAngularUnits(result);
            rotMatrix.Rx = SetValue;
            // Multiplying by the system matrix without transposing maps the edited relative
            // rotation back into the stored frame.
            transform.ConverterMatrix = format.CoordinateSystem.Matrix.Multiply(rotMatrix);
            // The return is the angle in internal units, read back from the relative matrix after
            // it was set.
            return rotMatrix.Rx;
          }
          if (context.PropertyDescriptor.Name == "Ry")
          {
            double SetValue = format.UserUnitsToAngularUnits(result);
            rotMatrix.Ry = SetValue;
            transform.ConverterMatrix = format.CoordinateSystem.Matrix.Multiply(rotMatrix);
            return rotMatrix.Ry;
          }
          if (context.PropertyDescriptor.Name == "Rz")
          {
            double SetValue = format.UserUnitsToAngularUnits(result);
            rotMatrix.Rz = SetValue;
            transform.ConverterMatrix = format.CoordinateSystem.Matrix.Multiply(rotMatrix);
            return rotMatrix.Rz;
          }
        }
        catch
        {
          // Any exception in the try becomes this ArgumentException, including a context instance
          // that is not an IRotationConverter.
          throw new ArgumentException("Can not convert '" + (string)value + "' to type double");
        }
      }
      // Non-string values reach here, and so do strings for a property not named Rx, Ry or Rz.
      return base.ConvertFrom(context, culture, value);
    }
  }  
}
