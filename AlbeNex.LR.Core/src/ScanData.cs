using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Core
{
	///<summary>
	///Scanner type
	///</summary>
	public enum ScannerType
	{
		/// <summary>
		/// Enum members are numbered from -1, so MV200 is 0 and MV350 is 4; stored or sent values
		/// depend on this order.
		/// </summary>
		Unknown = -1, ///<summary>Unknown scanner</summary>
		MV200,        ///<summary>8 degree scanner (MV200)</summary>
		MV200_60M,    ///<summary>Meterology version of 8 degree scanner (MV200)</summary>
		MV250,        ///<summary>8 degree scanner (MV2200 compatible)</summary>
		MV330,        ///<summary>30 degree scanner</summary>
		MV350,        ///<summary>50 degree scanner</summary>
	}
	///<summary>
	///Signal source
	///</summary>
	public enum SignalSource
	{
		/// <summary>
		/// The LO entries count up from 0, while the two named sources use negative values with
		/// separate ON variants. SIG_6125_ON is set to 6, the same value as SIG_LO6 after
		/// auto-numbering, so the two cannot be told apart when cast to or from int.
		/// </summary>
		SIG_LO1 = 0,///< Signal detected from Laser 1 
		SIG_LO2,///< Signal detected from Laser 2 (if enabled)
		SIG_LO3,///< Signal detected from Laser 3 (if enabled)
		SIG_LO4,///< Signal detected from Laser 4 (if enabled)
		SIG_LO5,///< Signal detected from Laser 5 (if enabled)
		SIG_LO6,///< Signal detected from Laser 6 (if enabled)
		SIG_3125 =-1,///< Signal detected from Laser 7 (if enabled)
		SIG_6125 = -2,///< Signal detected from Laser 8 (if enabled)
		SIG_3125_ON = 7,/// Signal detected from Laser 7 (if enabled) and display overlay 
        SIG_6125_ON = 6	,/// < Signal detected from Laser 8 (if enabled) and display overlay 
	};
	///<summary>Signal type</summary>
	public enum SignalType
	{
		/// <summary>
		/// Explicit values; keep them fixed if signal types are exchanged as integers.
		/// </summary>
		SIG_1 = 0, ///>Signal 1
		SIG_2 = 1,///>Signal 2
		SIG_REF = 2,///>Reference signal
	};

	/// Reserved Target types
	///<summary>Target type</summary>
	public enum TargetType
	{
		/// <summary>
		/// Target codes are sparse, explicitly numbered values; add new entries with fresh numbers
		/// and never renumber existing ones.
		/// </summary>
		TGT_UNDEFINED = -1,///<summary>Undefined target type</summary>
		TGT_TRIHEDRAL_110 = 14,///<summary>110 retroreflector</summary>
		TGT_MINUS_90_EL_MIRROR = 20,///<summary>-90 degree mirror</summary>
		TGT_REFERENCE_ARM = 21,///<summary>Reference arm</summary>
		TGT_SURFACE = 22,///</summary>Surface target</summary>
        TGT_SURFACE_OTHER_LO = 23,/// Remote LO Surface scan
		TGT_SURFACE_PATCH = 40,/// <summary>Surface patch target</summary>
		TGT_SURFACE_VECTOR_INTERSECTION = 43,	/// Vector plane intersection target TNA
		TGT_FIND_EDGE = 44,	///<summary>Edge find target</summary>
		TGT_SURFACE_STARE = 45,/// <summary>Surface stare target</summary>
		TGT_TOOLING_BALL_SHINY = 100,///<summary>Tooling ball target</summary>
		TGT_TB_FIND_FOCUS = 101,///<summary>Tooling ball autofocus</summary>
		TGT_HOLE = 120,///<summary>Hole target</summary>
		TGT_SURFACE_ENHANCED = 121, ///< summary<>Advanced surface target</summary>
		TGT_SURFACE_BASIC = 122,///<summary>Basic surface target</summary>
		TGT_SURFACE_FIND_FOCUS = 123,///<summary>Surface autofocus target<summary>
		TGT_RETROREFLECTOR = 300,///<summary>Retroreflection target</summary>
		TGT_METROLOGY     = 301,///<summary>Normal metrology scan</summary>
		TGT_PSEUDOVISION  = 302,//not used
		TGT_SPIRALSCAN    = 303,//not used
		TGT_SECTION_CUT   = 304,///<summary>Section cut scan</summary>
		TGT_EDGE_SEARCH   = 305, ///<summary>Edge search target</summary>
		TGT_GAP           = 306, ///<summary>Gap target</summary>
		TGT_WSCAN         = 307, ///<summary>W scan target</summary>
		TGT_TAPE          = 308, ///<summary>Tape target (not used)</summary>
		TGT_TRACK         = 309, ///<summary>Track target</summary>
		TGT_SCANLINES     = 310, ///<summary>Scanlines target</summary>
		TGT_SPIRAL        = 311, ///<summary>Spiral target</summary>
		TGT_FAST_METROLOGY = 312,
		TGT_PLANE_VECTOR_INTERSECTION = 313, // Vector plane intersection target or Multi Control Measurement
		TGT_SPHERE_FIT    = 314,
	}


	///<summary>
	///Scan data model
	///</summary>
	public enum ScanDataModel
	{
		/// <summary>
		/// SCAN_NUM_POINTS and SCAN_QUALITY continue the numbering at 3 and 4 and have no doc
		/// summary.
		/// </summary>
		SCAN_UNDEFINED=-1,///<summary>Undefined scan data model</summary>
		SCAN_RAW=0,///<summary>Raw scan data</summary>
		SCAN_ANGULAR_FREQ=1,///<summary>Angular scan data</summary>
		SCAN_LINEAR_FREQ=2,///<summary>Linear scan data</summary>
		SCAN_NUM_POINTS=3,
		SCAN_QUALITY=4,
	}
}
