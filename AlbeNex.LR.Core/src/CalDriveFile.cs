/*
 * Declares a drive file and the measurement records it holds. A measurement carries a target name
 * and type, a point as X, Y, Z and as Range, Az, El with nominal copies, and environment and laser
 * readings, and links back to its file through DriveFile. The file loads and saves by name, keeps
 * two measurement lists and a Transform, and hands out new measurements and ITMapper objects,
 * which the measurement's Calibrate overloads accept.
 */
using System.Collections.Generic;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Core
{
    internal interface ICalDriveFileMeasurement : System.ICloneable
    {
        ICalDriveFile DriveFile { get; set; }
        bool MeasurementComplete { get; set; }
        string TargetName { get; set; }
        TargetType TargetType { get; set; }
        double Confidence { get; set; }
        AsiPoint3D Point { get; set; }
        AsiPoint3D PointNom { get; set; }
        AzElRange AER { get; set; }
        double SearchRadius { get; set; }
        double Temperature { get; set; }
        bool FrontSite { get; set; }

        //////////////////////////////////////
        // Measurement Metadata
        double B89MPE { get; set; }
        double B89SignedError { get; set; }
        double AirPressure { get; set; }
        double TemperatureAir { get; set; }
        double TemperatureHead { get; set; }
        double TemperatureLOOven { get; set; }
        double Humidity { get; set; }
        double InclinationPitch { get; set; }
        double InclinationRoll { get; set; }
        double TemperatureOuterOven { get; set; }
        double IRLaserPD { get; set; }
        double FiberLaserCurrent { get; set; }
        double IRLaserCurrent { get; set; }
        double IRLaserTEC { get; set; }
        double InnerOvenTEC { get; set; }
        double OuterOvenTEC { get; set; }
        double FiberLaserPD { get; set; }

        //////////////////////////////////////
        // 3D Cartesian coords
        double X { get; set; }
        double Y { get; set; }
        double Z { get; set; }
        // <-- 3D Cartesian fit at nominal drift
        double Xnom { get; set; }
        double Ynom { get; set; }
        double Znom { get; set; }
        // 3D Cartesian fit <-- END

        //////////////////////////////////////
        // 3D spherical coords
        double Range { get; set; }
        double Az { get; set; }
        double El { get; set; }

        bool DriftVerification { get; set; }
        System.DateTime MeasurementTime { get; set; }

        void CopyFrom(ICalDriveFileMeasurement dfmIn);
        /// <summary>
        /// Parse takes split fields plus a list of column names and a linear conversion factor,
        /// while ParseFromRawData takes only the fields and the extendedInfo flag and reports
        /// success as a bool.
        /// </summary>
        void Parse(string[] strs, List<string> arrColumns, double rLinearConversion);
        bool ParseFromRawData(string[] strs, bool extendedInfo);
        /// <summary>
        /// Takes view and target indexes along with the same extendedInfo flag that
        /// ParseFromRawData accepts.
        /// </summary>
        string ToRawDataString(int nView, int nTarget, bool extendedInfo);
        void Reset();
        void Calibrate(ITMapper Mapper);
        void Calibrate(bool bCal, ITMapper Mapper); 
    }

    internal interface ICalDriveFile
    {
        void Load(string strFileName);
        void Save(string strFileName);

        /// <summary>
        /// Both lists are get-only, so callers change their contents rather than replace them.
        /// </summary>
        List<ICalDriveFileMeasurement> Measurements { get; }
        List<ICalDriveFileMeasurement> MeasurementsMinusDrift { get; }

        bool MeasurementComplete { get; }

        AsiABGTransformationMatrix Transform { get; set; }
        ICalDriveFileMeasurement NewMeasurement();
        ITMapper NewTMapper();

        void Reset();
    }
}
