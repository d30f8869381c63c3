/*
 * Models one request/response exchange with the camera server as a command name plus loosely typed
 * parameter and response dictionaries. Every supported operation has a static Build method that
 * fills the request and a Parse method that reads the reply. A caller builds a command, the
 * controller serializes it inside a transaction and sends it, and the reply comes back as a new
 * G4VideoCommand whose Success, Error and Response were filled by the server. Every Parse method
 * first runs ExpectCommandName, so a reply for another command, a failed command or an unexecuted
 * one throws before any response value is read. Values are then pulled by key with direct casts,
 * or through ResponseAs when a fallback is wanted.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Windows.Media;

namespace AlbeNex.LR.UI10.Video
{
    // encapsulates a single bit of structured communication between the app and the laser tracker.
    // all communication occurs in a rapid edit/compile cycle; this class was fashioned to support rapid prototyping
    // with reasonably typed command and response parameters (and a fair amount of input validation). that being said,
    // this class could do _a lot_ more work to ensure type safety and proper client input validation.
    internal partial class G4VideoCommand
    {
        /// <summary>
        /// Leaves Command, Parameters and all reply fields null.
        /// </summary>
        public G4VideoCommand()
        {}

        /// <summary>
        /// Only sets the name, so Parameters stays null; a call with just a string binds here
        /// rather than to the params overload, so every parameterless Build method sends a null
        /// parameter set.
        /// </summary>
        public G4VideoCommand( string command )
        {
            Command = command;
        }

        /// <summary>
        /// Stores the caller's dictionary reference without copying it, so later changes to that
        /// dictionary show up in this command.
        /// </summary>
        public G4VideoCommand( string command, Dictionary<string, object> parameters )
        {
            Command = command;
            Parameters = parameters;
        }

        /// <summary>
        /// Builds Parameters from alternating names and values; for example ("SetRotationOffset",
        /// "RotationOffset", 1.5) gives the single entry RotationOffset = 1.5.
        /// </summary>
        public G4VideoCommand( string command, params object[] prms )
        {
            Command = command;
            Parameters = new Dictionary<string, object>();
            // A null array still leaves an empty, non-null dictionary, unlike the single-string
            // constructor.
            if ( prms == null )
                return;
            // An odd count means a name without a value, so it is rejected before anything is
            // stored.
            if ( prms.Length % 2 != 0 )
                throw new System.ArgumentException( "Parameters must come in name/value pairs" );
            for ( int i = 0; i < prms.Length; i += 2 )
            {
                // Each name must be a string or the cast throws InvalidCastException; a repeated
                // name overwrites the earlier value because the indexer is used instead of Add.
                Parameters[(string)prms[i]] = prms[i + 1];
            }
        }

        /* Properties set by the caller */
        public string Command { get; set; }

        /// <summary>
        /// Null when the command was built with the single-string constructor; ParameterAs
        /// tolerates that.
        /// </summary>
        public Dictionary<string, object> Parameters { get; set; }

        /// <summary>
        /// Returns defaultVal when there is no dictionary or no such key. A value held as a
        /// JContainer (JSON object or array) is converted with ToObject&lt;T&gt;; any other value
        /// is returned only if it already is a T, so a boxed int asked for as double gives
        /// defaultVal because `is` does not convert numbers.
        /// </summary>
        public T ParameterAs<T>( string pname, T defaultVal )
        {
            if ( Parameters == null || !Parameters.ContainsKey( pname ) )
                return defaultVal;
            object obj = Parameters[pname];
            JContainer jc = obj as JContainer;
            if ( jc != null )
                return jc.ToObject<T>();
            return obj is T ? (T)obj : defaultVal;
        }

        /* Properties set by the camera server */
        public bool? Success { get; set; }

        /// <summary>
        /// Message from the server when Success is false; ExpectCommandName puts it into the
        /// exception text.
        /// </summary>
        public string Error { get; set; }

        /// <summary>
        /// Reply values keyed by name; most Parse methods index it directly, so a missing key
        /// throws KeyNotFoundException unless ResponseAs supplies a fallback.
        /// </summary>
        public Dictionary<string, object> Response { get; set; }

        /// <summary>
        /// Same lookup rules as ParameterAs, applied to Response instead of Parameters.
        /// </summary>
        public T ResponseAs<T>( string rname, T defaultVal )
        {
            if ( Response == null || !Response.ContainsKey( rname ) )
                return defaultVal;
            object obj = Response[rname];
            JContainer jc = obj as JContainer;
            if ( jc != null )
                return jc.ToObject<T>();
            return obj is T ? (T)obj : defaultVal;
        }

        /* Client-side command and response marshalling, all static to support this quick-and-dirty prototyping stage */
        public static G4VideoCommand BuildSetCameraOnCommand( bool on )
        {
            // Sends the flag under the key On; ParseSetCameraOnCommand reads the same key back
            // from the reply.
            return new G4VideoCommand( "SetCameraOn", "On", on );
        }

        public static G4VideoCommand BuildGetCameraOnCommand()
        {
            return new G4VideoCommand( "GetCameraOn" );
        }

        public static G4VideoCommand BuildSetServerOnCommand( bool on )
        {
            return new G4VideoCommand( "SetServerOn", "On", on );
        }

        public static G4VideoCommand BuildGetServerOnCommand()
        {
            return new G4VideoCommand( "GetServerOn" );
        }

        public static G4VideoCommand BuildGetServerStreamAddressCommand()
        {
            return new G4VideoCommand( "GetServerStreamAddress" );
        }

        public static G4VideoCommand BuildGetSupportedVideoModesCommand()
        {
            return new G4VideoCommand( "GetSupportedVideoModes" );
        }

        public static G4VideoCommand BuildGetCameraVideoModeCommand()
        {
            return new G4VideoCommand( "GetCameraVideoMode" );
        }

        public static G4VideoCommand BuildGetMaxMinShutterSpeedsCommand()
        {
            return new G4VideoCommand( "GetMaxMinShutterSpeeds" );
        }

        public static G4VideoCommand BuildSetCameraShutterSpeedCommand( double speed, bool persist )
        {
            // Two name/value pairs give Parameters {ShutterSpeed, Persist};
            // ParseSetCameraShutterSpeedCommand reads ShutterSpeed back from the reply.
            return new G4VideoCommand( "SetCameraShutterSpeed", "ShutterSpeed", speed, "Persist", persist );
        }

        public static G4VideoCommand BuildGetCameraShutterSpeedCommand()
        {
            return new G4VideoCommand( "GetCameraShutterSpeed" );
        }

        public static G4VideoCommand BuildGetCameraCalibrationCommand()
        {
            return new G4VideoCommand( "GetCameraCalibration" );
        }

        public static G4VideoCommand BuildAdjustCameraWhiteBalanceCommand()
        {
            return new G4VideoCommand( "AdjustCameraWhiteBalance" );
        }

        public static G4VideoCommand BuildSetCameraRotationOnCommand( bool on )
        {
            return new G4VideoCommand( "SetCameraRotationOn", "On", on );
        }

        public static G4VideoCommand BuildGetCameraRotationOnCommand()
        {
            return new G4VideoCommand( "GetCameraRotationOn" );
        }

        public static G4VideoCommand BuildSetCameraCrosshairColorCommand( Color color, bool persist )
        {
            // Each channel byte is widened to double, e.g. Color.FromArgb(255, 255, 0, 0) is sent
            // as Red 255.0, Green 0.0, Blue 0.0, Alpha 255.0; ParseColor narrows the same four
            // keys back to bytes.
            return new G4VideoCommand( "SetCameraCrosshairColor", "Red", (double)color.R, "Green", (double)color.G, "Blue", (double)color.B, "Alpha", (double)color.A, "Persist", persist );
        }

        public static G4VideoCommand BuildGetCameraCrosshairColorCommand()
        {
            return new G4VideoCommand( "GetCameraCrosshairColor" );
        }

        public static G4VideoCommand BuildSetCameraExposureModeCommand( G4CameraExposureMode mode, bool persist )
        {
            // The enum travels as its member name, e.g. Auto becomes "Auto", and the exposure-mode
            // parsers turn the returned name back with Enum.Parse.
            return new G4VideoCommand( "SetCameraExposureMode", "Mode", mode.ToString(), "Persist", persist );
        }

        public static G4VideoCommand BuildGetCameraExposureModeCommand()
        {
            return new G4VideoCommand( "GetCameraExposureMode" );
        }

        public static G4VideoCommand BuildGetRotationOffsetCommand()
        {
            return new G4VideoCommand( "GetRotationOffset" );
        }

        public static G4VideoCommand BuildSetRotationOffsetCommand( double offset )
        {
            return new G4VideoCommand( "SetRotationOffset", "RotationOffset", offset );
        }

        public static G4VideoCommand BuildGetCameraColorTemperature()
        {
            // The wire name is GetColorTemperature, not the method name; the matching parser
            // checks that same string.
            return new G4VideoCommand( "GetColorTemperature" );
        }

        public static G4VideoCommand BuildSetCameraColorTemperature( int temp, bool persist )
        {
            return new G4VideoCommand( "SetColorTemperature", "ColorTemperature", temp, "Persist", persist );
        }

        public static G4VideoCommand BuildGetCameraGammaFactor()
        {
            return new G4VideoCommand( "GetGammaFactor" );
        }

        public static G4VideoCommand BuildSetCameraGammaFactor( double gamma, bool persist )
        {
            return new G4VideoCommand( "SetGammaFactor", "GammaFactor", gamma, "Persist", persist );
        }

        /// <summary>
        /// Gate run by every Parse method: passes only when the reply is non-null, carries the
        /// expected command name and has Success == true. Checks run in order, so a reply for
        /// another command is reported as a name mismatch even if it also failed.
        /// </summary>
        static void ExpectCommandName( G4VideoCommand cmd, string command )
        {
            if ( cmd == null )
                throw new System.ArgumentException( "No command given" );
            if ( cmd.Command != command )
                throw new System.ArgumentException( "Expected command '" + command + "' but received command '" + cmd.Command + "'" );
            // Success is a nullable bool: false means the server ran and rejected the command,
            // with Error giving the reason, while null means no result was recorded.
            if ( cmd.Success == false )
            {
                throw new System.Exception( "Command '" + command + "' failed: " + cmd.Error );
            }
            if ( cmd.Success == null )
            {
                throw new System.Exception( "Command '" + command + "' not executed." );
            }
        }

        /// <summary>
        /// Reads the four channels as boxed doubles and truncates each to a byte, e.g. Red 200.0
        /// becomes 200; FromArgb takes alpha first, so the argument order differs from the key
        /// order.
        /// </summary>
        static Color ParseColor( Dictionary<string, object> response )
        {
            double r = (double)response["Red"];
            double g = (double)response["Green"];
            double b = (double)response["Blue"];
            double a = (double)response["Alpha"];
            return System.Windows.Media.Color.FromArgb( (byte)a, (byte)r, (byte)g, (byte)b );
        }

        /* Command Response Parsing */
        public static bool ParseSetCameraOnCommand( G4VideoCommand cmd )
        {
            ExpectCommandName( cmd, "SetCameraOn" );
            return (bool)cmd.Response["On"];
        }

        public static bool ParseGetCameraOnCommand( G4VideoCommand cmd )
        {
            ExpectCommandName( cmd, "GetCameraOn" );
            return (bool)cmd.Response["On"];
        }

        public static bool ParseSetServerOnCommand( G4VideoCommand cmd )
        {
            ExpectCommandName( cmd, "SetServerOn" );
            return (bool)cmd.Response["On"];
        }

        public static bool ParseGetServerOnCommand( G4VideoCommand cmd )
        {
            ExpectCommandName( cmd, "GetServerOn" );
            return (bool)cmd.Response["On"];
        }

        public static string ParseGetServerStreamAddressCommand( G4VideoCommand cmd )
        {
            ExpectCommandName( cmd, "GetServerStreamAddress" );
            return (string)cmd.Response["Address"];
        }

        public static string[] ParseGetSupportedVideoModesCommand( G4VideoCommand cmd )
        {
            ExpectCommandName( cmd, "GetSupportedVideoModes" );
            // Modes goes through ParseStringArray rather than a direct cast.
            return ParseStringArray( cmd.Response["Modes"] );
        }

        public static string ParseGetCameraVideoModeCommand( G4VideoCommand cmd )
        {
            ExpectCommandName( cmd, "GetCameraVideoMode" );
            return (string)cmd.Response["Mode"];
        }

        public static Tuple<double, double> ParseGetMaxMinShutterSpeedsCommand( G4VideoCommand cmd )
        {
            ExpectCommandName( cmd, "GetMaxMinShutterSpeeds" );
            // Tuple order is (Min, Max), so Item1 is the minimum even though the command name
            // lists Max first.
            return Tuple.Create( (double)cmd.Response["Min"], (double)cmd.Response["Max"] );
        }

        public static double ParseSetCameraShutterSpeedCommand( G4VideoCommand cmd )
        {
            ExpectCommandName( cmd, "SetCameraShutterSpeed" );
            return (double)cmd.Response["ShutterSpeed"];
        }

        public static double ParseGetCameraShutterSpeedCommand( G4VideoCommand cmd )
        {
            ExpectCommandName( cmd, "GetCameraShutterSpeed" );
            // Unlike most parsers this one tolerates a missing ShutterSpeed key or a value that is
            // not a double, returning 1.0 / 30 (about 0.0333) instead of throwing.
            return cmd.ResponseAs<double>( "ShutterSpeed", 1.0 / 30 );
        }

        public static G4CameraCalParameters ParseGetCameraCalibrationCommand( G4VideoCommand cmd )
        {
            // Each calibration field falls back to the literal beside it when the reply omits it
            // or holds a non-double; LaserPositionX and LaserPositionY default to 1024.
            ExpectCommandName( cmd, "GetCameraCalibration" );
            return new G4CameraCalParameters
            {
                LaserPositionX = (double)cmd.ResponseAs<double>("LaserPositionX", 1024),
                LaserPositionY = (double)cmd.ResponseAs<double>("LaserPositionY", 1024),
                ImageSensorAngleOffset = (double)cmd.ResponseAs<double>("ImageSensorAngleOffset", 0),
                RangeMagOffset = (double)cmd.ResponseAs<double>("RangeMagOffset", 0.000062068269951556751),
                RangeMagSlope = (double)cmd.ResponseAs<double>("RangeMagSlope", 0)
            };
        }

        /// <summary>
        /// No reply data is read; the call only confirms the command succeeded, throwing otherwise.
        /// </summary>
        public static void ParseAdjustCameraWhiteBalanceCommand( G4VideoCommand cmd )
        {
            ExpectCommandName( cmd, "AdjustCameraWhiteBalance" );
        }
        public static bool ParseSetCameraRotationOnCommand( G4VideoCommand cmd )
        {
            ExpectCommandName( cmd, "SetCameraRotationOn" );
            return (bool)cmd.Response["On"];
        }

        public static bool ParseGetCameraRotationOnCommand( G4VideoCommand cmd )
        {
            ExpectCommandName( cmd, "GetCameraRotationOn" );
            return (bool)cmd.Response["On"];
        }

        public static Color ParseSetCameraCrosshairColorCommand( G4VideoCommand cmd )
        {
            ExpectCommandName( cmd, "SetCameraCrosshairColor" );
            // Both the set and get parsers return the colour echoed in the reply, not the one that
            // was requested.
            return ParseColor( cmd.Response );
        }

        public static Color ParseGetCameraCrosshairColorCommand( G4VideoCommand cmd )
        {
            ExpectCommandName( cmd, "GetCameraCrosshairColor" );
            return ParseColor( cmd.Response );
        }


        public static G4CameraExposureMode ParseSetCameraExposureModeCommand( G4VideoCommand cmd )
        {
            ExpectCommandName( cmd, "SetCameraExposureMode" );
            // Enum.Parse is case-sensitive here and throws ArgumentException when the returned
            // name is not a member of G4CameraExposureMode.
            return (G4CameraExposureMode)System.Enum.Parse( typeof( G4CameraExposureMode ), (string)cmd.Response["Mode"] );
        }

        public static G4CameraExposureMode ParseGetCameraExposureModeCommand( G4VideoCommand cmd )
        {
            ExpectCommandName( cmd, "GetCameraExposureMode" );
            return (G4CameraExposureMode)System.Enum.Parse( typeof( G4CameraExposureMode ), (string)cmd.Response["Mode"] );
        }

        public static double ParseSetRotationOffsetCommand( G4VideoCommand cmd )
        {
            ExpectCommandName( cmd, "SetRotationOffset" );
            return (double)cmd.Response["RotationOffset"];
        }

        public static double ParseGetRotationOffsetCommand( G4VideoCommand cmd )
        {
            ExpectCommandName( cmd, "GetRotationOffset" );
            return (double)cmd.Response["RotationOffset"];
        }

        public static int ParseSetCameraColorTemperature( G4VideoCommand cmd )
        {
            ExpectCommandName( cmd, "SetColorTemperature" );
            // Convert.ToInt32 accepts any convertible number, so a temperature arriving as a long
            // or double still converts, e.g. 5000L gives 5000; a double is rounded to the nearest
            // integer.
            return System.Convert.ToInt32( cmd.Response["ColorTemperature"] );
        }

        public static int ParseGetCameraColorTemperature( G4VideoCommand cmd )
        {
            ExpectCommandName( cmd, "GetColorTemperature" );
            return System.Convert.ToInt32( cmd.Response["ColorTemperature"] );
        }

        public static double ParseSetCameraGammaFactor( G4VideoCommand cmd )
        {
            ExpectCommandName( cmd, "SetGammaFactor" );
            return (double)cmd.Response["GammaFactor"];
        }

        public static double ParseGetCameraGammaFactor( G4VideoCommand cmd )
        {
            ExpectCommandName( cmd, "GetGammaFactor" );
            return (double)cmd.Response["GammaFactor"];
        }
    }
}
