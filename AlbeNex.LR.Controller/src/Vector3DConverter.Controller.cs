/*
 * Lets a property grid show and edit the I, J and K components of a vector held by an object
 * implementing IVectorConverter, in the user's display units. ConvertTo ignores the incoming
 * double where it can: it reads the whole vector from the edited object, converts it to user units
 * and formats the component named by the property. ConvertFrom parses typed text, places it into
 * the user-unit vector, converts back to vector units and writes the whole vector to the object.
 * Both depend on the shared DisplayFormat instance for unit conversion and formatting.
 */
using System;
using System.Linq;
using AlbeNex.LR.MathLib;
using System.ComponentModel;
using System.Globalization;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller
{
    /// <summary>
    /// This class generates a Custom Converter for the double returned by the
    /// vector classes. It uses the DisplayFormat class for the formatting.
    /// </summary>
    internal class Vector3DConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // The base converter already accepts string as a destination, so no override logic is
            // needed.
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // convert value to string
            if (destinationType == typeof(string) && value is double)
            {
                // This incoming value is shown only when the property name is not I, J or K.
                double dValue = (double)value;
                // get the vector from the source object
                AsiVector3D v = (context.Instance as IVectorConverter).ConverterVector;
                DisplayFormat DispFormat = DisplayFormat.TheInstance;
                // The component is taken after converting the whole vector, so it appears in user
                // units rather than stored units.
                v = DispFormat.VectorUnitsToUserUnits(v);
                if (context.PropertyDescriptor.Name == "I")
                {
                    dValue = v.I;
                }
                else if (context.PropertyDescriptor.Name == "J")
                {
                    dValue = v.J;
                }
                else if (context.PropertyDescriptor.Name == "K")
                {
                    dValue = v.K;
                }
                return DispFormat.FormatVectorToString(dValue);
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
                    // Parsing follows the given culture, so "1,5" reads as 1.5 under a
                    // comma-decimal culture.
                    double dValue = double.Parse((string)value, culture.NumberFormat);
                    // get the vector from our interface
                    IVectorConverter vectorInterface = (context.Instance as IVectorConverter);
                    AsiVector3D v = vectorInterface.ConverterVector;
                    DisplayFormat DispFormat = DisplayFormat.TheInstance;
                    // Converting first lets the typed value replace a component in the units the
                    // user sees.
                    v = DispFormat.VectorUnitsToUserUnits(v);
                    if (context.PropertyDescriptor.Name == "I")
                    {
                        v.I = dValue;
                        // The whole vector is stored back, and the returned component is in vector
                        // units, matching what the property holds.
                        v = DispFormat.UserUnitsToVectorUnits(v);
                        vectorInterface.ConverterVector = v;
                        return v.I;
                    }
                    else if (context.PropertyDescriptor.Name == "J")
                    {
                        v.J = dValue;
                        v = DispFormat.UserUnitsToVectorUnits(v);
                        vectorInterface.ConverterVector = v;
                        return v.J;
                    }
                    else if (context.PropertyDescriptor.Name == "K")
                    {
                        v.K = dValue;
                        v = DispFormat.UserUnitsToVectorUnits(v);
                        vectorInterface.ConverterVector = v;
                        return v.K;
                    }
                }
                catch
                {
                    // Any failure in the block, including a parse error or missing interface,
                    // surfaces as this ArgumentException.
                    throw new System.ArgumentException("Can not convert '" + (string)value + "' to type double");
                }
            }
            // Values that are not strings are left to the base converter.
            return base.ConvertFrom(context, culture, value);
        }
    }
}
