/*
 * Exposes each camera operation as a typed method that builds the matching G4VideoCommand, sends
 * it over the controller's camera JSON channel and parses the reply, so a failed or mismatched
 * reply surfaces as an exception from the parser. SendSingleVideoCommand wraps one command in a
 * G4VideoTxn, waits up to three seconds and returns the first command of the reply transaction.
 * SendVideoCommand and SendVideoCommandAsync send a caller-built transaction and hand back the
 * reply transaction without checking it. All sends go through the ClrController captured in the
 * constructor.
 */
using System;
using System.Threading.Tasks;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller6;

namespace AlbeNex.LR.UI10.Video
{
    // this class builds the G4VideoCommand and sends it over the CameraControlChannel (via SendCameraJson)
    // to the camera for execution; it returns the G4VideoCommand response indicating the success of the operation
    // and/or any returned data specific to the performed operation.
    class G4VideoController
    {
        /// <summary>
        /// `as` leaves Controller null when the given controller is not a ClrController, and every
        /// send method dereferences Controller.
        /// </summary>
        public G4VideoController( AlbeNex.LR.Controller.IClrControllerMV300 controller )
        {
            Controller = controller as AlbeNex.LR.Controller6.ClrController;
        }

        public AlbeNex.LR.Controller6.ClrController Controller { get; private set; }

        /// <summary>
        /// The attribute attaches a label and a description to each operation, and
        /// G4VideoCommandParameter does the same for each argument.
        /// </summary>
        [G4VideoCommand( "Set Camera On/Off", "Turns the camera on or off" )]
        public bool SetCameraOn(
            [G4VideoCommandParameter( "Turn On", "Specifies whether the camera should be turned on or off" )] 
            bool on = true )
        {
            // Build, send and parse run in one expression; the result is the On value the camera
            // reports in its reply, not the argument echoed back.
            return G4VideoCommand.ParseSetCameraOnCommand( SendSingleVideoCommand( G4VideoCommand.BuildSetCameraOnCommand( on ) ) );
        }

        [G4VideoCommand( "Get Camera On/Off", "Queries whether the camera is currently on or off" )]
        public bool GetCameraOn()
        {
            return G4VideoCommand.ParseGetCameraOnCommand( SendSingleVideoCommand( G4VideoCommand.BuildGetCameraOnCommand() ) );
        }


        [G4VideoCommand( "Set Server On/Off", "Turns the Server on or off" )]
        public bool SetServerOn(
            [G4VideoCommandParameter( "Turn On", "Specifies whether the Server should be turned on or off" )] 
            bool on = true )
        {
            return G4VideoCommand.ParseSetServerOnCommand( SendSingleVideoCommand( G4VideoCommand.BuildSetServerOnCommand( on ) ) );
        }

        [G4VideoCommand( "Get Server On/Off", "Queries whether the server is currently on or off" )]
        public bool GetServerOn()
        {
            return G4VideoCommand.ParseGetServerOnCommand( SendSingleVideoCommand( G4VideoCommand.BuildGetServerOnCommand() ) );
        }

        [G4VideoCommand( "Get Server Stream Address", "Queries the address that should be used to connect to the camera when streaming is turned on." )]
        public string GetServerStreamAddress()
        {
            return G4VideoCommand.ParseGetServerStreamAddressCommand( SendSingleVideoCommand( G4VideoCommand.BuildGetServerStreamAddressCommand() ) );
        }

        [G4VideoCommand( "Get Supported Video Modes", "Returns a list of the supported video resolutions and framerates" )]
        public string[] GetSupportedVideoModes()
        {
            return G4VideoCommand.ParseGetSupportedVideoModesCommand( SendSingleVideoCommand( G4VideoCommand.BuildGetSupportedVideoModesCommand() ) );
        }
        
        [G4VideoCommand( "Get Video Mode", "Retrieves the current camera resolution and frame rate" )]
        public string GetCameraVideoMode()
        {
            return G4VideoCommand.ParseGetCameraVideoModeCommand( SendSingleVideoCommand( G4VideoCommand.BuildGetCameraVideoModeCommand() ) );
        }
        
        [G4VideoCommand( "Get Max/Min Shutter Speeds", "Returns the maximum and minimum allowable shutter speeds when in manual exposure mode" )]
        public double[] GetMaxMinShutterSpeeds()
        {
            Tuple<double,double> maxMin = G4VideoCommand.ParseGetMaxMinShutterSpeedsCommand( SendSingleVideoCommand( G4VideoCommand.BuildGetMaxMinShutterSpeedsCommand() ) );
            // The array is [min, max], taken in the parser's (Min, Max) tuple order.
            return new double[]{maxMin.Item1, maxMin.Item2};
        }

        [G4VideoCommand( "Set Shutter Speed", "Sets the shutter speed to be used when the camera is set to manual exposure mode" )]
        public double SetCameraShutterSpeed(
            [G4VideoCommandParameter( "Speed", "the exposure time per frame (in seconds)" )] 
            double speed = 0.02,
            [G4VideoCommandParameter( "Save To Config", "Should this new value be persisted in the camera configuration file?" )] 
            bool persist = true )
        {
            return G4VideoCommand.ParseSetCameraShutterSpeedCommand( SendSingleVideoCommand( G4VideoCommand.BuildSetCameraShutterSpeedCommand( speed, persist ) ) );
        }

        [G4VideoCommand( "Get Shutter Speed", "Returns the camera's current shutter speed when set to manual exposure mode" )]
        public double GetCameraShutterSpeed()
        {
            return G4VideoCommand.ParseGetCameraShutterSpeedCommand( SendSingleVideoCommand( G4VideoCommand.BuildGetCameraShutterSpeedCommand() ) );
        }

        [G4VideoCommand("Adjust White Balance", "Performs an immediate, one-time adjustment to the camera's white balance")]
        public void AdjustCameraWhiteBalance()
        {
            // Returns nothing, but the parse call still throws if the camera reports failure or
            // the reply is for another command.
            G4VideoCommand.ParseAdjustCameraWhiteBalanceCommand(SendSingleVideoCommand(G4VideoCommand.BuildAdjustCameraWhiteBalanceCommand()));
        }

        [G4VideoCommand("Set Camera Exposure Mode", "Sets the camera exposure mode")]
        public G4CameraExposureMode SetCameraExposureMode(
            [G4VideoCommandParameter( "Exposure Mode", "Exposure mode for the camera" )] 
            G4CameraExposureMode mode = G4CameraExposureMode.Auto,
            [G4VideoCommandParameter( "Save To Config", "Should this new value be persisted in the camera configuration file?" )]
            bool persist = true )
        {
            // The returned mode is the one the camera reports in its reply after the change.
            return G4VideoCommand.ParseSetCameraExposureModeCommand( SendSingleVideoCommand( G4VideoCommand.BuildSetCameraExposureModeCommand( mode, persist ) ) );
        }
        
        [G4VideoCommand( "Get Camera Exposure Mode", "Queries the camera exposure mode" )]
        public G4CameraExposureMode GetCameraExposureMode()
        {
            return G4VideoCommand.ParseGetCameraExposureModeCommand( SendSingleVideoCommand( G4VideoCommand.BuildGetCameraExposureModeCommand() ) );
        }

        [G4VideoCommand( "Set Camera Color Temperature", "Sets the color temperature of the light source" )]
        public int SetCameraColorTemperature(
            [G4VideoCommandParameter( "Temperature", "Color temperature of the camera light source (in degrees Kelvin)" )] 
            int temp = 5000,
            [G4VideoCommandParameter( "Save To Config", "Should this new value be persisted in the camera configuration file?" )] 
            bool persist = true )
        {
            // The default temperature of 5000 is in kelvin per the parameter description; the
            // result is the value the camera echoes, converted with Convert.ToInt32.
            return G4VideoCommand.ParseSetCameraColorTemperature( SendSingleVideoCommand( G4VideoCommand.BuildSetCameraColorTemperature( temp, persist ) ) );
        }

        [G4VideoCommand( "Get Camera Color Temperature", "Queries the color temperature of the light source" )]
        public int GetCameraColorTemperature()
        {
            return G4VideoCommand.ParseGetCameraColorTemperature( SendSingleVideoCommand( G4VideoCommand.BuildGetCameraColorTemperature() ) );
        }

        [G4VideoCommand( "Set Camera Gamma Factor", "Sets the gamma factor of the image" )]
        public double SetCameraGammaFactor(
            [G4VideoCommandParameter( "GammaFactor", "Gamma factor of the image" )] 
            double gamma = 1.0,
            [G4VideoCommandParameter( "Save To Config", "Should this new value be persisted in the camera configuration file?" )] 
            bool persist = true )
        {
            return G4VideoCommand.ParseSetCameraGammaFactor( SendSingleVideoCommand( G4VideoCommand.BuildSetCameraGammaFactor( gamma, persist ) ) );
        }

        [G4VideoCommand( "Get Camera Color Temperature", "Queries the color temperature of the light source" )]
        public double GetCameraGammaFactor()
        {
            return G4VideoCommand.ParseGetCameraGammaFactor( SendSingleVideoCommand( G4VideoCommand.BuildGetCameraGammaFactor() ) );
        }

        /// <summary>
        /// Serializes a one-command transaction with JsonHelper and blocks on SendCameraJson for up
        /// to 3 seconds. The wrapper must also implement ISynchronousCallWrapperMV400Internal or
        /// the cast throws InvalidCastException. Only Commands[0] of the reply is returned; the
        /// Parse methods then verify its name and success.
        /// </summary>
        public G4VideoCommand SendSingleVideoCommand( G4VideoCommand c )
        {
            string rsp = ((AlbeNex.LR.Controller.ISynchronousCallWrapperMV400Internal)Controller.SynchronousCallWrapper).SendCameraJson(JsonHelper.ToJson(new G4VideoTxn(c)),
                TimeSpan.FromSeconds(3));
            return JsonHelper.FromJson<G4VideoTxn>(rsp).Commands[0];
        }

        /// <summary>
        /// Sends every command of the transaction in one message with a 10 second timeout, passing
        /// the optional lock through to SendCameraJson; the reply transaction is returned as is, so
        /// callers must check each command's Success themselves.
        /// </summary>
        public G4VideoTxn SendVideoCommand( G4VideoTxn t, ILRLock lck = null)
        {
            string cmd = JsonHelper.ToJson( t );
            string rsp = ((AlbeNex.LR.Controller.ISynchronousCallWrapperMV400Internal)Controller.SynchronousCallWrapper).SendCameraJson(cmd, TimeSpan.FromSeconds(10), lck);
            return JsonHelper.FromJson<G4VideoTxn>( rsp );
        }

        /// <summary>
        /// Serializes with JsonConvert directly rather than JsonHelper and awaits the controller's
        /// async wrapper, which takes no timeout or lock argument here.
        /// </summary>
        public async Task<G4VideoTxn> SendVideoCommandAsync( G4VideoTxn t)
        {
            string cmdStr = Newtonsoft.Json.JsonConvert.SerializeObject( t );
            string rspStr = await Controller.AsyncCallWrapper.SendCameraJsonAsync(cmdStr);
            return JsonHelper.FromJson<G4VideoTxn>( rspStr );
        }
    }
}
