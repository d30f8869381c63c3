using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Core
{
	/// <summary>
	/// Holds unit factors, precisions and the active coordinate transform, and raises
	/// DisplayFormatChanged when a setting really changes. TheInstance is one shared object, but
	/// the public constructor allows further independent instances.
	/// </summary>
	public sealed class DisplayFormat
	{
		#region Member data
		// predefined conversions - pressure
		public static readonly double CONVERSION_MBAR = 1.0;
		public static readonly double CONVERSION_MMHG = 0.75006;
		public static readonly double CONVERSION_INHG = 0.02953;
		public static readonly double CONVERSION_PA   = 100.0;
		// predefined conversions - linear
		public static readonly double CONVERSION_METERS = 1.0;
		public static readonly double CONVERSION_CENTIMETERS = 100;
		public static readonly double CONVERSION_MILLIMETERS = 1000;
		public static readonly double CONVERSION_MICRONS = 1000000;
		public static readonly double CONVERSION_FEET = 3.280839895;
		public static readonly double CONVERSION_INCHES = 39.37007874;
		public static readonly double CONVERSION_YARDS = 1.093613298;
		// predefined conversions - angular
		public static readonly double CONVERSION_RADIANS = 1.0;
		public static readonly double CONVERSION_DEGREES = 180/Math.PI;
		public static readonly double CONVERSION_MICRORADIANS = 1e6;
		/// <summary>
		/// Arcseconds per radian: 180/pi * 3600, about 206264.806.
		/// </summary>
		public static readonly double CONVERSION_ARCSECONDS = 2.0626480624709636E5;
		//  convert from meters to linear units
		private double _conversionFromLinearToUserUnits = 1.0;
		private double _conversionFromAngularToUserUnits = 1.0;
		private double _conversionFromPressureToUserUnits = 1.0;
		private int    _linearPrecision = 4;
		private int    _angularPrecision = 6;
		private int    _vectorPrecision = 6;
		private int    _temperaturePrecision = 2;
		private int    _pressurePrecision = 1;
		private string _strCustomLinearUnitsSuffix = "";
		private string _strCustomAngularUnitsSuffix = "";
		private TemperatureUnits _tempUnits = TemperatureUnits.Celsius;
		public static readonly string DMS_DECIMAL_FORMAT_STRING = "F1";

		/// <summary>
		/// May be set to null; the point and vector conversions then skip the transform and only
		/// scale.
		/// </summary>
		private AsiTransformationMatrix _activeTransform = new AsiTransformationMatrix();
		#endregion Member data

		public static readonly DisplayFormat TheInstance = new DisplayFormat();

		#region Events
		public event EventHandler<DisplayFormatChangedEventArgs> DisplayFormatChanged;
		#endregion Events

		#region Constructor(s) and finalizer
		public DisplayFormat()
		{
		}
		#endregion Constructor(s) and finalizer

		#region Properties to access / set the display format
		private bool ApproxEq(double r1, double r2)
		{
			// Absolute tolerance of 1e-6, so a custom factor within that distance of a predefined
			// one is reported as that predefined unit.
			return Math.Abs(r1 - r2) < 1e-6;
		}

		[Description("Current linear units"), Category("Linear")]
		public LinearUnits LinearUnits
		{
			get
			{
				// Order matters only if two factors ever fall within the tolerance of each other;
				// any factor matching none gives Custom.
				if (ApproxEq(LinearConversionToUserUnits, CONVERSION_METERS))		return LinearUnits.Meters;
				if (ApproxEq(LinearConversionToUserUnits, CONVERSION_CENTIMETERS))	return LinearUnits.Centimeters;
				if (ApproxEq(LinearConversionToUserUnits, CONVERSION_MILLIMETERS))	return LinearUnits.Millimeters;
				if (ApproxEq(LinearConversionToUserUnits, CONVERSION_MICRONS))		return LinearUnits.Microns;
				if (ApproxEq(LinearConversionToUserUnits, CONVERSION_FEET))			return LinearUnits.Feet;
				if (ApproxEq(LinearConversionToUserUnits, CONVERSION_INCHES))		return LinearUnits.Inches;
				if (ApproxEq(LinearConversionToUserUnits, CONVERSION_YARDS))		return LinearUnits.Yards;
				return LinearUnits.Custom;
			}

			set
			{
				// Setting the unit already in effect does nothing and fires no event. Custom has
				// no case, so assigning it leaves the factor unchanged.
				if (value == LinearUnits)		return;
				switch (value)
				{
					case LinearUnits.Meters:		LinearConversionToUserUnits = CONVERSION_METERS; break;
					case LinearUnits.Centimeters:	LinearConversionToUserUnits = CONVERSION_CENTIMETERS; break;
					case LinearUnits.Millimeters:	LinearConversionToUserUnits = CONVERSION_MILLIMETERS; break;
					case LinearUnits.Microns:		LinearConversionToUserUnits = CONVERSION_MICRONS; break;
					case LinearUnits.Feet:			LinearConversionToUserUnits = CONVERSION_FEET; break;
					case LinearUnits.Inches:		LinearConversionToUserUnits = CONVERSION_INCHES; break;
					case LinearUnits.Yards:			LinearConversionToUserUnits = CONVERSION_YARDS; break;
				}
			}
		}

		[Description("Scaling factor from meters to the current linear units (i.e. millimeters = 1000)"), Category("Linear")]
		public double LinearConversionToUserUnits
		{
			get
			{
				return _conversionFromLinearToUserUnits;
			}
			set
			{
				// A zero factor is ignored, which keeps the divisions in the user-to-internal
				// conversions from dividing by zero. Negative or NaN values are not rejected.
				if (value != _conversionFromLinearToUserUnits && value != 0.0)
				{
					_conversionFromLinearToUserUnits = value;
					FireEvent(DisplayFormatChangedAction.LinearConversionChanged);
				}
			}
		}

		[Browsable(false)]
		public AsiTransformationMatrix CoordinateSystem
		{
			get
			{
				return _activeTransform;
			}
			set
			{
				_activeTransform = value;
			}
		}

		/// <summary>
		/// Given a point in point units (m), transform its coordinate system to User coordinates and
		/// convert to User units
		/// </summary>
		/// <param name="point">A point in point units</param>
		/// <returns>The Transformed Point in User Units</returns>
		public AsiPoint3D PointUnitsToUserUnits(AsiPoint3D point)
		{
			// The transform is applied first, in meters, and the scale afterwards, so the
			// translation is never scaled into user units.
			AsiPoint3D p = CoordinateSystem != null ? CoordinateSystem.InverseMultiply(point) : point;

			p.X *= _conversionFromLinearToUserUnits;
			p.Y *= _conversionFromLinearToUserUnits;
			p.Z *= _conversionFromLinearToUserUnits;

			return p;
		}

		/// <summary>
		/// Given a numeric value in UserUnits and point units, convert from User units to Point Units (m)
		/// and transform the coordinate system into point units
		/// </summary>
		/// <param name="userUnit">A point in User Units</param>
		/// <returns>The Transformed Point in Point Units (meters)</returns>
		public AsiPoint3D UserUnitsToPointUnits(AsiPoint3D userUnit)
		{
			// The reverse order: user units are first brought back to meters, then the transform
			// is applied. For example, 2540 mm with a factor of 1000 becomes 2.54 m before the
			// transform.
			userUnit /= _conversionFromLinearToUserUnits;
			return ((CoordinateSystem != null) ? CoordinateSystem.Multiply(userUnit) : userUnit);
		}

		/// <summary>
		/// Vectors are only transformed by the rotation components of the transform
		/// (no translation).
		/// Internally all vectors should be kept in vector units
		/// Conversions to user coordinates are done for display only
		/// </summary>
		/// <param name="vector"></param>
		/// <returns></returns>
		public AsiVector3D VectorUnitsToUserUnits(AsiVector3D vector)
		{
			// Vectors are not scaled by the linear factor, only rotated.
			if (CoordinateSystem == null) return vector;
			// the inverse (transposed) rotation is used when going from natural to user coordinates
			return CoordinateSystem.Matrix.Transpose().Multiply(vector);
		}

		/// <summary>
		/// Inverse of function above
		/// </summary>
		/// <param name="userUnit"></param>
		/// <returns></returns>
		public AsiVector3D UserUnitsToVectorUnits(AsiVector3D userUnit)
		{
			if (CoordinateSystem == null) return userUnit;
			// The forward rotation undoes the transpose applied in VectorUnitsToUserUnits, because
			// a pure rotation matrix's transpose is its inverse.
			return CoordinateSystem.Matrix.Multiply(userUnit);
		}

		[Description("Current angular units"), Category("Angular")]
		public AngularUnits AngularUnits
		{
			get
			{
				// Same lookup as for linear units: the enum is derived from the stored factor
				// rather than stored itself.
				if (ApproxEq(AngularConversionToUserUnits, CONVERSION_RADIANS))		return AngularUnits.Radians;
				if (ApproxEq(AngularConversionToUserUnits, CONVERSION_DEGREES))		return AngularUnits.Degrees;
				if (ApproxEq(AngularConversionToUserUnits, CONVERSION_ARCSECONDS))	return AngularUnits.ArcSeconds;
				if (ApproxEq(AngularConversionToUserUnits, CONVERSION_MICRORADIANS))return AngularUnits.Microradians;
				return AngularUnits.Custom;
			}

			set
			{
				if (value == AngularUnits)		return;
				switch (value)
				{
					// CONVERSION_METERS is used here; its value of 1.0 equals CONVERSION_RADIANS.
					case AngularUnits.Radians:		AngularConversionToUserUnits = CONVERSION_METERS; break;
					case AngularUnits.Degrees:		AngularConversionToUserUnits = CONVERSION_DEGREES; break;
					case AngularUnits.Microradians:	AngularConversionToUserUnits = CONVERSION_MICRORADIANS; break;
					case AngularUnits.ArcSeconds:	AngularConversionToUserUnits = CONVERSION_ARCSECONDS; break;
				}
			}
		}

		[Description("Scaling factor from radians to the current angular units (i.e. degrees = 57.2957...)"), Category("Angular")]
		public double AngularConversionToUserUnits
		{
			get
			{
				return _conversionFromAngularToUserUnits;
			}
			set
			{
				// Zero is ignored for the same reason as the linear factor: it is used as a
				// divisor.
				if (value != _conversionFromAngularToUserUnits && value != 0.0)
				{
					_conversionFromAngularToUserUnits = value;
					FireEvent(DisplayFormatChangedAction.AngularConversionChanged);
				}
			}
		}

		[Description("Current temperature units"), Category("Temperature/Pressure")]
		public TemperatureUnits TemperatureUnits
		{
			get { return _tempUnits; }
			set
			{
				if (_tempUnits != value)
				{
					_tempUnits = value;
					FireEvent(DisplayFormatChangedAction.TemperatureUnitsChanged);
				}
			}
		}

		[Description("Current pressure units"), Category("Pressure")]
		public PressureUnits PressureUnits
		{
			get
			{
				// The factor is relative to mbar (mbar = 1.0), so 1013.25 mbar shows as about
				// 760.0 mmHg.
				if (ApproxEq(PressureConversionToUserUnits, CONVERSION_MMHG)) return PressureUnits.MmHg;
				if (ApproxEq(PressureConversionToUserUnits, CONVERSION_INHG)) return PressureUnits.InHg;
				if (ApproxEq(PressureConversionToUserUnits, CONVERSION_MBAR)) return PressureUnits.Mbar;
				if (ApproxEq(PressureConversionToUserUnits, CONVERSION_PA))   return PressureUnits.Pa;
				return PressureUnits.Custom;
			}

			set
			{
				if (value == PressureUnits)		return;
				switch (value)
				{
					case PressureUnits.MmHg:		PressureConversionToUserUnits = CONVERSION_MMHG; break;
					case PressureUnits.InHg:		PressureConversionToUserUnits = CONVERSION_INHG; break;
					case PressureUnits.Mbar:        PressureConversionToUserUnits = CONVERSION_MBAR; break;
					case PressureUnits.Pa:          PressureConversionToUserUnits = CONVERSION_PA; break;
				}
			}
		}

		[Description("Current pressure scaling factor from mmHg to current pressure units"), Category("Temperature/Pressure")]
		public double PressureConversionToUserUnits
		{
			get
			{
				return _conversionFromPressureToUserUnits;
			}
			set
			{
				// Zero is ignored because UserUnitsToPressureUnits divides by this factor.
				if (value != _conversionFromPressureToUserUnits && value != 0.0)
				{
					_conversionFromPressureToUserUnits = value;
					FireEvent(DisplayFormatChangedAction.PressureConversionChanged);
				}
			}
		}

		[Description("Number of decimal places to show for linear values"), Category("Linear")]
		public int LinearPrecision
		{
			get
			{
				return _linearPrecision;
			}
			set
			{
				// Precisions are not range-checked; a negative value produces an invalid "F"
				// format string when a value is formatted.
				if (_linearPrecision != value)
				{
					_linearPrecision = value;
					FireEvent(DisplayFormatChangedAction.LinearPrecisionChanged);
				}
			}
		}

		[Description("Number of decimal places to show for angular values"), Category("Angular")]
		public int AngularPrecision
		{
			get
			{
				return _angularPrecision;
			}
			set
			{
				if (_angularPrecision != value)
				{
					_angularPrecision = value;
					FireEvent(DisplayFormatChangedAction.AngularPrecisionChanged);
				}
			}
		}

		[Description("Number of decimal places to show for vector values"), Category("Linear")]
		public int VectorPrecision 
		{
			get
			{
				return _vectorPrecision;
			}
			set
			{
				if (_vectorPrecision != value)
				{
					_vectorPrecision = value;
					FireEvent(DisplayFormatChangedAction.VectorPrecisionChanged);
				}
			}
		}

		[Description("Number of decimal places to show for temperature values"), Category("Temperature/Pressure")]
		public int TemperaturePrecision
		{
			get
			{
				return _temperaturePrecision;
			}
			set
			{
				if (_temperaturePrecision != value)
				{
					_temperaturePrecision = value;
					FireEvent(DisplayFormatChangedAction.TemperaturePrecisionChanged);
				}
			}
		}

		[Description("Number of decimal places to show for pressure values"), Category("Temperature/Pressure")]
		public int PressurePrecision
		{
			get
			{
				return _pressurePrecision;
			}
			set
			{
				if (_pressurePrecision != value)
				{
					_pressurePrecision = value;
					FireEvent(DisplayFormatChangedAction.PressurePrecisionChanged);
				}
			}
		}
		#endregion Properties to access / set the display format

		#region Conversion routines to transform user numeric values into U.S. Laser Tracker units and back
		/// <summary>
		/// Convert from SI units to current linear units by multiplying by the current scaling factor
		/// </summary>
		/// <param name="linear">Value to convert (SI)</param>
		/// <returns>Value in current linear units</returns>
		public double LinearUnitsToUserUnits(double linear)
		{
			return linear*_conversionFromLinearToUserUnits;
		}

		/// <summary>
		/// Given a numeric value in UserUnits and meter units, convert from UserUnits to meters
		/// </summary>
		/// <param name="userUnit">Value in user units</param>
		/// <returns>Value in meters</returns>
		public double UserUnitsToLinearUnits(double userUnit)
		{
			return userUnit/_conversionFromLinearToUserUnits;
		}

		/// <summary>
		/// Convert from radians to current angular units by multiplying by the current scaling factor
		/// </summary>
		/// <param name="angular">The angle in radians</param>
		/// <returns>The angle in current angular units</returns>
		public double AngularUnitsToUserUnits(double angular)
		{
			return angular*_conversionFromAngularToUserUnits;
		}

		/// <summary>
		/// Given a numeric value in UserUnits and radian units, convert from UserUnits to radians
		/// </summary>
		/// <param name="userUnit">Value in user units</param>
		/// <returns>Value in SI units</returns>
		public double UserUnitsToAngularUnits(double userUnit)
		{
			return userUnit/_conversionFromAngularToUserUnits;
		}

		/// <summary>
		/// Convert from celsius to current temperature units
		/// </summary>
		/// <param name="temperature">The temperature (assumed Celsius)</param>
		/// <returns>The temperature in current temperature units</returns>
		public double TemperatureUnitsToUserUnits(double temperature)
		{
			switch (_tempUnits)
			{
				case TemperatureUnits.Fahrenheit:
					// Input is Celsius. For example, 20 C gives 20*9/5+32 = 68 F, and 20 C gives
					// 293.15 K.
					temperature = temperature * 9 / 5 + 32;
					break;

				case TemperatureUnits.Kelvin:
					temperature = temperature + 273.15;
					break;
			}
			return temperature;
		}

		/// <summary>
		/// Convert from current temperature units to celsius
		/// </summary>
		/// <param name="userUnit">Value in user units</param>
		/// <returns>Value in Celsius units</returns>
		public double UserUnitsToTemperatureUnits(double userUnit)
		{
			// An enum value not listed here returns the input unchanged, the same as Celsius.
			switch (_tempUnits)
			{
				case TemperatureUnits.Celsius:
					break;

				case TemperatureUnits.Fahrenheit:
					userUnit = (userUnit - 32) * 5 / 9;
					break;

				case TemperatureUnits.Kelvin:
					userUnit -= 273.15;
					break;
			}

			return userUnit;
		}

		/// <summary>
		/// Convert from internal pressure units to current pressure units by multiplying by the current scaling factor
		/// </summary>
		/// <param name="userUnit">The pressure in internal pressure units</param>
		/// <returns>The pressure in user units</returns>
		public double PressureUnitsToUserUnits(double userUnit)
		{
			return userUnit * _conversionFromPressureToUserUnits;
		}

		/// <summary>
		/// Given a numeric value in UserUnits, convert from UserUnits to internal pressure units
		/// </summary>
		/// <param name="userUnit">Value in user units</param>
		/// <returns>Value in internal pressure units</returns>
		public double UserUnitsToPressureUnits(double userUnit)
		{
			return userUnit / _conversionFromPressureToUserUnits;
		}
		#endregion Conversion routines

		/// <summary>
		/// Convert radians to a human readable string in Degrees'
		/// </summary>
		/// <param name="radians">Angle in radians units</param>
		/// <returns>Angle displayed in readable string</returns>
		public string AngleToDMString(double radians)
		{
			string s = "";
			// The sign is taken off before truncation, so -1.5 degrees gives "-1° 30.0'" rather
			// than mixing negative degrees with positive minutes.
			double degrees = radians * 180 / Math.PI;

			if (degrees < 0)
			{
				degrees = -degrees;
				s += "-";
			}

			int nDeg = (int)degrees;
			// The minutes are rounded by F1 without carrying into the degrees, so 59.96' shows as
			// "60.0'".
			double dMin = (degrees - nDeg) * 60;

			s += nDeg + "\u00B0 ";
			s += dMin.ToString(DMS_DECIMAL_FORMAT_STRING) + "'";

			return s;
		}

		/// <summary>
		/// Convert radians to a human readable string in Degrees:Minutes'Seconds
		/// </summary>
		/// <param name="radians">Angle in radians units</param>
		/// <returns>Angle displayed in readable string</returns>
		public string AngleToDMSString(double radians)
		{
			string s = "";
			double degrees = radians * 180 / Math.PI;

			if (degrees < 0)
			{
				degrees = -degrees;
				s += "-";
			}

			int nDeg = (int)degrees;
			double dMin  = (degrees - nDeg) * 60;
			int nMin = (int)dMin;
			// For example, 10.5125 degrees gives 10° 30' 45.0". Seconds that round to 60.0 are not
			// carried into the minutes.
			double dSec  = (dMin - nMin) * 60;

			s += nDeg + "\u00B0 ";
			s += nMin + "' ";
			s += dSec.ToString(DMS_DECIMAL_FORMAT_STRING) + "\"";

			return s;
		}
		#region Format Linear, Angle, Temperature, Pressure to Strings
		/// <summary>
		/// Format a linear value according to the current linear precision
		/// </summary>
		/// <param name="linear"></param>
		/// <returns></returns>
		public string FormatLinearToString(double linear)
		{
			string strFormat = "F";
			// Builds "F" plus the precision, for example "F4", which formats 1.23456 as "1.2346"
			// using the current culture's decimal separator.
			strFormat += _linearPrecision;

			return linear.ToString(strFormat);
		}

		/// <summary>
		/// Format a angle value according to the current angle precision
		/// </summary>
		/// <param name="angular">The angle in current angular units</param>
		/// <returns></returns>
		public string FormatAngleToString(double angular)
		{
			string strFormat = "F";
			strFormat += _angularPrecision;

			return angular.ToString(strFormat);
		}

		/// <summary>
		/// Format a vector value according to the current vector precision
		/// </summary>
		/// <param name="vector"></param>
		/// <returns></returns>
		public string FormatVectorToString(double vector)
		{
			string strFormat = "F";
			strFormat += _vectorPrecision;

			return vector.ToString(strFormat);

		}

		public string FormatTemperatureToString(double temperature)
		{
			string strFormat = "F";
			strFormat += _temperaturePrecision;

			return temperature.ToString(strFormat);

		}

		public string FormatPressureToString(double pressure)
		{
			string strFormat = "F";
			strFormat += _pressurePrecision;

			return pressure.ToString(strFormat);
		}
		#endregion

		#region Units suffixes
		[Description("Suffix applied to temperature values"), Category("Temperature/Pressure")]
		public string TemperatureUnitsSuffix
		{
			get
			{
				switch (TemperatureUnits)
				{
					case TemperatureUnits.Celsius:
						return "\u00B0 C";
					case TemperatureUnits.Fahrenheit:
						return "\u00B0 F";
					case TemperatureUnits.Kelvin:
						return " K";
				}

				return "";
			}
		}

		/// <summary>
		/// Returns the suffix to tack onto pressure values
		/// </summary>
		[Description("Suffix applied to pressure values"), Category("Temperature/Pressure")]
		public string PressureUnitsSuffix
		{
			get
			{
				// Exact equality is used here, unlike the ApproxEq used for the other suffixes, so
				// a pressure factor that differs from a predefined constant only slightly gives an
				// empty suffix.
				if (PressureConversionToUserUnits == CONVERSION_MMHG) return " mmHg";
				if (PressureConversionToUserUnits == CONVERSION_INHG) return " inHg";
				if (PressureConversionToUserUnits == CONVERSION_MBAR) return " mbar";
				if (PressureConversionToUserUnits == CONVERSION_PA) return " Pa";
				return "";
			}
		}

		/// <summary>
		/// Returns the suffix to tack onto linear values
		/// </summary>
		[Description("Suffix applied to pressure values"), Category("Linear")]
		public string LinearUnitsSuffix
		{
			get
			{
				// predefined values for linear units
				if (ApproxEq(LinearConversionToUserUnits, CONVERSION_METERS)) return " m";
				if (ApproxEq(LinearConversionToUserUnits, CONVERSION_CENTIMETERS)) return " cm";
				if (ApproxEq(LinearConversionToUserUnits, CONVERSION_MILLIMETERS)) return " mm";
				if (ApproxEq(LinearConversionToUserUnits, CONVERSION_MICRONS)) return " microns";
				if (ApproxEq(LinearConversionToUserUnits, CONVERSION_FEET)) return " ft";
				if (ApproxEq(LinearConversionToUserUnits, CONVERSION_INCHES)) return " in";
				if (ApproxEq(LinearConversionToUserUnits, CONVERSION_YARDS)) return " yards";

				// The custom suffix is used only when the factor matches no predefined linear
				// unit.
				return _strCustomLinearUnitsSuffix;
			}
		}

		/// Returns the suffix to tack onto angular values
		[Description("Suffix applied to angular values"), Category("Angular")]
		public string AngularUnitsSuffix
		{
			get
			{
				// predefined values for angular units
				if (ApproxEq(AngularConversionToUserUnits, CONVERSION_RADIANS)) return " rad";
				if (ApproxEq(AngularConversionToUserUnits, CONVERSION_DEGREES)) return " deg";
				if (ApproxEq(AngularConversionToUserUnits, CONVERSION_MICRORADIANS)) return " urad";
				if (ApproxEq(AngularConversionToUserUnits, CONVERSION_ARCSECONDS)) return " arcs";

				// _strCustomAngularUnitsSuffix has no setter here, so it stays "".
				return _strCustomAngularUnitsSuffix;
			}
		}

		public string CustomLinearUnitsSuffix
		{
			get { return _strCustomLinearUnitsSuffix; }
			set
			{
				if (_strCustomLinearUnitsSuffix != value)
				{
					_strCustomLinearUnitsSuffix = value;
					FireEvent(DisplayFormatChangedAction.CustomLinear);
				}
			}
		}
		#endregion

		/// <summary>
		/// A nice simple event firing method in case we want to change the style
		/// in the future (like upgrade to a non-static event)
		/// </summary>
		/// <param name="action"></param>
		private void FireEvent(DisplayFormatChangedAction action)
		{
			if (DisplayFormatChanged != null)
			{
				// Works on a snapshot of the invocation list, so unsubscribing a handler inside
				// the loop does not disturb the iteration.
				Delegate[] invocationList = DisplayFormatChanged.GetInvocationList();
				IEnumerator enumDelegates = invocationList.GetEnumerator();

				while (enumDelegates.MoveNext())
				{
					EventHandler<DisplayFormatChangedEventArgs> del =
						(EventHandler<DisplayFormatChangedEventArgs>)enumDelegates.Current;

					// Each handler gets its own try block, so one handler that throws does not
					// stop the others from being called.
					try
					{
						del(this, new DisplayFormatChangedEventArgs(action));
					}
					catch (Exception)
					{
						// a handler that throws is unsubscribed and gets no further messages
						DisplayFormatChanged -= del;
					}
				}
			}
		}

		#region Other public methods
		/// <summary>
		/// Reset to a nice, new clean object with all the default options
		/// </summary>
		public void Reset()
		{
			// Each setter fires its own event when the value changes, so a reset can raise several
			// notifications. The custom suffixes and the coordinate transform are left as they
			// are.
			LinearConversionToUserUnits = 1.0;
			AngularConversionToUserUnits = 1.0;
			PressureConversionToUserUnits = 1.0;
			TemperatureUnits = TemperatureUnits.Celsius;
			LinearPrecision = 4;
			AngularPrecision = 6;
			VectorPrecision = 6;
			PressurePrecision = 1;
			TemperaturePrecision = 2;
		}

		/// <summary>
		/// Clear out client event handler chain
		/// </summary>
		public void ClearChangedEventHandlers()
		{
			// Drops every subscriber at once; subscribers are not notified.
			DisplayFormatChanged = null;
		}

		/// <summary>
		/// Classic Celsius to Fahrenheit
		/// </summary>
		/// <param name="rC"></param>
		/// <returns></returns>
		public static double CelsiusToFahrenheit(double rC)
		{
			return rC * 9.0 / 5.0 + 32.0;
		}

		/// <summary>
		/// Classic Fahrenheit to Celsius
		/// </summary>
		/// <param name="rF"></param>
		/// <returns></returns>
		public static double FahrenheitToCelsius(double rF)
		{
			return (rF - 32.0) * 5.0 / 9.0;
		}

		#endregion
	}
}
