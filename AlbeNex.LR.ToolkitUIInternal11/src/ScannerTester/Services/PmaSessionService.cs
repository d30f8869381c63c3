/*
 * Keeps at most one PMA test session in memory and saves it as indented JSON, writing enums as
 * names. NewSession builds a session, creates a folder named from the cleaned serial number and
 * start time, and writes the file. LoadSession reads a session back and remembers the file it came
 * from. Each update or add method does nothing when no session is active; otherwise it changes the
 * session and saves it at once.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Services
{
	internal partial class PmaSessionService: ObservableObject
	{
		private static readonly JsonSerializerOptions SerializerOptions = new JsonSerializerOptions()
		{
			WriteIndented = true,
			Converters = { new JsonStringEnumConverter() }
		};

		/// <summary>
		/// Setting ActiveSession also raises a change for IsSessionActive, so bindings on either
		/// value refresh together.
		/// </summary>
		[ObservableProperty, NotifyPropertyChangedFor(nameof(IsSessionActive))]
		public partial PmaTestSession? ActiveSession { get; private set; }

        public bool IsSessionActive => ActiveSession != null;

        public string GetLogFolder(string hostName)
        {
            if (ActiveSession?.SessionFolder != null)
                return ActiveSession.SessionFolder;

            // CreateDirectory does nothing if the folder already exists, so repeated calls are
            // harmless.
            string path = Path.Combine(PathHelper.UserRootFolder(hostName), "PMA Tests", "PMA-Unnamed");
            Directory.CreateDirectory(path);
            return path;
        }

        public void NewSession(string serialNumber, string technicianName, string measurementsBaseFolder, GeneralSettingsSnapshot settings, Controller? controller = null)
		{
			var session = new PmaTestSession
			{
				SerialNumber = serialNumber,
				TechnicianName = technicianName,
				StartedAt = DateTime.Now,
				Settings = settings,
				ScannerInfoItems = controller != null ? SystemInfo.SystemInfoItems(controller) : null
            };

			// Splitting on invalid file-name characters and joining the pieces removes them, so
			// "AB/12" becomes "AB12".
			string safeSn = string.Concat(serialNumber.Split(Path.GetInvalidFileNameChars()));
			// The timestamp goes down to the minute, so two sessions for one serial started in the
			// same minute get the same folder.
			string timestamp = session.StartedAt.ToString("yyyy-MM-dd_HHmm");
			string folder = Path.Combine(measurementsBaseFolder, "PMA Tests", $"PMA-{safeSn}_{timestamp}");
			Directory.CreateDirectory(folder);

			string folderName = Path.GetFileName(folder);
			// The JSON file is named after its folder, so folder "PMA-AB12_x" holds
			// "PMA-AB12_x.json".
			session.JsonFilePath = Path.Combine(folder, folderName + ".json");

			// ActiveSession must be set before SaveSession runs, because SaveSession reads the
			// path from it.
			ActiveSession = session;
			SaveSession();
		}

		public void LoadSession(string filePath)
		{
			string json = System.IO.File.ReadAllText(filePath);
			var session = JsonSerializer.Deserialize<PmaTestSession>(json, SerializerOptions)
				?? throw new InvalidDataException($"Could not deserialize PMA session from '{filePath}'.");
			// The file path is set after reading, so later saves write back to the file that was
			// loaded.
			session.JsonFilePath = filePath;
			ActiveSession = session;
		}

		public void SaveSession()
		{
			if (ActiveSession?.JsonFilePath == null)
				return;

			string json = JsonSerializer.Serialize(ActiveSession, SerializerOptions);
			System.IO.File.WriteAllText(ActiveSession.JsonFilePath, json);
		}

		public void UpdateSettingsSnapshot(GeneralSettingsSnapshot settings)
		{
			if(ActiveSession == null)
				return;

			ActiveSession.Settings = settings;
			SaveSession();
		}

		public void UpdateHomingResults(HomingTestResults results)
		{
			if(ActiveSession == null)
				return;

			ActiveSession.Homing = results;
			// Changing a member of the same object does not run the ActiveSession setter, so the
			// change is raised by hand to refresh bindings.
			OnPropertyChanged(nameof(ActiveSession));
			SaveSession();
		}

		public void UpdateBacklashResults(List<BacklashSubTestResults> results)
		{
			if (ActiveSession == null)
				return;

			ActiveSession.BacklashResults = results;
			OnPropertyChanged(nameof(ActiveSession));
			SaveSession();
		}

		public void UpdateAlpha3Results(Alpha3Results results)
		{
			if (ActiveSession == null)
				return;

			ActiveSession.Alpha3 = results;
			OnPropertyChanged(nameof(ActiveSession));
			SaveSession();
		}

		public void UpdateAccuracyResults(List<AccuracySubTestResults> results)
		{
			if (ActiveSession == null)
				return;

			ActiveSession.AccuracyResults = results;
			OnPropertyChanged(nameof(ActiveSession));
			SaveSession();
		}

		public void AddA1A3Snapshot(string fileName, double xRangeAsec, double yRangeAsec)
		{
			if (ActiveSession == null)
				return;

			// The two lists are filled side by side, so index i in each refers to the same
			// snapshot.
			ActiveSession.A1A3SnapshotFileNames.Add(fileName);
			ActiveSession.A1A3SnapshotSpreads.Add(new A1A3SnapshotSpread(xRangeAsec, yRangeAsec));
			OnPropertyChanged(nameof(ActiveSession));
			SaveSession();
		}
	}
}
