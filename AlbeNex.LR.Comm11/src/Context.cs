using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Comm11.BroadcastListener;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.LibFel;

namespace AlbeNex.LR.Comm11;

/// <summary>
/// Defines the <see cref="Context" />
/// </summary>
internal class Context : IDisposable
{
    private static readonly string ServicePasswordHash = "<SERVICE_PASSWORD_HASH>";
    private static readonly string ProductionPasswordHash = "<PRODUCTION_PASSWORD_HASH>";
    private static readonly string DeveloperPasswordHash = "<DEVELOPER_PASSWORD_HASH>";

    /// <summary>
    /// The Lazy is given an already built value, so the Context is constructed when the type
    /// initializes, not on first access to Instance.
    /// </summary>
    private static readonly Lazy<Context> _context = new(
        new Context());

    /// <summary>
    /// Gets the Instance
    /// </summary>
    public static Context Instance => _context.Value;

    private readonly Lock _lock = new();
    private readonly Lock _applicationSettingsSaveLock = new();

    private int _isApplicationSettingsDirty;
    private int _disposed;

    /// <summary>
    /// Initializes a new instance of the <see cref="Context"/> class.
    /// </summary>
    private Context()
    {
        ApplicationSettings = new ApplicationSettings();
        // Any config entry change marks the settings dirty; only SaveApplicationSettings clears
        // the flag.
        ApplicationSettings.ConfigEntryChanged += (_, _) => Interlocked.Exchange(ref _isApplicationSettingsDirty, 1);

        LrBroadcastInfoListener = new LrBroadcastInfoListener();

        CurrentUserLevel = UserLevel.Normal;
        AttachLibFelLogging();
    }

    private void AttachLibFelLogging()
    {
        // The handler is attached once, in the constructor, for the life of the single instance.
        LogHandler.Instance().OnLogMessage += Context_OnLogLibFelMessage;
    }

    private void Context_OnLogLibFelMessage(object sender, LogMessageEventArgs e)
    {
        // create logger for the specific LibFel module i.e. LibFel.XXXX
        ILog libFelLogger = LogManager.GetLogger($"LibFel.{e.LogName}");
        // Each native module logs under its own logger name, LibFel followed by the module's
        // LogName.
        libFelLogger.Log(e.Severity.ToLog4NetLevel(), e.Message);
    }

    /// <summary>
    /// Persists/Saves the application settings to file.
    /// <remarks>
    /// Thread-safe. Settings are only written to disk when
    /// they are dirty (config entry changed since last save),
    /// unless <paramref name="force"/> is true.
    /// </remarks>
    /// </summary>
    /// <param name="force">when true, force to save regardless</param>
    public void SaveApplicationSettings(bool force = false)
    {
        using Lock.Scope scope = _applicationSettingsSaveLock.EnterScope();

        // The flag is cleared before saving, so a change made while Save runs sets it again and is
        // picked up by the next call instead of being lost.
        int isDirty = Interlocked.Exchange(ref _isApplicationSettingsDirty, 0);

        // A forced save writes even when clean; the dirty flag has already been cleared either
        // way.
        if (!force && isDirty == 0)
        {
            return;
        }

        // When Save reports failure the flag is set back to 1, so a later unforced call retries
        // even if no entry changed in the meantime.
        if (!ApplicationSettings.Save())
        {
            // save failed, mark dirty again so next save retries
            Interlocked.Exchange(ref _isApplicationSettingsDirty, 1);
        }
    }

    /// <summary>
    /// Gets the ApplicationSettings
    /// </summary>
    public ApplicationSettings ApplicationSettings { get; }

    /// <summary>
    /// Gets the LR broadcast info listener for LR status 
    /// </summary>
    public LrBroadcastInfoListener LrBroadcastInfoListener { get; }

    /// <summary>
    /// Gets the operating-system facts the file paths are built from
    /// </summary>
    public OSManager OSManager { get; } = new();

    /// <summary>
    /// Gets the CurrentUserLevel control
    /// </summary>
    public UserLevel CurrentUserLevel { get; private set; }

    /// <summary>
    /// Event OnUserLevelChanged
    /// </summary>
    public event EventHandler<ValueChangedEventArgs<UserLevel>> OnUserLevelChanged;

    public void Dispose()
    {
        // Only the first Dispose call does the work; repeated or concurrent calls return at once.
        if (Interlocked.Exchange(ref _disposed, 1) != 0)
        {
            return;
        }

        LogManager.GetLogger().Info($"{nameof(Context)}.{nameof(Dispose)}()");
        // This is an unforced save, so it writes only when settings changed since the last save.
        SaveApplicationSettings();
        LrBroadcastInfoListener.Dispose();
    }

    /// <summary>
    /// Set the user level
    /// </summary>
    /// <param name="desiredLevel">The desired level</param>
    /// <param name="password">The optional password needed to switch to a service, production or developer mode</param>
    /// <returns>The current user level</returns>
    public UserLevel SetUserLevel(UserLevel desiredLevel, string password = null)
    {
        using var scope = _lock.EnterScope();

        // Asking for the current level needs no password and raises no event.
        if (CurrentUserLevel == desiredLevel)
        {
            return CurrentUserLevel;
        }

        // check password
        if (!IsPasswordValid(desiredLevel, password))
        {
            // password failed, return the current user level
            LogManager.GetLogger().Warn($"Invalid password for {desiredLevel} user level.");

            return CurrentUserLevel;
        }

        UserLevel previousLevel = CurrentUserLevel;

        // set the new user level
        CurrentUserLevel = desiredLevel;

        // fire off the event
        try
        {
            // The event is raised while _lock is held, with the level already changed.
            OnUserLevelChanged?.Invoke(this, new ValueChangedEventArgs<UserLevel>(previousLevel, desiredLevel));
        }
        catch (Exception e)
        {
            // A handler exception is swallowed, so the new level stays set and is still returned.
            ExceptionHelper.Dismiss(e, $"Exception raising {nameof(OnUserLevelChanged)} event");
        }

        return CurrentUserLevel;
    }

    /// <summary>
    /// Validate password for desiredLevel
    /// </summary>
    /// <param name="desiredLevel">The desired level</param>
    /// <param name="password">The password needed to switch to a service, production or developer mode</param>
    /// <returns>Return true if the desiredLevel is not higher than the current user level or the password matches the desired level</returns>
    private bool IsPasswordValid(UserLevel desiredLevel, string password)
    {
        // This relies on the enum order of UserLevel: the same or a lower level needs no password.
        if (desiredLevel <= CurrentUserLevel)
        {
            // lowering the user level does not require password
            return true;
        }

        // the password is required
        if (string.IsNullOrEmpty(password))
        {
            return false;
        }

        // The stored hashes are compared against the Base64 text of the SHA-256 digest of the
        // UTF-8 password bytes.
        string passwordHash = HashPassword(password);

        return desiredLevel switch
        {
            UserLevel.Service => string.Equals(passwordHash, ServicePasswordHash, StringComparison.OrdinalIgnoreCase),
            UserLevel.Production => string.Equals(passwordHash, ProductionPasswordHash, StringComparison.OrdinalIgnoreCase),
            UserLevel.Developer => string.Equals(passwordHash, DeveloperPasswordHash, StringComparison.OrdinalIgnoreCase),
            _ => false
        };
    }

    private static string HashPassword(string password)
    {
        return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(password)));
    }
}
