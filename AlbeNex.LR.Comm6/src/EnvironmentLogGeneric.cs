using System;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using System.Text;
using System.IO;
using AlbeNex.LR.Core6;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Comm6
{
	/// <summary>
	/// Handles logging environment data as returned by the scanner.  
	/// </summary>
	internal abstract class EnvironmentLogGeneric
	{
		private string _hostName;

		protected abstract string LogFileBaseName { get; }
		
		protected abstract ClrEnvironment[] SensorsToLog { get; }

		protected EnvironmentLogGeneric(string hostName) { _hostName = hostName; }
		private EnvironmentLogGeneric() { }

		// Derived class may override to provide custom column names 
		protected virtual string[] ColumnNames
		{
			get 
			{
				string[] names = new string[SensorsToLog.Length];

				int i = 0;
				foreach (ClrEnvironment sensor in SensorsToLog)
					names[i++] = sensor.ToString();

				return names;
			}
		}

		/// <summary>
		/// Performs logging preparing new log file, if necessary, and logging the environmental data.
		/// </summary>
		/// <param name="env">environmental data to log</param>
		public void LogEnvironmentData(ITxnClrEnvironmentGeneric env)
		{
			// The name is captured once so that the error message names the file that was
			// attempted.
			string logname = EnvLogName;
			try
			{
				// Initialize runs on every call, so a log that was deleted or moved away by Backup
				// gets a fresh header before the next row.
				Initialize();
				if (env != null)
				{
					string s = GetEnvData(env);
					// Each line opens and closes the file, so nothing is held open between
					// readings. ASCII encoding turns any non-ASCII character into '?'.
					using (StreamWriter sw = new StreamWriter(logname, true, Encoding.ASCII))
						sw.WriteLine(s);
				}
			}
			catch (Exception e)
			{
				MError.Dismiss(string.Format("Error writing environmental log line to '{0}'", logname), e);
			}
		}

		/// <summary>
		/// Prepares environment log file if needed to log information
		/// </summary>
		public void Initialize()
		{
			try
			{
				bool newFile = true;

				// An empty file that already exists is treated as new, so it still gets a header.
				if (File.Exists(EnvLogName) && new FileInfo(EnvLogName).Length > 0)
				{
					newFile = false; // log exists and has data
				}

				if (newFile)
					WriteHeader();
			}
			catch (Exception e)
			{
				MError.Dismiss(string.Format("Error opening environment log file '{0}'", EnvLogName), e);
			}
		}

		/// <summary>
		/// Backs up current log file if it exists.  
		/// </summary>
		public void Backup()
		{
			string fName = EnvLogName;

			if (File.Exists(fName))
			{
				var t1 = DateTime.Now;

				// The timestamp is fourteen digits, year through seconds, for example
				// 20240102030405.
				string ts = string.Format("{0:D4}{1:D2}{2:D2}{3:D2}{4:D2}{5:D2}", t1.Year, t1.Month, t1.Day, t1.Hour, t1.Minute, t1.Second);

				// The name always ends in ".txt", so the stamp goes just before the extension, as
				// in EnvironmentStateLog_host_20240102030405.txt.
				var iLast = fName.LastIndexOf('.');
				string suffix = "_" + ts;
				var n = fName.Insert(iLast, suffix);

				// Two backups within the same second produce the same name, and File.Move then
				// throws because the target exists.
				File.Move(fName, n);
			}
		}

		/// <summary>
		/// Gets the name of the current environmental log file.  This may return an empty
		/// string if the log directory could not be determined.
		/// </summary>
		public string EnvLogName
		{
			get
			{
				string sDir = "";

				try
				{
					// If this fails, sDir stays empty and the log file name is relative to the
					// current working directory.
					sDir = LRLogFiles.MainLogFolder(_hostName);
				}
				catch (Exception e)
				{
					MError.Dismiss("Unable to determine/create main log folder", e);
				}

				return Path.Combine(sDir, LogFileBaseName + _hostName + ".txt");
			}
		}

		/// <summary>
		/// Writes header that identifies the environmental data being logged.
		/// </summary>
		private void WriteHeader()
		{
			using (StreamWriter sw = new StreamWriter(EnvLogName, true, Encoding.ASCII))
			{
				sw.WriteLine(string.Format("Environmental Data for: {0}", _hostName));

				var sb1 = new StringBuilder();

				// A unit with no case here adds no column, which would shift the units row against
				// the data columns.
				foreach (ClrEnvironment sensor in SensorsToLog)
				{
					switch (EnvironmentEnumHelper.GetUnits(sensor))
					{
					case ClrEnvironmentUnit.Unknown:
						sb1.Append("??,");
						break;
					case ClrEnvironmentUnit.Unitless:
						sb1.Append("Unitless,");
						break;
					case ClrEnvironmentUnit.mBar:
						sb1.Append("mbars,");
						break;
					case ClrEnvironmentUnit.Degrees_C:
						sb1.Append("Celsius,");
						break;
					case ClrEnvironmentUnit.Percent_RH:
						sb1.Append("%,");
						break;
					case ClrEnvironmentUnit.Radians:
						sb1.Append("Radians,");
						break;
					case ClrEnvironmentUnit.Volts:
						sb1.Append("Volts,");
						break;
					case ClrEnvironmentUnit.Boolean:
						sb1.Append("Boolean,");
						break;
					case ClrEnvironmentUnit.DateTime:
						sb1.Append("DateTime,");
						break;
					case ClrEnvironmentUnit.kHz:
						sb1.Append("kHz,");
						break;
					case ClrEnvironmentUnit.g:
						sb1.Append("g,");
						break;
					default:
						break;
					}
				}

				// The file has three header lines: the host line, the units row and the column
				// names row, each without a trailing comma.
				sw.WriteLine((sb1.ToString().TrimEnd(new char[] { ',' })));

				sb1 = new StringBuilder();

				foreach (string cname in ColumnNames)
				{
					sb1.Append(cname);        
					sb1.Append(',');
				}
				
				sw.WriteLine(sb1.ToString().TrimEnd(new char[] { ',' })); // write columns headings with no trailing delimiter
			}

		}

		/// <summary>
		/// Convert environment enums to a string for file logging purposes
		/// </summary>
		/// <param name="env">environmental data</param>
		/// <returns>string</returns>
		private string GetEnvData(ITxnClrEnvironmentGeneric env)
		{
			if (env == null)
				return "";

			var sb = new StringBuilder();

			// The values are written in the order of SensorsToLog, which must match the order of
			// the units row and ColumnNames.
			foreach(ClrEnvironment sensor in SensorsToLog)
			{
				string s = EnvironmentEnumHelper.FormatEnvironmentValueForLog(sensor, env.GetEnvironmentValue(sensor));
				sb.Append(s);
				sb.Append(',');
			}

			return sb.ToString().TrimEnd(new char[] { ',' });
		}
	}
}
