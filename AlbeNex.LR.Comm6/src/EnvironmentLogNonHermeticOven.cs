using System;

namespace AlbeNex.LR.Comm6
{
	/// <summary>
	/// Environment log used with Non-Hermetic Oven Equipped Bay and non-Bay systems
	/// </summary>
	internal class EnvironmentLogNonHermeticOven : EnvironmentLogGeneric
	{
		protected override string LogFileBaseName
		{
			get { return _envLogBaseName; }
		}

		/// <summary>
		/// These names must match _sensorsToLog one to one and in the same order; both lists have
		/// 24 entries.
		/// </summary>
		protected override string[] ColumnNames
		{
			get { return _columnNames;	}
		}

		protected override AlbeNex.LR.Core.ClrEnvironment[] SensorsToLog { get { return _sensorsToLog; } }

		private static readonly string[] _columnNames = new string[]
		{ 
			"Time",
			"Air Pressure",	
			"Air Humidity",	
			"Air Temp.",	
			"Head Temp.",	
			"Inner Oven Temp.",	
			"Outer Oven Temp.",	
			"Fiber Laser Current",	
			"Fiber Laser PD",	
			"IR Laser Current",	
			"IR Laser PD",	
			"IR Laser TEC",	
			"Inner Oven TEC",	
			"Outer Oven TEC",	
			"Laser Linearity",	
			"External Probe #1",	
			"External Probe #2",	
			"External Probe #3",	
			"External Probe #4",	
			"External Probe #5",	
			"External Probe #6",	
			"External Probe #7",	
			"External Probe #8",	
			"Hygroclip Connected"			        
		};


		/// <summary>
		/// Unlike the other two logs, this set includes IR laser current, PD and TEC plus an eighth
		/// external probe.
		/// </summary>
		private static readonly AlbeNex.LR.Core.ClrEnvironment[] _sensorsToLog = new AlbeNex.LR.Core.ClrEnvironment[] {
            AlbeNex.LR.Core.ClrEnvironment.TimeStamp,                // Timestamp
            AlbeNex.LR.Core.ClrEnvironment.AirPressure,              // AirPressure
            AlbeNex.LR.Core.ClrEnvironment.AirRelativeHumidity,      // AirHumidity
            AlbeNex.LR.Core.ClrEnvironment.AirTemperature,           // AirTemp
            AlbeNex.LR.Core.ClrEnvironment.HeadTemperature,          // HeadTemp
            AlbeNex.LR.Core.ClrEnvironment.CurrentInnerOvenTemperature,          // InnerOvenTemp
            AlbeNex.LR.Core.ClrEnvironment.CurrentOuterOvenTemperature,          // OuterOvenTemp
            AlbeNex.LR.Core.ClrEnvironment.MW_LaserCurrent,          // Fiber Laser Current
            AlbeNex.LR.Core.ClrEnvironment.FiberPD,                  // Fiber Laser PD
            AlbeNex.LR.Core.ClrEnvironment.IR_LaserCurrent,          // IR Laser Current
            AlbeNex.LR.Core.ClrEnvironment.IR_PD,                    // IR Laser PD
            AlbeNex.LR.Core.ClrEnvironment.IR_TecDrive,              // IR Laser TEC
            AlbeNex.LR.Core.ClrEnvironment.InnerOvenTecDrive,        // Inner Oven TEC
            AlbeNex.LR.Core.ClrEnvironment.OuterOvenTecDrive,        // Outer Oven TEC
            AlbeNex.LR.Core.ClrEnvironment.MC_Linearity,             // Laser Linearity
            AlbeNex.LR.Core.ClrEnvironment.EXT1,                     // External Probe #1
            AlbeNex.LR.Core.ClrEnvironment.EXT2,                     // External Probe #2
            AlbeNex.LR.Core.ClrEnvironment.EXT3,                     // External Probe #3
            AlbeNex.LR.Core.ClrEnvironment.EXT4,                     // External Probe #4
            AlbeNex.LR.Core.ClrEnvironment.EXT5,                     // External Probe #5
            AlbeNex.LR.Core.ClrEnvironment.EXT6,                     // External Probe #6
            AlbeNex.LR.Core.ClrEnvironment.EXT7,                     // External Probe #7
            AlbeNex.LR.Core.ClrEnvironment.EXT8,                     // External Probe #8
            AlbeNex.LR.Core.ClrEnvironment.HygroclipConnected        // Hygroclip Connected
    };
		/// <summary>
		/// The host name and ".txt" are appended after this, giving
		/// EnvironmentStateLog_&lt;host&gt;.txt.
		/// </summary>
		private const string _envLogBaseName = "EnvironmentStateLog_";

		/// <summary>
		/// Construct instance
		/// </summary>
		/// <param name="hostName">name of host</param>
		public EnvironmentLogNonHermeticOven(string hostName) : base(hostName) { }
	}
}
