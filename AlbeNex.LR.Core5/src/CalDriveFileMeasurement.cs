using System;
using System.Globalization;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;

#if CORE6
namespace AlbeNex.LR.Core6
#else
namespace AlbeNex.LR.Core5
#endif
{
	internal class CalDriveFileMeasurement : ICalDriveFileMeasurement, ICloneable
	{
		/// <summary>
		/// Written as the Version attribute and compared in XmlDeserialize to decide which
		/// attributes exist.
		/// </summary>
		const int c_nVerNum = 4; // Increment this whenever you make any changes to the XML SERIALIZATION
		const double D2R = Math.PI / 180;
		const double PIo4 = Math.PI / 4;

		ICalDriveFile		_DriveFile;
		bool				_MeasurementComplete;
		string				_TargetName;
		TargetType			_TargetType;
		double				_Confidence;
	    AsiPoint3D			_Point = new AsiPoint3D();
	    AsiPoint3D			_PointNom = new AsiPoint3D();
		AzElRange			_AER = new AzElRange();
		double				_SearchRadius;
		double				_Temperature;
		/// <summary>
		/// A new measurement defaults to front site. Calibrate uses this flag to decide whether to
		/// mirror the angles.
		/// </summary>
		bool				_FrontSite = true;
		bool				_bDriftVerification;

		/// <summary>
		/// Stamped at construction. Parse and ParseFromRawData leave it unchanged, so a parsed
		/// record keeps its creation time.
		/// </summary>
		DateTime			_measurementTime = DateTime.Now;

		double				_B89MPE;
		double				_B89SignedError;

		double				_AirPressure;
		double				_TemperatureAir;
		double				_TemperatureHead;
		double				_TemperatureLOOven;
		double				_Humidity;
		double				_InclinationPitch;
		double				_InclinationRoll;
		double				_TemperatureOuterOven;
		double				_IRLaserPD;
		double				_FiberLaserCurrent;
		double				_IRLaserCurrent;
		double				_IRLaserTEC;
		double				_InnerOvenTEC;
		double				_OuterOvenTEC;
		double				_FiberLaserPD;

        #region Property Accessors
        public ICalDriveFile DriveFile
		{
			get { return _DriveFile; }
			set { _DriveFile = value; }
		}
		public bool			MeasurementComplete
		{
			get { return _MeasurementComplete; }
			set { _MeasurementComplete = value; }			
		}
		public string		TargetName
		{
			get { return _TargetName; }
			set { _TargetName = value; }			
		}
		public TargetType	TargetType
		{
			get { return _TargetType; }
			set { _TargetType = value; }			
		}
		public double		Confidence
		{
			get { return _Confidence; }
			set { _Confidence = value; }			
		}
		public AsiPoint3D		Point
		{
			get { return _Point; }
			set { _Point = value; }			
		}
		public AsiPoint3D		PointNom
		{
			get { return _PointNom; }
			set { _PointNom = value; }			
		}
		public AzElRange	AER
		{
			get { return _AER; }
			set { _AER = value; }			
		}
		public double		SearchRadius
		{
			get { return _SearchRadius; }
			set { _SearchRadius = value; }			
		}
		public double		Temperature
		{
			get { return _Temperature; }
			set { _Temperature = value; }			
		}
		public bool			FrontSite
		{
			get { return _FrontSite; }
			set { _FrontSite = value; }			
		}
		public double		B89MPE
		{
			get { return _B89MPE; }
			set { _B89MPE = value; }			
		}
		public double		B89SignedError
		{
			get { return _B89SignedError; }
			set { _B89SignedError = value; }			
		}
		public double		AirPressure
		{
			get { return _AirPressure; }
			set { _AirPressure = value; }			
		}
		public double		TemperatureAir
		{
			get { return _TemperatureAir; }
			set { _TemperatureAir = value; }			
		}
		public double		TemperatureHead
		{
			get { return _TemperatureHead; }
			set { _TemperatureHead = value; }			
		}
		public double		TemperatureLOOven
		{
			get { return _TemperatureLOOven; }
			set { _TemperatureLOOven = value; }			
		}
		public double		Humidity
		{
			get { return _Humidity; }
			set { _Humidity = value; }			
		}
		public double		InclinationPitch
		{
			get { return _InclinationPitch; }
			set { _InclinationPitch = value; }			
		}
		public double		InclinationRoll
		{
			get { return _InclinationRoll; }
			set { _InclinationRoll = value; }			
		}
		public double		TemperatureOuterOven
		{
			get { return _TemperatureOuterOven; }
			set { _TemperatureOuterOven = value; }			
		}
		public double		IRLaserPD
		{
			get { return _IRLaserPD; }
			set { _IRLaserPD = value; }			
		}
		public double		FiberLaserCurrent
		{
			get { return _FiberLaserCurrent; }
			set { _FiberLaserCurrent = value; }			
		}
		public double		IRLaserCurrent
		{
			get { return _IRLaserCurrent; }
			set { _IRLaserCurrent = value; }			
		}
		public double		IRLaserTEC
		{
			get { return _IRLaserTEC; }
			set { _IRLaserTEC = value; }			
		}
		public double		InnerOvenTEC
		{
			get { return _InnerOvenTEC; }
			set { _InnerOvenTEC = value; }			
		}
		public double		OuterOvenTEC
		{
			get { return _OuterOvenTEC; }
			set { _OuterOvenTEC = value; }			
		}
		public double		FiberLaserPD
		{
			get { return _FiberLaserPD; }
			set { _FiberLaserPD = value; }			
		}
		#endregion 
		
		#region Forwarded Property Accessors
		/// <summary>
		/// The forwarded accessors read and write through the Point, PointNom and AER objects. If
		/// one of those was assigned a shared instance, writes here change it for all holders.
		/// </summary>
		public double X
		{
			get { return Point.X; }
			set { Point.X = value; }			
		}
		public double Y
		{
			get { return Point.Y; }
			set { Point.Y = value; }			
		}
		public double Z
		{
			get { return Point.Z; }
			set { Point.Z = value; }			
		}
		public double Xnom
		{
			get { return PointNom.X; }
			set { PointNom.X = value; }			
		}
		public double Ynom
		{
			get { return PointNom.Y; }
			set { PointNom.Y = value; }			
		}
		public double Znom
		{
			get { return PointNom.Z; }
			set { PointNom.Z = value; }			
		}
		public double Range
		{
			get { return AER.Range; }
			set { AER.Range = value; }			
		}
		public double Az
		{
			get { return AER.Az; }
			set { AER.Az = value; }			
		}
		public double El
		{
			get { return AER.El; }
			set { AER.El = value; }			
		}
        public bool DriftVerification
        {
        	get
        	{
        		return _bDriftVerification;
        	}
        	set
        	{
        		_bDriftVerification = value;
        	}
        }
        public DateTime MeasurementTime
        {
        	get
        	{
        		return _measurementTime;
        	}
        	set
        	{
        		_measurementTime = value;
        	}
        }
		#endregion 
		
        public CalDriveFileMeasurement() {}
		
		/// <summary>
		/// Builds a measurement from one legacy session row. Parse throws unless both arrays have
		/// exactly 13 entries.
		/// </summary>
		public CalDriveFileMeasurement(ICalDriveFile df, string[] strs, List<string> arrColumns, double rLinearConversion)
		{
			DriveFile = df;
			Parse(strs, arrColumns, rLinearConversion);
		}

		public CalDriveFileMeasurement(ICalDriveFileMeasurement dfmIn)
		{
			CopyFrom(dfmIn);
		}

		/// <summary>
		/// Copies all fields from another measurement. The input must be a CalDriveFileMeasurement,
		/// because the cast below throws InvalidCastException for any other implementation.
		/// Coordinates go through the forwarded setters into this instance's own Point and AER
		/// objects. DriveFile is shared by reference.
		/// </summary>
		public void CopyFrom(ICalDriveFileMeasurement dfmIn)
		{
			DriveFile				= dfmIn.DriveFile;
			MeasurementComplete		= dfmIn.MeasurementComplete;
			TargetName				= dfmIn.TargetName;
			TargetType				= dfmIn.TargetType;
			Confidence				= dfmIn.Confidence;
			X						= dfmIn.X;
			Y						= dfmIn.Y;
			Z						= dfmIn.Z;
			Xnom					= dfmIn.Xnom;
			Ynom					= dfmIn.Ynom;
			Znom					= dfmIn.Znom;
			Range					= dfmIn.Range;
			Az						= dfmIn.Az;
			El						= dfmIn.El;
			SearchRadius			= dfmIn.SearchRadius;
			FrontSite				= dfmIn.FrontSite;

			Temperature				= dfmIn.Temperature;
			DriftVerification		= dfmIn.DriftVerification;
			CalDriveFileMeasurement measIn = (CalDriveFileMeasurement)dfmIn;
			// The time is read from the field because the interface path does not carry it.
			_measurementTime = measIn._measurementTime;

			B89MPE					= dfmIn.B89MPE;
			B89SignedError			= dfmIn.B89SignedError;

			AirPressure				= dfmIn.AirPressure;
			TemperatureAir			= dfmIn.TemperatureAir;
			TemperatureHead			= dfmIn.TemperatureHead;
			TemperatureLOOven		= dfmIn.TemperatureLOOven;
			Humidity				= dfmIn.Humidity;
			InclinationPitch		= dfmIn.InclinationPitch;
			InclinationRoll			= dfmIn.InclinationRoll;
			TemperatureOuterOven	= dfmIn.TemperatureOuterOven;
			IRLaserPD				= dfmIn.IRLaserPD;
			FiberLaserCurrent		= dfmIn.FiberLaserCurrent;
			IRLaserCurrent			= dfmIn.IRLaserCurrent;
			IRLaserTEC				= dfmIn.IRLaserTEC;
			InnerOvenTEC			= dfmIn.InnerOvenTEC;
			OuterOvenTEC			= dfmIn.OuterOvenTEC;
			FiberLaserPD			= dfmIn.FiberLaserPD;
		}


		#region Data Conversion and Interface Methods 
		
		// This is the old legacy method used to parse data from a CalDriveFile (CMMTest session file)
		// It still needs to be here for old session convertability.
		public void Parse(string[] strs, List<string> arrColumns, double rLinearConversion)
		{
			// Both the value row and the column-name row must have exactly 13 entries. Column
			// order comes from arrColumns. Names not listed in the switch are skipped, and a bad
			// number throws.
			if (strs.Length != 13 || arrColumns.Count != 13)
				throw new Exception();

			for (int i=0; i<13; i++)
			{
				switch (arrColumns[i])
				{
					case "TargetName":		TargetName = strs[i];										break;
					// The absolute value maps negative stored type codes onto the same TargetType.
					case "TargetType":		TargetType =	(TargetType)System.Math.Abs(Int32.Parse(strs[i]));		break;
					case "Confidence":		Confidence =	Double.Parse(strs[i], CultureInfo.InvariantCulture);	break;
					// Linear values are scaled by rLinearConversion into the working unit. Az and
					// El are stored in degrees and become radians.
					case "X":				X =				Double.Parse(strs[i], CultureInfo.InvariantCulture) * rLinearConversion;		break;
					case "Y":				Y =				Double.Parse(strs[i], CultureInfo.InvariantCulture) * rLinearConversion;		break;
					case "Z":				Z =				Double.Parse(strs[i], CultureInfo.InvariantCulture) * rLinearConversion;		break;
					case "Xnom":			Xnom =			Double.Parse(strs[i], CultureInfo.InvariantCulture) * rLinearConversion;		break;
					case "Ynom":			Ynom =			Double.Parse(strs[i], CultureInfo.InvariantCulture) * rLinearConversion;		break;
					case "Znom":			Znom =			Double.Parse(strs[i], CultureInfo.InvariantCulture) * rLinearConversion;		break;
					case "Range":			Range =			Double.Parse(strs[i], CultureInfo.InvariantCulture) * rLinearConversion;		break;
					case "Az":				Az =			Double.Parse(strs[i], CultureInfo.InvariantCulture) * Math.PI / 180.0;			break;
					case "El":				El =			Double.Parse(strs[i], CultureInfo.InvariantCulture) * Math.PI / 180.0;			break;
					case "SearchRadius":	SearchRadius =	Double.Parse(strs[i], CultureInfo.InvariantCulture) * rLinearConversion;			break;
				}
			}
		}

		/// <summary>
		/// Reads one raw data record: 12 fields, or 27 when extendedInfo is set. Fields 0-2 are not
		/// read. It returns false rather than throwing on a wrong count or unparsable value. AER
		/// and the extended sensor fields are parsed straight into this object. A failure partway
		/// leaves the fields already parsed changed, while Point, type and MeasurementComplete keep
		/// their old values.
		/// </summary>
		public bool		ParseFromRawData(string[] strs, bool extendedInfo)
		{
			int nTargetNum;
			double rX, rY, rZ, rSE, rMPE;
			double rAz, rEl, rRange;

			if (strs.Length != (extendedInfo ? 27 : 12))
				return false;
			if (!Double.TryParse(strs[3], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out rAz))
				return false;
			if (!Double.TryParse(strs[4], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out rEl))
				return false;
			if (!Double.TryParse(strs[5], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out rRange))
				return false;
			AER.Az = rAz;
			AER.El = rEl;
			AER.Range = rRange;
			if (!Double.TryParse(strs[6], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out rSE))
				return false;
			if (!Double.TryParse(strs[7], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out rX))
				return false;
			if (!Double.TryParse(strs[8], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out rY))
				return false;
			if (!Double.TryParse(strs[9], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out rZ))
				return false;
			if (!Double.TryParse(strs[10], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out rMPE))
				return false;
			// The target number is parsed with NumberStyles.Float, which still accepts only values
			// with no fractional part.
			if (!Int32.TryParse(strs[11], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out nTargetNum))
				return false;
			if (extendedInfo)
			{
				if (!Double.TryParse(strs[12], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out _AirPressure))
					return false;
				if (!Double.TryParse(strs[13], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out _TemperatureAir))
					return false;
				if (!Double.TryParse(strs[14], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out _TemperatureHead))
					return false;
				if (!Double.TryParse(strs[15], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out _TemperatureLOOven))
					return false;
				if (!Double.TryParse(strs[16], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out _Humidity))
					return false;
				if (!Double.TryParse(strs[17], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out _InclinationPitch))
					return false;
				if (!Double.TryParse(strs[18], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out _InclinationRoll))
					return false;
				if (!Double.TryParse(strs[19], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out _TemperatureOuterOven))
					return false;
				if (!Double.TryParse(strs[20], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out _IRLaserPD))
					return false;
				if (!Double.TryParse(strs[21], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out _FiberLaserCurrent))
					return false;
				if (!Double.TryParse(strs[22], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out _IRLaserCurrent))
					return false;
				if (!Double.TryParse(strs[23], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out _IRLaserTEC))
					return false;
				if (!Double.TryParse(strs[24], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out _InnerOvenTEC))
					return false;
				if (!Double.TryParse(strs[25], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out _OuterOvenTEC))
					return false;
				if (!Double.TryParse(strs[26], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out _FiberLaserPD))
					return false;
			}

			Point.XYZ(rX, rY, rZ);
			Confidence = rSE;
			// The column at index 10 is stored in Temperature, which PrivateCalibrate uses for its
			// temperature terms.
			Temperature = rMPE;
			// Target number 200 marks a back-site reading with no target type. ToRawDataString
			// writes 200 for that same combination, so the pair round-trips.
			if (nTargetNum == 200)
			{
				TargetType = TargetType.None;
				FrontSite = false;
			}
			else
			{
				TargetType = (TargetType)nTargetNum;
				FrontSite = true;
			}
			this._MeasurementComplete = true;
			return true;
		}

		/// <summary>
		/// Writes the record as tab-separated text: view, target, a literal 1, then Az, El, Range,
		/// Confidence, X, Y, Z, Temperature and the target number in the column order
		/// ParseFromRawData reads. After those come the 15 sensor values when extendedInfo is set,
		/// then Unix seconds. Every field, the last included, is followed by a tab. This object is
		/// never modified.
		/// </summary>
		public string	ToRawDataString(int nView, int nTarget, bool extendedInfo)
		{
			StringBuilder sb = new StringBuilder();
            sb.Append(nView.ToString());
            sb.Append("\t");
            sb.Append(nTarget.ToString());
            sb.Append("\t");
            sb.Append("1");
			sb.Append("\t");

			// force the elevation negative so that raw data comes out correctly
			AzElRange aer = new AzElRange(this.AER);
			AsiPoint3D pt = new AsiPoint3D(this.Point);
			double elev = (Math.PI/2 - aer.El)/2;
			double light = Math.Sin(2*elev);
			bool isDual = (light >= 0);
			// A reading with cos(El) < 0 is written as its mirrored equivalent. Point is
			// recomputed from the flipped AER so that X, Y, Z stay consistent with the angles
			// written.
			if (!isDual)
			{
				aer = aer.Flip();
				pt = aer.ToAsiPoint3D();
			}

			// "R" with the invariant culture keeps every bit of the double and always uses '.' as
			// the decimal point.
			sb.Append(aer.Az.ToString("R", CultureInfo.InvariantCulture));
			sb.Append("\t");
			sb.Append(aer.El.ToString("R", CultureInfo.InvariantCulture));
			sb.Append("\t");
			sb.Append(aer.Range.ToString("R", CultureInfo.InvariantCulture));
			sb.Append("\t");
			sb.Append(this.Confidence.ToString("R", CultureInfo.InvariantCulture));
			sb.Append("\t");
			sb.Append(pt.X.ToString("R", CultureInfo.InvariantCulture));
			sb.Append("\t");
			sb.Append(pt.Y.ToString("R", CultureInfo.InvariantCulture));
			sb.Append("\t");
			sb.Append(pt.Z.ToString("R", CultureInfo.InvariantCulture));
			sb.Append("\t");
			sb.Append(this.Temperature.ToString("R", CultureInfo.InvariantCulture));
			sb.Append("\t");
			
			int nTargetNum = (int)TargetType;
			// The value 200 is written only when both conditions hold. A TargetType of None on the
			// front site is written as its own numeric value.
			if (this.TargetType == TargetType.None && this.FrontSite == false)
			{
				nTargetNum = 200;
			}
			sb.Append(nTargetNum.ToString());
			sb.Append("\t");
			if (extendedInfo)
			{
				sb.Append(this.AirPressure.ToString("R", CultureInfo.InvariantCulture));
				sb.Append("\t");
				sb.Append(this.TemperatureAir.ToString("R", CultureInfo.InvariantCulture));
				sb.Append("\t");
				sb.Append(this.TemperatureHead.ToString("R", CultureInfo.InvariantCulture));
				sb.Append("\t");
				sb.Append(this.TemperatureLOOven.ToString("R", CultureInfo.InvariantCulture));
				sb.Append("\t");
				sb.Append(this.Humidity.ToString("R", CultureInfo.InvariantCulture));
				sb.Append("\t");
				sb.Append(this.InclinationPitch.ToString("R", CultureInfo.InvariantCulture));
				sb.Append("\t");
				sb.Append(this.InclinationRoll.ToString("R", CultureInfo.InvariantCulture));
				sb.Append("\t");
				sb.Append(this.TemperatureOuterOven.ToString("R", CultureInfo.InvariantCulture));
				sb.Append("\t");
				sb.Append(this.IRLaserPD.ToString("R", CultureInfo.InvariantCulture));
				sb.Append("\t");
				sb.Append(this.FiberLaserCurrent.ToString("R", CultureInfo.InvariantCulture));
				sb.Append("\t");
				sb.Append(this.IRLaserCurrent.ToString("R", CultureInfo.InvariantCulture));
				sb.Append("\t");
				sb.Append(this.IRLaserTEC.ToString("R", CultureInfo.InvariantCulture));
				sb.Append("\t");
				sb.Append(this.InnerOvenTEC.ToString("R", CultureInfo.InvariantCulture));
				sb.Append("\t");
				sb.Append(this.OuterOvenTEC.ToString("R", CultureInfo.InvariantCulture));
				sb.Append("\t");
				sb.Append(this.FiberLaserPD.ToString("R", CultureInfo.InvariantCulture));
				sb.Append("\t");
			}
			// The time is written as whole seconds, so sub-second precision is lost on this path.
			sb.Append(ToUnixTime(MeasurementTime).ToString());
			sb.Append("\t");

			return sb.ToString();
		}
		
		/// <summary>
		/// NaN coordinates keep an unfinished reading out of calibration, since the dRange &gt; 0
		/// test fails for NaN. Other fields, including the sensor values, keep their values.
		/// </summary>
		public void Reset()
		{
			MeasurementComplete = false;
			Confidence = 0;
			// These assignments write into the existing Point and AER objects. Anyone holding
			// those references sees the change.
			X = Y = Z = double.NaN;
			Range = Az = El = double.NaN;
		}
		#endregion 

		#region Calibration Methods 
		public void Calibrate(ITMapper Mapper)		{Calibrate(true, Mapper);}
		public void Calibrate(bool bCal, ITMapper mapper)
		{
			// Cast to the concrete mapper type, so any other ITMapper implementation throws
			// InvalidCastException here.
			TMapper Mapper = (TMapper)mapper;

			// light equals sin(PI/2 - El), which is cos(El). isDual is therefore true when El lies
			// on the cos(El) >= 0 side, for example El = 0.3. It is false beyond +/-PI/2, for
			// example El = -2.0.
			double elev = (Math.PI/2 - this.El)/2;
			double light = Math.Sin(2*elev);
			bool isDual = (light >= 0);
			bool flip = false;
			// When the face implied by El disagrees with FrontSite, the reading is mirrored to the
			// other face before correction. The same transform is applied again after correction,
			// and it is its own inverse. El: -PI - (-PI - El) = El. Az: 0.5 becomes 0.5 - PI =
			// -2.64, then -2.64 + PI = 0.5.
			if(FrontSite != isDual)
			{//if the light state is suppose to be internal and it is currently external or the light state is suppose to be external and it is currently internal
				Az = Az + (Az < 0 ? Math.PI : -Math.PI);
				El = -Math.PI - El;
				flip = true;
			}
			
	
			// The correction is inverted by fixed-point iteration. The loop looks for an input AER
			// that PrivateCalibrate maps onto the stored reading. Each pass subtracts the
			// remaining residual from the guess. It stops when all three residuals are below
			// 1e-12. After 100 passes without meeting that, the last guess is kept as it is.
			if (bCal == false)			// Do training on throw away read, to get to an accurate range, and libration parameters, with maintaining
			{											// of accurate az and el based on the real read.
				double Range1 = this.Range;
				double Az1 = this.Az;
				double El1 = this.El;

				// The target values are fixed copies of the reading before any correction.
				double Range2 = this.Range;
				double Az2 = this.Az;
				double El2 = this.El;

				for(int i=0; i<100; i++)
				{
					Range = Range1;
					Az = Az1;
					El = El1;
					PrivateCalibrate(Mapper);

					double dRange = Range - Range2;
					double dAz = Az - Az2;
					double dEl = El - El2;

					if(Math.Abs(dRange) < 0.000000000001 && Math.Abs(dAz) < 0.000000000001 && Math.Abs(dEl) < 0.000000000001)
						break;
					
					Range1 -= dRange;
					Az1 -= dAz;
					El1 -= dEl;
				}
				Range = Range1;
				Az = Az1;
				El = El1;
				// Point is rebuilt here because PrivateCalibrate last set it from the final trial
				// input, not from the inverted values.
				Point = this.AER.ToAsiPoint3D();

			}
			else						// Or, take straight from Estimated AER.  But, the Az is not correct.
			{
				PrivateCalibrate(Mapper);
			}




			// The mirror is undone only after correction, so the model always sees angles on the
			// face matching FrontSite.
			if(flip)
			{
				Az = Az + (Az < 0 ? Math.PI : -Math.PI);	//after calibration process is finished.
				El = -Math.PI - El;
				Point = this.AER.ToAsiPoint3D();	// Calculate Point from Corrected Az.
			}
		}

		/// <summary>
		/// Applies the calibration model to Range, Az and El in place and rebuilds Point from the
		/// result. Nothing changes, Point included, when the mapper is null or Range is not &gt; 0.
		/// That also covers the NaN that Reset leaves.
		/// </summary>
		private void PrivateCalibrate(TMapper Mapper)
		{
			if (Mapper == null)
				return;

			// Angular coefficients are stored in degrees and converted to radians here. Distance
			// terms (dD1, dD2, dD2_s, dX0, dY0, dD2_a1, dD2_b1, and dA_/dB_/dD_ plus/minus) are
			// used as stored.
			double dA1		= D2R * Mapper.dA1;
			double dA2		= D2R * Mapper.dA2;
			double dA3		= D2R * Mapper.dA3;
			double dAx		= D2R * Mapper.dAx;
			double dAy		= D2R * Mapper.dAy;

			double dA1_s	= D2R * Mapper.dA1_s;
			double dA2_s	= D2R * Mapper.dA2_s;
			double dA3_s	= D2R * Mapper.dA3_s;
			double dAx_s	= D2R * Mapper.dAx_s;
			double dAy_s	= D2R * Mapper.dAy_s;

			double dD1		= Mapper.dD1;
			double dD2		= Mapper.dD2;
			double dD2_s	= Mapper.dD2_s;

			double dX0		= Mapper.dX0;
			double dY0		= Mapper.dY0;

			double dA1_a1	= D2R * Mapper.dA1_a1;
			double dA1_b1	= D2R * Mapper.dA1_b1;
			double dA1_a2	= D2R * Mapper.dA1_a2;
			double dA1_b2	= D2R * Mapper.dA1_b2;
			double dA1_a2_s	= D2R * Mapper.dA1_a2_s;
			double dA1_b2_s	= D2R * Mapper.dA1_b2_s;
			double dA1_a3	= D2R * Mapper.dA1_a3;
			double dA1_b3	= D2R * Mapper.dA1_b3;
			double dA1_a4	= D2R * Mapper.dA1_a4;
			double dA1_b4	= D2R * Mapper.dA1_b4;
			double dA1_a5	= D2R * Mapper.dA1_a5;
			double dA1_b5	= D2R * Mapper.dA1_b5;
			double dA1_a6	= D2R * Mapper.dA1_a6;
			double dA1_b6	= D2R * Mapper.dA1_b6;
			double dA1_a7	= D2R * Mapper.dA1_a7;
			double dA1_b7	= D2R * Mapper.dA1_b7;
			double dA1_a8	= D2R * Mapper.dA1_a8;
			double dA1_b8	= D2R * Mapper.dA1_b8;
			double dA1_a9	= D2R * Mapper.dA1_a9;
			double dA1_b9	= D2R * Mapper.dA1_b9;

			double dA2_a1	= D2R * 0;
			double dA2_b1	= D2R * 0;
			double dA2_a3	= D2R * Mapper.dA2_a3;
			double dA2_b3	= D2R * Mapper.dA2_b3;
			double dA2_a5	= D2R * Mapper.dA2_a5;
			double dA2_b5	= D2R * Mapper.dA2_b5;
			double dA2_a7	= D2R * Mapper.dA2_a7;
			double dA2_b7	= D2R * Mapper.dA2_b7;
			double dA2_a9	= D2R * Mapper.dA2_a9;
			double dA2_b9	= D2R * Mapper.dA2_b9;

			double dA3_a1	= D2R * Mapper.dA3_a1;
			double dA3_b1	= D2R * Mapper.dA3_b1;
			double dA3_a2	= D2R * Mapper.dA3_a2;
			double dA3_b2	= D2R * Mapper.dA3_b2;
			double dA3_a2_s	= D2R * Mapper.dA3_a2_s;
			double dA3_b2_s	= D2R * Mapper.dA3_b2_s;
			double dA3_a3	= D2R * Mapper.dA3_a3;
			double dA3_b3	= D2R * Mapper.dA3_b3;
			double dA3_a4	= D2R * Mapper.dA3_a4;
			double dA3_b4	= D2R * Mapper.dA3_b4;
			double dA3_a5	= D2R * Mapper.dA3_a5;
			double dA3_b5	= D2R * Mapper.dA3_b5;
			double dA3_a6	= D2R * Mapper.dA3_a6;
			double dA3_b6	= D2R * Mapper.dA3_b6;
			double dA3_a7	= D2R * Mapper.dA3_a7;
			double dA3_b7	= D2R * Mapper.dA3_b7;
			double dA3_a8	= D2R * Mapper.dA3_a8;
			double dA3_b8	= D2R * Mapper.dA3_b8;
			double dA3_a9	= D2R * Mapper.dA3_a9;
			double dA3_b9	= D2R * Mapper.dA3_b9;

			double dD2_a1 	= Mapper.dD2_a1;
			double dD2_b1 	= Mapper.dD2_b1;
			double dD2_a2 	= 0;
			double dD2_b2 	= 0;

			double dAz_AzC	= D2R * Mapper.dAz_AzC;
			double dAz_AzS	= D2R * Mapper.dAz_AzS;
			double dAz_AzC_s= D2R * Mapper.dAz_AzC_s;
			double dAz_AzS_s= D2R * Mapper.dAz_AzS_s;
			double dAz_2AzC	= D2R * Mapper.dAz_2AzC;
			double dAz_2AzS	= D2R * Mapper.dAz_2AzS;
			double dAz_3AzS	= D2R * Mapper.dAz_3AzS;
			double dAz_3AzC	= D2R * Mapper.dAz_3AzC;
			double dAz_4AzS	= D2R * Mapper.dAz_4AzS;
			double dAz_4AzC	= D2R * Mapper.dAz_4AzC;
			double dAz_5AzS	= D2R * Mapper.dAz_5AzS;
			double dAz_5AzC	= D2R * Mapper.dAz_5AzC;
			double dAz_6AzS	= D2R * Mapper.dAz_6AzS;
			double dAz_6AzC	= D2R * Mapper.dAz_6AzC;
			double dAz_7AzS	= D2R * Mapper.dAz_7AzS;
			double dAz_7AzC	= D2R * Mapper.dAz_7AzC;
			double dAz_8AzS	= D2R * Mapper.dAz_8AzS;
			double dAz_8AzC	= D2R * Mapper.dAz_8AzC;
			double dAz_9AzS	= D2R * Mapper.dAz_9AzS;
			double dAz_9AzC	= D2R * Mapper.dAz_9AzC;

			double dEl_2AzC	= D2R * Mapper.dEl_2AzC;
			double dEl_2AzS	= D2R * Mapper.dEl_2AzS;
			double dEl_2AzC_s=D2R * Mapper.dEl_2AzC_s;
			double dEl_2AzS_s=D2R * Mapper.dEl_2AzS_s;
			double dEl_4AzC	= D2R * Mapper.dEl_4AzC;
			double dEl_4AzS	= D2R * Mapper.dEl_4AzS;
			double dEl_6AzC	= D2R * Mapper.dEl_6AzC;
			double dEl_6AzS	= D2R * Mapper.dEl_6AzS;
			double dEl_8AzC	= D2R * Mapper.dEl_8AzC;
			double dEl_8AzS	= D2R * Mapper.dEl_8AzS;
			double dEl_ElS	= D2R * Mapper.dEl_ElS;
			double dEl_ElC	= D2R * Mapper.dEl_ElC;
			double dEl_ElS_s= D2R * Mapper.dEl_ElS_s;
			double dEl_ElC_s= D2R * Mapper.dEl_ElC_s;

			double dA_plus	= Mapper.dA_plus;
			double dB_plus	= Mapper.dB_plus;
			double dD_plus	= Mapper.dD_plus;
			double dA_minus	= Mapper.dA_minus;
			double dB_minus	= Mapper.dB_minus;
			double dC_minus	= D2R * Mapper.dC_minus;
			double dD_minus	= Mapper.dD_minus;

			double dTemperature = 0;

			// All temperature slopes (the _s terms) act on the offset from the mapper's reference
			// temperature dTc, not on the absolute value.
			dTemperature = this.Temperature - Mapper.dTc;


			double dRange	= Range;

			if(dRange > 0)
			{
                double dAz   = Az;
                // Q3 is the half-angle from the zenith, so El = PI/2 - 2*Q3. For El = 0, Q3 =
                // PI/4, sQ3 = cQ3 = 0.707 and s2Q3 = 1.
                double Q3  = (Math.PI/2 - El)/2;
                // elev folds El onto the cos >= 0 face. For example, El = -2.0 gives -PI + 2.0 =
                // -1.14. This keeps the polynomial terms in dA2Q1 continuous across faces.
                double elev = (Math.Cos(El) >= 0) ? El : -Math.PI - El;


				double sAz	= Math.Sin(dAz);
				double cAz	= Math.Cos(dAz);
				double s2Az	= Math.Sin(2*dAz);
				double c2Az	= Math.Cos(2*dAz);
				double s3Az	= Math.Sin(3*dAz);
				double c3Az	= Math.Cos(3*dAz);
				double s4Az	= Math.Sin(4*dAz);
				double c4Az	= Math.Cos(4*dAz);
				double s5Az	= Math.Sin(5*dAz);
				double c5Az	= Math.Cos(5*dAz);
				double s6Az	= Math.Sin(6*dAz);
				double c6Az	= Math.Cos(6*dAz);
				double sQ3	= Math.Sin(Q3);
				double cQ3	= Math.Cos(Q3);
				double s2Q3 = Math.Sin(2*Q3);
				double s7Az	= Math.Sin(7*dAz);
				double c7Az	= Math.Cos(7*dAz);
				double s8Az	= Math.Sin(8*dAz);
				double c8Az	= Math.Cos(8*dAz);
				double s9Az	= Math.Sin(9*dAz);
				double c9Az	= Math.Cos(9*dAz);
				// The dX0 and dY0 offsets are divided by range, so their angular effect shrinks
				// with distance.
				double XC	= dAy + dAy_s*dTemperature + dX0/dRange;
				double YC	= dAx + dAx_s*dTemperature - dY0/dRange;
				// n2Q3 is +1 or -1 with the sign of sin(2*Q3). It flips the sign of the "minus"
				// polynomial terms between the two faces.
				int n2Q3    = (s2Q3 >= 0) ? 1 : -1;
                // dD2T is the temperature- and azimuth-dependent range offset. It is applied with
                // weight (2*sQ3 - 1), which is 0.414 at El = 0.
                double dD2T = dD2 + dD2_s*dTemperature + (dD2_a1 * sAz  + dD2_b1 * cAz) + (dD2_a2 * s2Az  + dD2_b2 * c2Az);
                
                double dA1T = dA1     + dA1_s*dTemperature + dA1_a1*sAz + dA1_b1*cAz + dA1_a3*s3Az + dA1_b3*c3Az + (dA1_a2 + dA1_a2_s*dTemperature)*s2Az + (dA1_b2 + dA1_b2_s*dTemperature)*c2Az + dA1_a4*s4Az + dA1_b4*c4Az + dA1_a5*s5Az + dA1_b5*c5Az + dA1_a6*s6Az + dA1_b6*c6Az + dA1_a7*s7Az + dA1_b7*c7Az + dA1_a8*s8Az + dA1_b8*c8Az + dA1_a9*s9Az + dA1_b9*c9Az;
                double dA2T = dA2     + dA2_s*dTemperature + dA2_a1*sAz + dA2_b1*cAz + dA2_a3*s3Az + dA2_b3*c3Az + dA2_a5*s5Az + dA2_b5*c5Az + dA2_a7*s7Az + dA2_b7*c7Az + dA2_a9*s9Az + dA2_b9*c9Az;
                double dAz1 = dA3     + dA3_s*dTemperature + dA3_a1*sAz + dA3_b1*cAz + dA3_a3*s3Az + dA3_b3*c3Az + (dA3_a2 + dA3_a2_s*dTemperature)*s2Az + (dA3_b2 + dA3_b2_s*dTemperature)*c2Az + dA3_a4*s4Az + dA3_b4*c4Az + dA3_a5*s5Az + dA3_b5*c5Az + dA3_a6*s6Az + dA3_b6*c6Az + dA3_a7*s7Az + dA3_b7*c7Az + dA3_a8*s8Az + dA3_b8*c8Az + dA3_a9*s9Az + dA3_b9*c9Az;
                
                double dRg = dD1*s2Q3 + dD2T*(2*sQ3 - 1);
                
				// The azimuth correction is divided by s2Q3, so its size grows as sin(2*Q3) nears
				// zero. Each harmonic's sign follows this expression exactly. Changing one sign
				// changes results for every stored mapper.
				double dAz2 = (-2*dA1T*sQ3*sQ3 + 2*dAz1*sQ3 - XC*sAz + YC*cAz)/s2Q3
                    - ((dAz_AzS  + dAz_AzS_s *dTemperature)*sAz
                    + (dAz_AzC  + dAz_AzC_s *dTemperature)*cAz)
                    - (dAz_3AzS*s3Az + dAz_3AzC*c3Az)
                    + (dAz_2AzS*s2Az + dAz_2AzC*c2Az)
                    + (dAz_4AzS*s4Az + dAz_4AzC*c4Az)
                    - (dAz_5AzS*s5Az + dAz_5AzC*c5Az)
                    + (dAz_6AzS*s6Az + dAz_6AzC*c6Az)
                    - (dAz_7AzS*s7Az + dAz_7AzC*c7Az)
                    + (dAz_8AzS*s8Az + dAz_8AzC*c8Az)
                    - (dAz_9AzS*s9Az + dAz_9AzC*c9Az);
                
				// The elevation correction is in radians. It combines the axis-tilt terms,
				// harmonics of Az, sinusoidal terms in Q3, and the cubic face-dependent terms in
				// elev.
				double dA2Q1 = -2*dA2T - 2*dD1*cQ3*cQ3/dRange - 2*dD2T*cQ3/dRange + XC*cAz + YC*sAz
                    - ((dEl_2AzS + dEl_2AzS_s*dTemperature)*s2Az
                    + (dEl_2AzC + dEl_2AzC_s*dTemperature)*c2Az)
                    - (dEl_4AzS*s4Az + dEl_4AzC*c4Az)
                    - (dEl_6AzS*s6Az + dEl_6AzC*c6Az)
                    - (dEl_8AzS*s8Az + dEl_8AzC*c8Az)
                    - ((dEl_ElS + dEl_ElS_s*dTemperature)*sQ3 + (dEl_ElC + dEl_ElC_s*dTemperature)*cQ3)
                    - dA_plus * elev * elev - dB_plus * elev - dD_plus * elev * elev * elev - n2Q3 * (dA_minus * elev * elev + dB_minus * elev + dC_minus + dD_minus * elev * elev * elev);
                
                // All three outputs are computed from the uncorrected inputs before any of them is
                // assigned. Assigning earlier would feed partly corrected values into later terms.
                Range = dRange + dRg;
                Az = dAz + dAz2;
                El = Math.PI/2 - 2*Q3 + dA2Q1;
                Point = this.AER.ToAsiPoint3D();
			}
		}

		#endregion 

		#region ICloneable Members

		public object Clone()
		{
			return new CalDriveFileMeasurement(this);
		}

		#endregion
		#region Xml Serialization

		// BEGIN THE XML SERIALIZATION INTERFACE OF METHODS

		public void XmlSerialize (XmlWriter xw, bool extendedInfo)
		{
			xw.WriteStartElement("ClrCalDriveFileMeasurement");
			xw.WriteAttributeString("Version"				, Version								.ToString());
			xw.WriteAttributeString("MeasurementComplete"	, MeasurementComplete					.ToString());
			xw.WriteAttributeString("TargetName"			, TargetName);
			// The enum is written by name and read back with a case-insensitive Enum.Parse, so
			// renaming a member breaks old files.
			xw.WriteAttributeString("TargetType"			, TargetType							.ToString());
			xw.WriteAttributeString("Confidence"			, Confidence				.ToString("R", CultureInfo.InvariantCulture));
			xw.WriteAttributeString("X"						, Point.X	.ToString("R", CultureInfo.InvariantCulture));
			xw.WriteAttributeString("Y"						, Point.Y	.ToString("R", CultureInfo.InvariantCulture));
			xw.WriteAttributeString("Z"						, Point.Z	.ToString("R", CultureInfo.InvariantCulture));
			xw.WriteAttributeString("XNom"					, PointNom.X.ToString("R", CultureInfo.InvariantCulture));
			xw.WriteAttributeString("YNom"					, PointNom.Y.ToString("R", CultureInfo.InvariantCulture));
			xw.WriteAttributeString("ZNom"					, PointNom.Z.ToString("R", CultureInfo.InvariantCulture));
			xw.WriteAttributeString("Az"					, AER.Az	.ToString("R", CultureInfo.InvariantCulture));
			xw.WriteAttributeString("El"					, AER.El	.ToString("R", CultureInfo.InvariantCulture));
			xw.WriteAttributeString("Range"					, AER.Range	.ToString("R", CultureInfo.InvariantCulture));
			xw.WriteAttributeString("SearchRadius"			, SearchRadius					.ToString("R", CultureInfo.InvariantCulture));
			xw.WriteAttributeString("Temperature"			, Temperature					.ToString("R", CultureInfo.InvariantCulture));
			xw.WriteAttributeString("FrontSite"				, FrontSite								.ToString());
            xw.WriteAttributeString("DriftVerification"     , DriftVerification						.ToString());
			// The time is stored as raw ticks. DateTimeKind is not kept, so on reading it comes
			// back Unspecified.
			xw.WriteAttributeString("MeasurementTime"		, _measurementTime						.Ticks.ToString());

			xw.WriteAttributeString("B89MPE"				, B89MPE								.ToString("R", CultureInfo.InvariantCulture));
			xw.WriteAttributeString("B89SignedError"		, B89SignedError						.ToString("R", CultureInfo.InvariantCulture));
			if (extendedInfo)
			{
				xw.WriteAttributeString("AirPressure"				, AirPressure					.ToString("R", CultureInfo.InvariantCulture));
				xw.WriteAttributeString("TemperatureAir"			, TemperatureAir				.ToString("R", CultureInfo.InvariantCulture));
				xw.WriteAttributeString("TemperatureHead"			, TemperatureHead				.ToString("R", CultureInfo.InvariantCulture));
				xw.WriteAttributeString("TemperatureLOOven"			, TemperatureLOOven				.ToString("R", CultureInfo.InvariantCulture));
				xw.WriteAttributeString("Humidity"					, Humidity						.ToString("R", CultureInfo.InvariantCulture));
				xw.WriteAttributeString("InclinationPitch"			, InclinationPitch				.ToString("R", CultureInfo.InvariantCulture));
				xw.WriteAttributeString("InclinationRoll"			, InclinationRoll				.ToString("R", CultureInfo.InvariantCulture));
				xw.WriteAttributeString("TemperatureOuterOven"		, TemperatureOuterOven			.ToString("R", CultureInfo.InvariantCulture));
				xw.WriteAttributeString("IRLaserPD"					, IRLaserPD						.ToString("R", CultureInfo.InvariantCulture));
				xw.WriteAttributeString("FiberLaserCurrent"			, FiberLaserCurrent				.ToString("R", CultureInfo.InvariantCulture));
				xw.WriteAttributeString("IRLaserCurrent"			, IRLaserCurrent				.ToString("R", CultureInfo.InvariantCulture));
				xw.WriteAttributeString("IRLaserTEC"				, IRLaserTEC					.ToString("R", CultureInfo.InvariantCulture));
				xw.WriteAttributeString("InnerOvenTEC"				, InnerOvenTEC					.ToString("R", CultureInfo.InvariantCulture));
				xw.WriteAttributeString("OuterOvenTEC"				, OuterOvenTEC					.ToString("R", CultureInfo.InvariantCulture));
				xw.WriteAttributeString("FiberLaserPD"				, FiberLaserPD					.ToString("R", CultureInfo.InvariantCulture));
			}


			xw.WriteEndElement();
		}

		/// <summary>
		/// Reads the attributes on the current element and then advances the reader one node with
		/// xr.Read. The element name must match, or it throws. Attributes up to FrontSite are read
		/// whatever the version. Later ones are read only when the stored Version is high enough.
		/// </summary>
		public void XmlDeserialize (XmlReader xr)
		{
			int nVersion;
			// First, Check if the current XmlReader node is valid
			if(!(xr.NodeType == XmlNodeType.Element && xr.Name == "ClrCalDriveFileMeasurement"))
				throw new Exception("Invalid XML Encountered in ClrCalDriveFileMeasurement");

			xr.MoveToAttribute("Version");
			nVersion = int.Parse(xr.Value, CultureInfo.InvariantCulture);
			xr.MoveToAttribute("MeasurementComplete");
			this.MeasurementComplete = Boolean.Parse(xr.Value);
			xr.MoveToAttribute("TargetName");
			this.TargetName = xr.Value;
			xr.MoveToAttribute("TargetType");
			this.TargetType = (TargetType)Enum.Parse(this.TargetType.GetType(), xr.Value, true);
			xr.MoveToAttribute("Confidence");
			this.Confidence = Double.Parse(xr.Value, CultureInfo.InvariantCulture);
			xr.MoveToAttribute("X");
			this.Point.X = Double.Parse(xr.Value, CultureInfo.InvariantCulture);
			xr.MoveToAttribute("Y");
			this.Point.Y = Double.Parse(xr.Value, CultureInfo.InvariantCulture);
			xr.MoveToAttribute("Z");
			this.Point.Z = Double.Parse(xr.Value, CultureInfo.InvariantCulture);
			xr.MoveToAttribute("XNom");
			this.PointNom.X = Double.Parse(xr.Value, CultureInfo.InvariantCulture);
			xr.MoveToAttribute("YNom");
			this.PointNom.Y = Double.Parse(xr.Value, CultureInfo.InvariantCulture);
			xr.MoveToAttribute("ZNom");
			this.PointNom.Z = Double.Parse(xr.Value, CultureInfo.InvariantCulture);
			xr.MoveToAttribute("Az");
			this.AER.Az = Double.Parse(xr.Value, CultureInfo.InvariantCulture);
			xr.MoveToAttribute("El");
			this.AER.El = Double.Parse(xr.Value, CultureInfo.InvariantCulture);
			xr.MoveToAttribute("Range");
			this.AER.Range = Double.Parse(xr.Value, CultureInfo.InvariantCulture);
			xr.MoveToAttribute("SearchRadius");
			this.SearchRadius = Double.Parse(xr.Value, CultureInfo.InvariantCulture);
			xr.MoveToAttribute("Temperature");
			this.Temperature = Double.Parse(xr.Value, CultureInfo.InvariantCulture);
			xr.MoveToAttribute("FrontSite");
			this.FrontSite = Boolean.Parse(xr.Value);

            // Version 2 added DriftVerification, version 3 MeasurementTime and version 4 the B89
            // values. Older files leave those fields at their current values.
            if (nVersion > 1)
            {
                xr.MoveToAttribute("DriftVerification");
                this.DriftVerification = Boolean.Parse(xr.Value);
            }

			if (nVersion > 2)
			{
				xr.MoveToAttribute("MeasurementTime");
				this._measurementTime = new DateTime(long.Parse(xr.Value, CultureInfo.InvariantCulture));
			}

			if (nVersion > 3)
			{
				xr.MoveToAttribute("B89MPE");
				B89MPE = Double.Parse(xr.Value, CultureInfo.InvariantCulture);
				xr.MoveToAttribute("B89SignedError");
				B89SignedError = Double.Parse(xr.Value, CultureInfo.InvariantCulture);
			}

			// The sensor attributes have no version gate. A missing attribute keeps the current
			// value instead of failing.
			this.AirPressure			= xr.MoveToAttribute("AirPressure")				? Double.Parse(xr.Value, CultureInfo.InvariantCulture) : this.AirPressure;
			this.TemperatureAir			= xr.MoveToAttribute("TemperatureAir")			? Double.Parse(xr.Value, CultureInfo.InvariantCulture) : this.TemperatureAir;
			this.TemperatureHead		= xr.MoveToAttribute("TemperatureHead")			? Double.Parse(xr.Value, CultureInfo.InvariantCulture) : this.TemperatureHead;
			this.TemperatureLOOven		= xr.MoveToAttribute("TemperatureLOOven")		? Double.Parse(xr.Value, CultureInfo.InvariantCulture) : this.TemperatureLOOven;
			this.Humidity				= xr.MoveToAttribute("Humidity")				? Double.Parse(xr.Value, CultureInfo.InvariantCulture) : this.Humidity;
			this.InclinationPitch		= xr.MoveToAttribute("InclinationPitch")		? Double.Parse(xr.Value, CultureInfo.InvariantCulture) : this.InclinationPitch;
			this.InclinationRoll		= xr.MoveToAttribute("InclinationRoll")			? Double.Parse(xr.Value, CultureInfo.InvariantCulture) : this.InclinationRoll;
			this.TemperatureOuterOven	= xr.MoveToAttribute("TemperatureOuterOven")	? Double.Parse(xr.Value, CultureInfo.InvariantCulture) : this.TemperatureOuterOven;
			this.IRLaserPD				= xr.MoveToAttribute("IRLaserPD")				? Double.Parse(xr.Value, CultureInfo.InvariantCulture) : this.IRLaserPD;
			this.FiberLaserCurrent		= xr.MoveToAttribute("FiberLaserCurrent")		? Double.Parse(xr.Value, CultureInfo.InvariantCulture) : this.FiberLaserCurrent;
			this.IRLaserCurrent			= xr.MoveToAttribute("IRLaserCurrent")			? Double.Parse(xr.Value, CultureInfo.InvariantCulture) : this.IRLaserCurrent;
			this.IRLaserTEC				= xr.MoveToAttribute("IRLaserTEC")				? Double.Parse(xr.Value, CultureInfo.InvariantCulture) : this.IRLaserTEC;
			this.InnerOvenTEC			= xr.MoveToAttribute("InnerOvenTEC")			? Double.Parse(xr.Value, CultureInfo.InvariantCulture) : this.InnerOvenTEC;
			this.OuterOvenTEC			= xr.MoveToAttribute("OuterOvenTEC")			? Double.Parse(xr.Value, CultureInfo.InvariantCulture) : this.OuterOvenTEC;
			this.FiberLaserPD			= xr.MoveToAttribute("FiberLaserPD")			? Double.Parse(xr.Value, CultureInfo.InvariantCulture) : this.FiberLaserPD;

			xr.Read();
		}

		#endregion 

		/// <summary>
		/// Must be bumped whenever attributes change. Each new attribute needs a matching "nVersion
		/// &gt;" gate so older files still load.
		/// </summary>
		public int Version
		{
			get { return c_nVerNum; }
		}

		
		#region Helper Math Functions 
		// Helper Math Functions
		private long ToUnixTime(DateTime date)
		{
			DateTime originTime = new DateTime(1970,1,1,0,0,0,DateTimeKind.Utc);
			return Convert.ToInt64((date.ToUniversalTime() - originTime).TotalSeconds);
		}
		#endregion 
	}
}
