namespace AlbeNex.LR.Common11.Settings.Config;

/// <summary>
/// Zero is the default for an unset field, so an uninitialized device kind reads as Unknown rather
/// than as a real device.
/// </summary>
internal enum DeviceType
{
    Unknown = 0,
    LaserRadar = 1,
    DepthProbe = 2
}

/// <summary>
/// Disabled is zero, so an unset mode captures no key events at all.
/// </summary>
internal enum KeyboardHookMode
{
    Disabled = 0,

    // Capture key events for localized hooks (eg, EditTextBox, ProductUserControl), and
    // ignore key events and allow normal processing by Windows for global hooks (application or system).
    Local = 1,

    // Capture key events for both local and global hooks.
    Global = 2
}

/// <summary>
/// The enums for these values are where they are used in the Settings.
/// Physical display units are read and written as an unqualified string value.
/// For example:
///     SystemData = {
///         DisplayUnits = {
///             Pressure = Inch,
///             LinearVelocity = Millimeter
///         }
///     }
/// If the quantities change, change this enum so the UI will default for new settings
/// </summary>
[RequiredPublicType("Used by public UI11 controls from Toolkit XAML.")]
public enum UnitType
{
    /// <summary>
    /// Zero marks a value with no physical unit, and it is also what an unset field holds.
    /// </summary>
    None = 0,

    Angular = 1,

    Linear = 2,

    Temperature = 3,

    Pressure = 4,

    Frequency = 5,

    Humidity = 6,

    Decibel = 7,

    Voltage = 8,

    LinearAcceleration = 9,

    AngularVelocity = 10
}

/// <summary>
/// User levels for services.  Defines roles to a performed by individual users and which features (such as configuration options)
/// are accessible to them.  Also see <seealso cref="ExpertLevel"/>. <para>
/// This enumeration is copied from the one in LaserCAL, file LRConstants.h. </para>
/// Users in Normal, Service and Production levels can toggle to Expert mode, which hides advanced checks in UI. 
/// Developer users are always in Expert mode, and have hidden check boxes that control files that tests dump and use as output
/// </summary>
[RequiredPublicType("Used by the public ToolkitUI11 ToolDefinition from Toolkit11 XAML.")]
public enum UserLevel
{
    /// <summary>
    /// Values are implicit and ordered from 0, so Normal, Service, Production, Developer read as 0
    /// to 3; reordering or inserting members changes every stored or compared level.
    /// </summary>
    Normal = 0,
    Service,
    Production,
    Developer,
    /// <summary>
    /// None takes the next value after Developer, so a numeric comparison of levels ranks None
    /// above Developer.
    /// </summary>
    None
}

/// <summary>
/// Types used for setting display units.  These preferences are used for user interactions, but all measurements are internally always Metric.
/// </summary>
internal enum PressureUnit
{
    /// <summary>
    /// Zero is the default for each display unit enum, so an unset pressure preference shows mbar;
    /// the other unit enums likewise default to their first member.
    /// </summary>
    mbar = 0,
    Pascal,
    Kilopascal,
    mmHg,
    inHg,
    psi
}

/// <summary>
/// Types used for setting display units.  These preferences are used for user interactions, but all measurements are internally always Metric.
/// </summary>
internal enum LinearUnit
{
    Meter = 0,
    Millimeter,
    Micron,
    Inch
}

/// <summary>
/// Types used for setting display units.  These preferences are used for user interactions, but all measurements are internally always Metric.
/// </summary>
internal enum TemperatureUnit
{
    Celsius = 0,
    Fahrenheit
}

/// <summary>
/// Types used for setting display units.  These preferences are used for user interactions, but all measurements are internally always Metric.
/// </summary>
internal enum AngularUnit
{
    Radians = 0,
    Degrees
}

/// <summary>
/// Types used for setting display units.  These preferences are used for user interactions, but all measurements are internally always Metric.
/// </summary>
internal enum FrequencyUnit
{
    Hertz = 0,
    Kilohertz,
    Megahertz
}

/// <summary>
/// Types used for setting display units.  These preferences are used for user interactions, but all measurements are internally always Metric.
/// </summary>
internal enum AngularVelocityUnit
{
    RadPerSecond = 0,
    DegreePerSecond
}
/// <summary>
/// Types used for setting display units.  These preferences are used for user interactions, but all measurements are internally always Metric.
/// </summary>
internal enum LinearAccelerationUnit
{
    MeterPerSecondSquared = 0,
    g
}
