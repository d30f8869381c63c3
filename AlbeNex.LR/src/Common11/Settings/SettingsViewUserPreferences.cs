/*
 * Holds general user preferences, such as the last connection, auto-connect and video-on-connect
 * flags, the keyboard shortcut mode and the steering key interval, read and written through the
 * base class helpers over the configuration root. The keyboard mode is stored as text and parsed
 * on each read, and a stored Global value is reported as Local.
 */
using System;
using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.Common11.Settings
{
    /// <summary>
    /// Configuration settings for the User Preferences of the application
    /// </summary>
    [ConfigNodeDescriptor("Application/User Preferences", "Common User Preferences")]
    [ConfigNodeDescriptor("Application/User Preferences/Video", "Video Window Settings")]
    internal class SettingsViewUserPreferences : SettingsViewBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="root">The root configuration node</param>
        public SettingsViewUserPreferences(IConfigRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// Address of last Connection
        /// </summary>
        [ConfigEntryDescriptor("Application/User Preferences/Last Connection Address", "", typeof(string), "Address of most recent connection", UnitType.None, "", UserLevel.Normal, UserLevel.None)]
        public string LastConnectionAddress
        {
            get { return HelperGet<string>(); }
            set { HelperSet<string>(value); }
        }

        /// <summary>
        /// Host name of Last Connection
        /// </summary>
        [ConfigEntryDescriptor("Application/User Preferences/Last Connection Host Name", "<unknown>", typeof(string), "Host name of most recent connection", UnitType.None, "", UserLevel.Normal, UserLevel.None)]
        public string LastConnectionHostName
        {
            // Default "<unknown>" stands for a host name that has not been recorded yet; the
            // address entry above defaults to the empty string instead.
            get { return HelperGet<string>(); }
            set { HelperSet<string>(value); }
        }

        /// <summary>
        /// Auto Connect enabled?
        /// </summary>
        [ConfigEntryDescriptor("Application/User Preferences/Allow AutoConnect", false, typeof(bool), "Should application allow automatic reconnection to the last connected device?", UnitType.None, "", UserLevel.Normal, UserLevel.Normal)]
        public bool AllowAutoConnect
        {
            get { return HelperGet<bool>(); }
            set { HelperSet<bool>(value); }
        }

        /// <summary>
        /// Start video on connect enabled?
        /// </summary>
        [ConfigEntryDescriptor("Application/User Preferences/Start Video On Connect", false, typeof(bool), "Should application start video on connect automatically?", UnitType.None, "", UserLevel.Normal, UserLevel.Normal)]
        public bool StartVideoOnConnect
        {
            get { return HelperGet<bool>(); }
            set { HelperSet<bool>(value); }
        }

        /// <summary>
        /// Keyboard Hook Mode
        /// </summary>
        [ConfigEntryDescriptor("Application/User Preferences/Keyboard Shortcut Mode", "Local", typeof(string), "Mode for Keyboard Controls", UnitType.None, "{Disabled|Local}", UserLevel.Normal, UserLevel.Normal)]
        public KeyboardHookMode KeyboardHookMode
        {
            // Parses the stored text each time and never returns Global: the descriptor's choices
            // are only Disabled and Local.
            get 
            { 
                string keyboardHookModeStr = HelperGet<string>();
                Object outEnum;
                if (Enum.TryParse(typeof(KeyboardHookMode), keyboardHookModeStr, out outEnum))
                {
                    KeyboardHookMode hookMode = (KeyboardHookMode)outEnum;
                    // A stored or assigned Global is reported as Local, so callers see only
                    // Disabled or Local even if Global was written through the setter.
                    return (hookMode == KeyboardHookMode.Global) ? KeyboardHookMode.Local : hookMode;           
                }
                else
                {
                    // Unparsable text reads as Local, the descriptor default.
                    return KeyboardHookMode.Local;
                }
            }
            // Passes the enum itself to HelperSet, whereas the unit setters in this namespace pass
            // value.ToString().
            set { HelperSet<KeyboardHookMode>(value); }
        }

        /// <summary>
        /// The time between accepted Beam Steering key presses
        /// </summary>
        [ConfigEntryDescriptor("Application/User Preferences/Steering Key Refresh Rate", 100, typeof(int), 
            "Time in ms between Keyboard presses that will be accepted.", 
            UnitType.None, "[0,10000]", UserLevel.Developer, UserLevel.Developer)]
        public int BeamSteeringKeyRefreshRate
        {
            // Milliseconds between accepted steering key presses per its descriptor: default 100,
            // range [0,10000], at Developer level.
            get { return HelperGet<int>(); }
            set { HelperSet<int>(value); }
        }

    }
}
