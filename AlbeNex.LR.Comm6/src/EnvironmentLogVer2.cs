using System;

namespace AlbeNex.LR.Comm6
{
	/// <summary>
	/// Environment log used with non-Hermetic Oven Equipped Bay and non-Bay systems. This
	/// version of the log contains more environmental values that the OLD version of the log. 
	/// The OLD version will not have TimeStamped, and ReflectorProbeVisible and wether extra
	/// columns 35 through 42
	/// </summary>
	internal class EnvironmentLogVer2 : EnvironmentLogGeneric
	{
		protected override string LogFileBaseName { get { return _envLogBaseName; } }

		protected override AlbeNex.LR.Core.ClrEnvironment[] SensorsToLog { get { return _sensorsToLog; } }

		/// <summary>
		/// The order of this array sets the column order. The file name carries "Ver2" so that rows
		/// in this layout go to their own file rather than being appended to a file written with a
		/// different column set.
		/// </summary>
		private static readonly AlbeNex.LR.Core.ClrEnvironment[] _sensorsToLog = new AlbeNex.LR.Core.ClrEnvironment[] {
            AlbeNex.LR.Core.ClrEnvironment.TimeStamp,                // Timestamp
            AlbeNex.LR.Core.ClrEnvironment.AirPressure,              // AirPressure
            AlbeNex.LR.Core.ClrEnvironment.AirRelativeHumidity,      // AirHumidity
            AlbeNex.LR.Core.ClrEnvironment.AirTemperature,           // AirTemp
            AlbeNex.LR.Core.ClrEnvironment.HeadTemperature,          // HeadTemp
            AlbeNex.LR.Core.ClrEnvironment.CurrentInnerOvenTemperature,          // InnerOvenTemp
            AlbeNex.LR.Core.ClrEnvironment.CurrentMiddleOvenTemperature,         // MiddleOvenTemp
            AlbeNex.LR.Core.ClrEnvironment.CurrentOuterOvenTemperature,          // OuterOvenTemp
            AlbeNex.LR.Core.ClrEnvironment.MiddleOvenTecDrive,       // Middle Oven TEC
            AlbeNex.LR.Core.ClrEnvironment.MagLampCurrent,           // Magnetic Lamp Current
            AlbeNex.LR.Core.ClrEnvironment.MagLampOnTime,            // Magnetic Lamp On Time
            AlbeNex.LR.Core.ClrEnvironment.MagLampEnergyDissipated,  // Magnetic Lamp Energy Dissipated
            AlbeNex.LR.Core.ClrEnvironment.MagLampConnected,         // Magnetic Lamp Connected
            AlbeNex.LR.Core.ClrEnvironment.MW_LaserTemperature,      // Fiber Laser Temp
            AlbeNex.LR.Core.ClrEnvironment.IR_LaserTemperature,      // IR Laser Temp
            AlbeNex.LR.Core.ClrEnvironment.MC_Temperature,           // MC Temp
            AlbeNex.LR.Core.ClrEnvironment.RG_Temperature,           // RG Temp
            AlbeNex.LR.Core.ClrEnvironment.CabinetTemperature,       // Cabinet Temp
            AlbeNex.LR.Core.ClrEnvironment.SupplyVoltage,            // Supply Voltage
            AlbeNex.LR.Core.ClrEnvironment.ReflectorProbeVisible,    // Reflector Probe Visible
            AlbeNex.LR.Core.ClrEnvironment.IR_ProbeInBeam,           // IR Probe In Beam
            AlbeNex.LR.Core.ClrEnvironment.MW_LaserCurrent,          // Fiber Laser Current
            AlbeNex.LR.Core.ClrEnvironment.InnerOvenTecDrive,        // Inner Oven TEC
            AlbeNex.LR.Core.ClrEnvironment.FiberPD,                  // Fiber Laser PD
            AlbeNex.LR.Core.ClrEnvironment.WhiteLightAirPressure,    // WhiteLightAirPressure
            AlbeNex.LR.Core.ClrEnvironment.WhiteLightTemperature,    // WhiteLightTemperature
            AlbeNex.LR.Core.ClrEnvironment.WhiteLightRelativeHumidity,// WhiteLightRelativeHumidity        
            AlbeNex.LR.Core.ClrEnvironment.WhiteLightHygroclipTemperature,// WhiteLightHygroclipTemperature        
            AlbeNex.LR.Core.ClrEnvironment.WhiteLightHygroclipRelativeHumidity,// WhiteLightHygroclipRelativeHumidity        
            AlbeNex.LR.Core.ClrEnvironment.WhiteLightHygroclipConnected,// WhiteLightHygroclipConnected  
            AlbeNex.LR.Core.ClrEnvironment.IR_ProbeST,               // IR_ProbeInST
            AlbeNex.LR.Core.ClrEnvironment.IR_ProbeSTECEstimate,     // IR_ProbeInSTECEstimate
            AlbeNex.LR.Core.ClrEnvironment.HeadX_ST,                 // HeadX_ProbeInST
            AlbeNex.LR.Core.ClrEnvironment.HeadY_ST,                 // HeadY_ProbeInST
            AlbeNex.LR.Core.ClrEnvironment.ProbeDistX_ST,            // ProbeDistX_ProbeInST
            AlbeNex.LR.Core.ClrEnvironment.ProbeDistY_ST,            // ProbeDistY_ProbeInST
            AlbeNex.LR.Core.ClrEnvironment.RgYawAngle_ST,            // RgYawAngle_ProbeInST
            AlbeNex.LR.Core.ClrEnvironment.RgTiltAngle_ST,           // RgTiltAngle_ProbeInST
            AlbeNex.LR.Core.ClrEnvironment.RgRollAngle_ST,           // RgRollAngle_ProbeInST
            AlbeNex.LR.Core.ClrEnvironment.RgDeflectionAngle_ST,     // RgDeflectionAngle_ProbeInST
            AlbeNex.LR.Core.ClrEnvironment.WhiteLightSensor_ST,      // WhiteLightSensor_ProbeInST
            AlbeNex.LR.Core.ClrEnvironment.MC_Linearity,             // Laser Linearity
            AlbeNex.LR.Core.ClrEnvironment.IR_ProbeNotST,            // IR_ProbeInBeam    -- ar2/arc1/ar4 (polar latest)
            AlbeNex.LR.Core.ClrEnvironment.IR_ProbeNotSTECEstimate,  //  IR_ProbeInBeamECEstimate -- ar2/arc1/ar4 polar latest
            AlbeNex.LR.Core.ClrEnvironment.HeadX_NotST,              // HeadX_ProbeInBeam -- ar2, arc1, ar4, polar-latest
            AlbeNex.LR.Core.ClrEnvironment.HeadY_NotST,              // HeadY_ProbeInBeam -- ar2, arc1, ar4, polar-latest
            AlbeNex.LR.Core.ClrEnvironment.ProbeDistX_NotST,         // ProbeDistX_ProbeInBeam -- ar2, arc1, ar4, polar-latest
            AlbeNex.LR.Core.ClrEnvironment.ProbeDistY_NotST,         // ProbeDistY_ProbeInBeam -- ar2, arc1, ar4, polar-latest
            AlbeNex.LR.Core.ClrEnvironment.RgYawAngle_NotST,         // RgYawAngle_ProbeInBeam -- ar2, arc1, ar4, polar-latest
            AlbeNex.LR.Core.ClrEnvironment.RgTiltAngle_NotST,        //  RgTiltAngle_ProbeInBeam -- ar2, arc1, ar4, polar-latest
            AlbeNex.LR.Core.ClrEnvironment.RgRollAngle_NotST,        // RgRollAngle_ProbeInBeam -- ar2, arc1, ar4, polar-latest
            AlbeNex.LR.Core.ClrEnvironment.RgDeflectionAngle_NotST,  // RgDeflectionAngle_ProbeInBeam -- ar2, arc1, ar4, polar-latest
        AlbeNex.LR.Core.ClrEnvironment.WhiteLightSensor_NotST,   // WhiteLightSensor_ProbeInBeam -- ar2, arc1, ar4, polar-latest
            AlbeNex.LR.Core.ClrEnvironment.HygroclipConnected        // Hygroclip Connected
    };


		/// <summary>
		/// The host name and ".txt" are appended after this, giving
		/// EnvironmentStateLogVer2_&lt;host&gt;.txt.
		/// </summary>
		private const string _envLogBaseName = "EnvironmentStateLogVer2_";

		public EnvironmentLogVer2(string hostName) : base(hostName) { }
	}
}
