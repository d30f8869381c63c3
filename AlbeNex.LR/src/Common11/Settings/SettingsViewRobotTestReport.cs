/*
 * Stores the twelve certified tooling-ball distances as settings under the Robot Test Report node,
 * along with the source file, the import time and the last browsed Automeasure folder. Every
 * setter is private. Outside code changes the distances only through SetDistances, which writes
 * all twelve in one call together with the file and time, and SetLastAmFolder updates the folder
 * on its own. Distances reads the values back in the same order SetDistances writes them, so index
 * i always means the distance between balls i+1 and i+2.
 */
namespace AlbeNex.LR.Common11.Settings;

using AlbeNex.LR.Common11.Settings.Config;

[ConfigNodeDescriptor("Application/Robot Test Report", "Robot Test Report Settings")]
internal class SettingsViewRobotTestReport : SettingsViewBase
{
    public SettingsViewRobotTestReport(IConfigRoot root) : base(root)
    {
    }

    /// <summary>
    /// Every distance entry has the same shape down to Distance12_13: default 0.0, declared range
    /// [0.0, 2.0], UnitType.Linear, and the user levels Production and Developer. Only the path and
    /// the ball numbers change.
    /// </summary>
    [ConfigEntryDescriptor("Application/Robot Test Report/Distance 1-2", 0.0, typeof(double), "Certified distance between tooling balls 1 and 2", UnitType.Linear, "[0.0,2.0]", UserLevel.Production, UserLevel.Developer, "")]
    public double Distance1_2 { get => HelperGet<double>(); private set => HelperSet(value); }
    [ConfigEntryDescriptor("Application/Robot Test Report/Distance 2-3", 0.0, typeof(double), "Certified distance between tooling balls 2 and 3", UnitType.Linear, "[0.0,2.0]", UserLevel.Production, UserLevel.Developer, "")]
    public double Distance2_3 { get => HelperGet<double>(); private set => HelperSet(value); }
    [ConfigEntryDescriptor("Application/Robot Test Report/Distance 3-4", 0.0, typeof(double), "Certified distance between tooling balls 3 and 4", UnitType.Linear, "[0.0,2.0]", UserLevel.Production, UserLevel.Developer, "")]
    public double Distance3_4 { get => HelperGet<double>(); private set => HelperSet(value); }
    [ConfigEntryDescriptor("Application/Robot Test Report/Distance 4-5", 0.0, typeof(double), "Certified distance between tooling balls 4 and 5", UnitType.Linear, "[0.0,2.0]", UserLevel.Production, UserLevel.Developer, "")]
    public double Distance4_5 { get => HelperGet<double>(); private set => HelperSet(value); }
    [ConfigEntryDescriptor("Application/Robot Test Report/Distance 5-6", 0.0, typeof(double), "Certified distance between tooling balls 5 and 6", UnitType.Linear, "[0.0,2.0]", UserLevel.Production, UserLevel.Developer, "")]
    public double Distance5_6 { get => HelperGet<double>(); private set => HelperSet(value); }
    [ConfigEntryDescriptor("Application/Robot Test Report/Distance 6-7", 0.0, typeof(double), "Certified distance between tooling balls 6 and 7", UnitType.Linear, "[0.0,2.0]", UserLevel.Production, UserLevel.Developer, "")]
    public double Distance6_7 { get => HelperGet<double>(); private set => HelperSet(value); }
    [ConfigEntryDescriptor("Application/Robot Test Report/Distance 7-8", 0.0, typeof(double), "Certified distance between tooling balls 7 and 8", UnitType.Linear, "[0.0,2.0]", UserLevel.Production, UserLevel.Developer, "")]
    public double Distance7_8 { get => HelperGet<double>(); private set => HelperSet(value); }
    [ConfigEntryDescriptor("Application/Robot Test Report/Distance 8-9", 0.0, typeof(double), "Certified distance between tooling balls 8 and 9", UnitType.Linear, "[0.0,2.0]", UserLevel.Production, UserLevel.Developer, "")]
    public double Distance8_9 { get => HelperGet<double>(); private set => HelperSet(value); }
    [ConfigEntryDescriptor("Application/Robot Test Report/Distance 9-10", 0.0, typeof(double), "Certified distance between tooling balls 9 and 10", UnitType.Linear, "[0.0,2.0]", UserLevel.Production, UserLevel.Developer, "")]
    public double Distance9_10 { get => HelperGet<double>(); private set => HelperSet(value); }
    [ConfigEntryDescriptor("Application/Robot Test Report/Distance 10-11", 0.0, typeof(double), "Certified distance between tooling balls 10 and 11", UnitType.Linear, "[0.0,2.0]", UserLevel.Production, UserLevel.Developer, "")]
    public double Distance10_11 { get => HelperGet<double>(); private set => HelperSet(value); }
    [ConfigEntryDescriptor("Application/Robot Test Report/Distance 11-12", 0.0, typeof(double), "Certified distance between tooling balls 11 and 12", UnitType.Linear, "[0.0,2.0]", UserLevel.Production, UserLevel.Developer, "")]
    public double Distance11_12 { get => HelperGet<double>(); private set => HelperSet(value); }
    [ConfigEntryDescriptor("Application/Robot Test Report/Distance 12-13", 0.0, typeof(double), "Certified distance between tooling balls 12 and 13", UnitType.Linear, "[0.0,2.0]", UserLevel.Production, UserLevel.Developer, "")]
    public double Distance12_13 { get => HelperGet<double>(); private set => HelperSet(value); }

    /// <summary>
    /// Written only by SetDistances, from its importedFromFile argument, with no check on the path.
    /// </summary>
    [ConfigEntryDescriptor("Application/Robot Test Report/Imported From File", "", typeof(string), "Full path of the text file the certified distances were last imported from", UnitType.None, "", UserLevel.Production, UserLevel.Developer, "")]
    public string ImportedFromFile { get => HelperGet<string>(); private set => HelperSet(value); }
    /// <summary>
    /// Kept as text rather than a date. SetDistances writes the round-trip "o" form, which
    /// DateTime.Parse with DateTimeStyles.RoundtripKind turns back into the same instant and kind.
    /// </summary>
    [ConfigEntryDescriptor("Application/Robot Test Report/Imported Date", "", typeof(string), "Date/time the certified distances were last imported (round-trip UTC string)", UnitType.None, "", UserLevel.Production, UserLevel.Developer, "")]
    public string ImportedDate { get => HelperGet<string>(); private set => HelperSet(value); }
    /// <summary>
    /// Written only by SetLastAmFolder, which passes along whatever folder string it is given.
    /// </summary>
    [ConfigEntryDescriptor("Application/Robot Test Report/Last Automeasure Folder", "", typeof(string), "Folder the Robot Test Report page's Automeasure file pickers last browsed to", UnitType.None, "", UserLevel.Production, UserLevel.Developer, "")]
    public string LastAmFolder { get => HelperGet<string>(); private set => HelperSet(value); }

    /// <summary>
    /// The twelve certified distances, in meters, along the sphere chain in report
    /// order (distances 1-2 through 12-13).
    /// </summary>
    public double[] Distances => new double[]
    {
        Distance1_2, Distance2_3, Distance3_4, Distance4_5, Distance5_6, Distance6_7,
        Distance7_8, Distance8_9, Distance9_10, Distance10_11, Distance11_12, Distance12_13
    };

    /// <summary>
    /// Persists the certified distances together with the file and date of the import.
    /// </summary>
    public void SetDistances(double[] distancesMeters, string importedFromFile, DateTime importedDateUtc)
    {
        // The length is checked before any assignment, so a wrong-length array throws while every
        // stored distance is still unchanged, rather than leaving a partial set. A null array
        // fails on Length before this check can throw its ArgumentException.
        if (distancesMeters.Length != 12)
        {
            throw new ArgumentException("Expected exactly 12 distances.", nameof(distancesMeters));
        }

        // Element i goes to the distance between balls i+1 and i+2, so distancesMeters[0] is 1-2
        // and distancesMeters[11] is 12-13, the same order the Distances property returns.
        Distance1_2 = distancesMeters[0];
        Distance2_3 = distancesMeters[1];
        Distance3_4 = distancesMeters[2];
        Distance4_5 = distancesMeters[3];
        Distance5_6 = distancesMeters[4];
        Distance6_7 = distancesMeters[5];
        Distance7_8 = distancesMeters[6];
        Distance8_9 = distancesMeters[7];
        Distance9_10 = distancesMeters[8];
        Distance10_11 = distancesMeters[9];
        Distance11_12 = distancesMeters[10];
        Distance12_13 = distancesMeters[11];
        // The file path and import time are written after the distances, so once this method
        // returns they describe the set just stored.
        ImportedFromFile = importedFromFile;
        // The "o" format keeps full precision and the kind. A UTC value ends in Z, a Local value
        // gets an offset and an Unspecified one gets neither, so the stored text shows a UTC time
        // only when the argument's Kind is Utc.
        ImportedDate = importedDateUtc.ToString("o");
    }

    /// <summary>
    /// Remembers the folder the Robot Test Report page's Automeasure file pickers last
    /// browsed to, so the next Import Certified Distances / Browse pick starts there.
    /// </summary>
    public void SetLastAmFolder(string folder)
    {
        // Nothing here checks the folder string, or whether the folder exists, before it is handed
        // to the setter.
        LastAmFolder = folder;
    }
}
