using System;

namespace AlbeNex.LR.Comm6
{
	/// <summary>
	/// Environment log used with Hermetic Oven Equipped Bay systems and the Polar
	/// </summary>
	internal class EnvironmentLogHermeticOven : EnvironmentLogGeneric
	{
		protected override string LogFileBaseName { get { return _envLogBaseName; } }

		protected override AlbeNex.LR.Core.ClrEnvironment[] SensorsToLog { get { return _sensorsToLog; } } 

		/// <summary>
		/// The order of this array sets the column order. Changing it while an existing log file is
		/// kept misaligns the new rows against the old header, because the header is written only
		/// when the file is new or empty.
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
            AlbeNex.LR.Core.ClrEnvironment.OuterOvenTecDrive,        // Outer Oven TEC
            AlbeNex.LR.Core.ClrEnvironment.WhiteLightAirPressure,    // WhiteLightAirPressure
            AlbeNex.LR.Core.ClrEnvironment.WhiteLightTemperature,    // WhiteLightTemperature
            AlbeNex.LR.Core.ClrEnvironment.WhiteLightRelativeHumidity,// WhiteLightRelativeHumidity        
            AlbeNex.LR.Core.ClrEnvironment.WhiteLightHygroclipTemperature,// WhiteLightHygroclipTemperature        
            AlbeNex.LR.Core.ClrEnvironment.WhiteLightHygroclipRelativeHumidity,// WhiteLightHygroclipRelativeHumidity        
            AlbeNex.LR.Core.ClrEnvironment.WhiteLightHygroclipConnected,// WhiteLightHygroclipConnected  
            AlbeNex.LR.Core.ClrEnvironment.MC_Linearity,             // Laser Linearity
            AlbeNex.LR.Core.ClrEnvironment.EXT1,                     // External Probe #1
            AlbeNex.LR.Core.ClrEnvironment.EXT2,                     // External Probe #2
            AlbeNex.LR.Core.ClrEnvironment.EXT3,                     // External Probe #3
            AlbeNex.LR.Core.ClrEnvironment.EXT4,                     // External Probe #4
            AlbeNex.LR.Core.ClrEnvironment.EXT5,                     // External Probe #5
            AlbeNex.LR.Core.ClrEnvironment.EXT6,                     // External Probe #6
            AlbeNex.LR.Core.ClrEnvironment.EXT7,                     // External Probe #7
            AlbeNex.LR.Core.ClrEnvironment.HygroclipConnected        // Hygroclip Connected
        };

		/// <summary>
		/// This prefix must differ from the other logs' prefixes so the logs never share a file.
		/// </summary>
		private const string _envLogBaseName = "EnvironmentStateLogVer1_";

		/// <summary>
		/// Construct instance
		/// </summary>
		/// <param name="hostName">name of host</param>
		public EnvironmentLogHermeticOven(string hostName) : base(hostName) { }
	}
}
