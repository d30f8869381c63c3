using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlbeNex.LR.Comm
{
	/// <summary>
	/// A JSON command message.  Handles parameter/response packaging.
	/// </summary>
	internal class JsonCommand
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public JsonCommand()
		{
		}
		
		/// <summary>
		/// Constructor
		/// </summary>
		public JsonCommand(string command)
		{
			// Parameters stays null here, so ToJson omits the Parameters field altogether.
			Command = command;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public JsonCommand(string command, Dictionary<string, object> parameters)
		{
			this.Command = command;
			this.Parameters = parameters;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public JsonCommand(string command, params object[] parameters)
		{
			// Passing zero name/value pairs leaves Parameters null rather than empty, so ToJson
			// omits it.
			Command = command;
			if (parameters.Length == 0)
				return;
			// An odd count means a name without a value; it is rejected before any entry is
			// stored.
			if (parameters.Length % 2 != 0)
				throw new ArgumentException("Parameters must be specified in name, value pairs");
			Parameters = new Dictionary<string, object>();
			for (int i = 0; i < parameters.Length / 2; ++i)
			{
				// Every even-indexed argument must be a string name; any other type throws
				// InvalidCastException. A repeated name overwrites the earlier value, so the last
				// pair wins.
				string pname = (string) parameters[i * 2];
				object pvalue = parameters[i * 2 + 1];
				Parameters[pname] = pvalue;
			}
		}

		/// <summary>
		/// Command string
		/// </summary>
		public string Command { get; set; }
		
		/// <summary>
		/// Collection of command parameters by name.
		/// </summary>
		public Dictionary<string, object> Parameters { get; set; }
		
		/// <summary>
		/// Result state (success or failure)
		/// </summary>
		public bool? Success { get; set; }
		
		/// <summary>
		/// In case of an error, error string.
		/// </summary>
		public string Error { get; set; }
		
		/// <summary>
		/// Collection of command results by name.
		/// </summary>
		public Dictionary<string, object> Response { get; set; }

		/// <summary>
		/// Convert to JSON string
		/// </summary>
		public string ToJson()
		{
			// Null properties are dropped, so an outgoing command carries no Success, Error or
			// Response fields until they are set.
			return JsonConvert.SerializeObject(this, Formatting.Indented, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
		}

		/// <summary>
		/// Instantiate a command instance from JSON string
		/// </summary>
		static public JsonCommand FromJson(string json)
		{
			// After deserialization, nested objects and arrays in Parameters and Response arrive
			// as Json.NET containers, not as typed values; the As accessors below convert them.
			return JsonConvert.DeserializeObject<JsonCommand>(json);
		}

		/// <summary>
		/// Returns parameter value as desired type.  Returns default(T) if parameter is not found 
		/// </summary>
		public T ParameterAs<T>(string pname)
		{
			if (this.Parameters == null)
				return default(T);
            if (!this.Parameters.ContainsKey(pname))
                return default(T);

			object val = this.Parameters[pname];
			// Arrays and objects from parsed JSON are JContainer and get converted to T. A
			// primitive value such as a number is not a JContainer, so it only comes back if its
			// runtime type already matches T.
			if (val is JContainer)
				return (val as JContainer).ToObject<T>();
			// Json.NET usually stores JSON integers as long, so asking for int here yields
			// default(T) rather than a converted number.
			if (val is T)
				return (T)val;
            
            
            return default(T);
		}

		/// <summary>
		/// Returns parameter value as desired type.  Returns default(T) if parameter is not found 
		/// </summary>
		public T ParameterAs<T>(string pname, T defaultVal)
		{
			if (this.Parameters == null)
				return defaultVal;
			if (!this.Parameters.ContainsKey(pname))
				return defaultVal;

			// Same lookup as the overload above, except a missing or mismatched value returns
			// defaultVal instead of default(T).
			object val = this.Parameters[pname];
			if (val is JContainer)
				return (val as JContainer).ToObject<T>();
			if (val is T)
				return (T)val;
			return defaultVal;
		}

		/// <summary>
		/// Returns parameter value as desired type.  Returns default(T) if parameter is not found 
		/// </summary>
		public T ResponseAs<T>(string rname)
		{
			if (this.Response == null)
				return default(T);
			if (!this.Response.ContainsKey(rname))
				return default(T);

			// A present key whose value has the wrong runtime type returns default(T), which looks
			// the same as a missing key.
			object val = this.Response[rname];
			if (val is JContainer)
				return (val as JContainer).ToObject<T>();
			if (val is T)
				return (T)val;
			return default(T);
		}
	}


	/// <summary>
	/// Base class for MCM database commands
	/// </summary>
	class MCMDBCommand : JsonCommand
	{
		protected MCMDBCommand(string command) : base(command) { }
		protected MCMDBCommand(string command, Dictionary<string, object> parameters) : base(command, parameters) { }
		protected MCMDBCommand(string command, params object[] parameters) : base(command, parameters) { }

		static public MCMHeader ActiveMCM(JsonCommand cmd) { return cmd.ResponseAs<MCMHeader>("ActiveMCM"); }

		static public bool? IsActiveMCM(JsonCommand cmd)
		{
			if (cmd.Response == null)
				return null;
			// The key check lets callers tell an absent flag (null) from an explicit false.
			if (cmd.Response.ContainsKey("IsActiveMCM"))
				return cmd.ResponseAs<bool>("IsActiveMCM");
			return null;
		}
	}



	/// <summary>
	/// JSON Database command: FindAllMCMs
	/// </summary>
	class MCMDBFindAllMcmsCommand : MCMDBCommand
	{
		public MCMDBFindAllMcmsCommand(bool distinct = true) : base("FindAllMCMs", "Distinct", distinct) { }

		/// <summary>
		/// Unlike IsActiveMCM, this never returns null: a missing key gives false.
		/// </summary>
		static public bool? Distinct(JsonCommand cmd) { return cmd.ResponseAs<bool>("Distinct"); }
		
		static public MCMHeader[] MCMs(JsonCommand cmd) { return cmd.ResponseAs<MCMHeader[]>("MCMs"); }
	}

	/// <summary>
	/// JSON Database command: ActivateMCM
	/// </summary>
	class MCMDBActivateMcmCommand : MCMDBCommand
	{
		public enum FrameMatchAlgorithm
		{
			Rotation,
			ZAxisOnly
		}

		/// <summary>
		/// Five degrees in radians, about 0.0873.
		/// </summary>
		static public double DefaultMatchAngularThreshold => Math.PI * 5/180;

		static public FrameMatchAlgorithm DefaultFrameMatchAlgorithm => FrameMatchAlgorithm.Rotation;

		public MCMDBActivateMcmCommand(long id) : base("ActivateMCM", "Id", id) { }

		public MCMDBActivateMcmCommand(string name) : base("ActivateMCM", "Name", name) { }

		public MCMDBActivateMcmCommand(double[] robotFrame) : base("ActivateMCM", "RobotFrame", robotFrame) { }

		public MCMDBActivateMcmCommand(bool useIMU) : base("ActivateMCM", "UseIMU", useIMU) { }

		/// <summary>
		/// FindMCM:  Id parameter
		/// </summary>
		static public long? Id(JsonCommand cmd)
		{
			if (cmd.Parameters == null)
				return null;
			if (!cmd.Parameters.ContainsKey("Id"))
				return null;
		    // Integers parsed from JSON are long, so this type test matches on the receiving side.
		    // A present key whose value is not a long gives 0, not null.
		    return cmd.ParameterAs<long>("Id");
        }

		/// <summary>
		/// FindMCM:  Name parameter
		/// </summary>
		static public string Name(JsonCommand cmd)
		{
			if (cmd.Parameters == null)
				return null;
			if (!cmd.Parameters.ContainsKey("Name"))
				return null;
			return cmd.ParameterAs<string>("Name");
		}


		/// <summary>
		/// FindMCM:  RobotFrame parameter
		/// </summary>
		static public double[] RobotFrame(JsonCommand cmd)
		{
			if (cmd.Parameters == null)
				return null;
			if (!cmd.Parameters.ContainsKey("RobotFrame"))
				return null;
			return cmd.ParameterAs<double[]>("RobotFrame");
		}

		/// <summary>
		/// FindMCM:  UseIMU parameter
		/// </summary>
		static public bool UseIMU(JsonCommand cmd)
		{
			if (cmd.Parameters == null)
				return false;
			if (!cmd.Parameters.ContainsKey("UseIMU"))
				return false;
			// A missing key and an explicit false both give false.
			return cmd.ParameterAs<bool>("UseIMU");
		}

		/// <summary>
		/// FindMCM:  MatchError response
		/// </summary>
		static public double? MatchError(JsonCommand cmd)
		{
			if (cmd.Response == null)
				return null;
			if (!cmd.Response.ContainsKey("MatchError"))
				return null;
			return cmd.ResponseAs<double>("MatchError");
		}

		/// <summary>
		/// FindMCM:  MatchAlgorithm response
		/// </summary>
		static public FrameMatchAlgorithm? MatchAlgorithm(JsonCommand cmd)
		{
			if (cmd.Response == null)
				return null;
			if (!cmd.Response.ContainsKey("MatchAlgorithm"))
				return null;
			// An integer parsed from JSON arrives as long and is converted directly. Otherwise,
			// unless the value's runtime type is already this enum, ResponseAs falls back to
			// default, which is Rotation, the first member.
			object val = cmd.Response["MatchAlgorithm"];
			if (val is long)
				return (FrameMatchAlgorithm)(long)val;
			return cmd.ResponseAs<FrameMatchAlgorithm>("MatchAlgorithm");
		}

		/// <summary>
		/// FindMCM:  MatchAngularThreshold response
		/// </summary>
		static public double? MatchAngularThreshold(JsonCommand cmd)
		{
			if (cmd.Response == null)
				return null;
			if (!cmd.Response.ContainsKey("MatchAngularThreshold"))
				return null;
			return cmd.ResponseAs<double>("MatchAngularThreshold");
		}
	}


	/// <summary>
	/// JSON Database command: ClearActiveMCM
	/// </summary>
	class MCMDBClearActiveMcmCommand : MCMDBCommand
	{
		public MCMDBClearActiveMcmCommand() : base("ClearActiveMCM") { }
	}


	/// <summary>
	/// JSON Database command: GetActiveMCM
	/// </summary>
	class MCMDBGetActiveMcmCommand : MCMDBCommand
	{
		public MCMDBGetActiveMcmCommand() : base("GetActiveMCM") { }
	}


	/// <summary>
	/// JSON Database command: InsertMCM
	/// </summary>
	class MCMDBInsertMcmCommand : MCMDBCommand
	{
		/// <summary>
		/// The record is stored as an MCMRecord object here, but after a JSON round trip it arrives
		/// as a JContainer.
		/// </summary>
		public MCMDBInsertMcmCommand(MCMRecord mcm, bool activate) : base("InsertMCM", "MCM", mcm, "Activate", activate) { }

		/// <summary>
		/// InsertMCM:  Activate parameter
		/// </summary>
		static public bool? Activate(JsonCommand cmd)
		{
			if (cmd.Parameters == null)
				return null;
			if (!cmd.Parameters.ContainsKey("Activate"))
				return null;
			return cmd.ParameterAs<bool>("Activate");
		}

		/// <summary>
		/// InsertMCM:  Returned inserted MCM
		/// </summary>
		static public MCMHeader InsertedMCM(JsonCommand cmd)
		{
			if (cmd.Response == null)
				return null;
			if (!cmd.Response.ContainsKey("MCM"))
				return null;
			return cmd.ResponseAs<MCMHeader>("MCM");
		}

	}


	/// <summary>
	/// JSON Database command: DeleteAllMCM
	/// </summary>
	class MCMDBDeleteAllMcmCommand : MCMDBCommand
	{
		public MCMDBDeleteAllMcmCommand() : base("DeleteAllMCM") { }
	}


	/// <summary>
	/// JSON Database command: DeleteMCM
	/// </summary>
	class MCMDBDeleteMcmCommand : MCMDBCommand
	{
		public MCMDBDeleteMcmCommand(long id) : base("DeleteMCM", "Id", id) { }

		public MCMDBDeleteMcmCommand(string name) : base("DeleteMCM", "Name", name) { }

		/// <summary>
		/// FindMCM:  Id parameter
		/// </summary>
		static public long? Id(JsonCommand cmd)
		{
			if (cmd.Parameters == null)
				return null;
			if (!cmd.Parameters.ContainsKey("Id"))
				return null;
			return cmd.ParameterAs<long>("Id");
		}

		/// <summary>
		/// FindMCM:  Name parameter
		/// </summary>
		static public string Name(JsonCommand cmd)
		{
			if (cmd.Parameters == null)
				return null;
			if (!cmd.Parameters.ContainsKey("Name"))
				return null;
			return cmd.ParameterAs<string>("Name");
		}
	}
}
