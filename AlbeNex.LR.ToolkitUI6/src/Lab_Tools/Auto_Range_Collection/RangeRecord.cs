/*
 * Captures one range measurement together with a reference laser reading and environment values,
 * stamped at creation time. It formats that capture as a comma-separated row whose 23 columns
 * follow getHeader in the same order.
 */
using Keysight;
using AlbeNex.LR.Comm;
using System;

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools.Auto_Range_Collection
{
    class RangeRecord
    {
        public decimal      lrDistance          { get; set; }
        public double       lrFrequency         { get; set; }
        public double       lrLinearity         { get; set; }
        public double       lrQuality           { get; set; }
        public double       lrRefArmFreq        { get; set; }
        public MeasureData  lmkData             { get; set; }       // LaserMeasureKeysight data
        public ITxnClrEnvironment lrEnvironment { get; set; }
        public long         timestamp           { get; set; }


        public RangeRecord(double lrDistance, double lrFrequency, double lrLinearity, double lrQuality, MeasureData lmkData /* LMK */, ITxnClrEnvironment lrEnvironment)
        {
            // Converting the double distance to decimal throws OverflowException for NaN, infinity
            // or values outside the decimal range.
            this.lrDistance     = (decimal) lrDistance;
            this.lrFrequency    = lrFrequency;
            this.lrLinearity    = lrLinearity;
            this.lrQuality      = lrQuality;
            this.lmkData        = lmkData;
            this.lrEnvironment  = lrEnvironment;

            // The timestamp is whole milliseconds since the Unix epoch in UTC, floored, e.g. 1.5
            // seconds after the epoch gives 1500.
            DateTime now        = DateTime.Now;
            now                 = now.ToUniversalTime();
            this.timestamp      = (long)Math.Floor(now.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalMilliseconds); 
        }
        public string toString()
        {
            // Only LSTAT_PATH_ERROR is written as PATH ERROR; every other reference status is
            // written as GOOD.
            string status = (lmkData.getStatus() == MeasureData.LaserStatus.LSTAT_PATH_ERROR) ? "PATH ERROR" : "GOOD";

            // The reference distance is divided by 1000 and negated, e.g. 2500 becomes -2.5. The
            // first three columns get 8 decimals, environment values 2 or 3, linearity 6, the
            // timestamp a plain integer and quality 2. Adding or moving a value needs the same
            // change in getHeader.
            return string.Format(   "{0:F8}, {1:F8}, {2:F8}, {3:F2}, {4}, {5:F2}, {6:F2}, {7:F2}, {8:F2}, {9:F2}, {10:F2}, {11:F2}, {12:F2}, {13:F3}, {14:F3}, {15:F3}, {16:F3}, {17:F3}, {18:F3}, {19:F3}, {20:F6}, {21:D}, {22:F}",
                                  lrDistance, lrFrequency, -1d * (lmkData.getDistance() / 1000d), lmkData.getQualityPercent(),
                /*XD*/            status, lmkData.getAirTemp(), lrEnvironment.Humidity, lmkData.getAirPressure(),
                /*UTTC*/          lrEnvironment.TemperatureAir, lrEnvironment.AirPressure, lrEnvironment.TemperatureHead, lrEnvironment.TemperatureLOOven, lrEnvironment.TemperatureOuterOven, 
                /*Laser_Diag*/    lrEnvironment.FiberLaserCurrent, lrEnvironment.FiberLaserPD, lrEnvironment.IRLaserCurrent, lrEnvironment.IRLaserPD, lrEnvironment.IRLaserTEC, 
                                  lrEnvironment.InnerOvenTEC, lrEnvironment.OuterOvenTEC, lrLinearity, timestamp, lrQuality
            );
        }

        /// <summary>
        /// Column titles for the rows built by toString, in the same order. String.Format gets no
        /// arguments here and the text has no placeholders, so the joined text is returned
        /// unchanged.
        /// </summary>
        public static string getHeader()
        {
            return String.Format(   "CLR Range (m), CLR Frequency (MHz), " +
                                    "XD Laser Range (m), XD Quality (%), XD Status, XD Air Temperature ('C), XD Humidity, XD Air Pressure (mmHg), " +
                                    "LR Air Temperature ('C), LR Air Pressure (mbar), LR Head Temperature ('C), LR Inner Oven Temperature ('C), LR Outer Oven Temperature ('C), " +
                                    "LR Fiber Laser Current (V), LR Fiber Laser (V), LR IR Laser Current (V), LR IR Laser PD (V), LR IR Laser TEC (V), " +
                                    "LR Inner Oven TEC (V), Outer Oven TEC (V), " +
                                    "LR Laser Linearity (kHz), Timestamp (UTC/Unix), CLR Quality (dB)"
            );
        }
    }
}
