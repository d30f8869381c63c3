using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Comm6
{
    /// <summary>
    /// Provide a JSON encoded camera settings message in the CLR_CAMERA_JSON format
    ///  
    /// </summary>
    internal class TxnClrCameraJson : TxnClrJsonBase
    {
        public TxnClrCameraJson()
        {
            // Legacy API uses CLR_UPDATE_CAMERA_JSON (always, because there is no CLR_CAMERA_JSON)
            ClrCode = ClrCode.CLR_UPDATE_CAMERA_JSON;
        }

        public TxnClrCameraJson(string json, bool isClrComplete = true) : base(json)
        {
            if (isClrComplete)
            {
                ClrCode = ClrCode.CLR_UPDATE_CAMERA_JSON;
            }
            else
            {
                // Only the complete form is supported; asking for anything else always throws.
                throw ExceptionHelper.Log(new System.Exception("There is no CLR_UPDATE_CAMERA_JSON (yet)"), level: LogLevel.Fatal);
            }
        }

    }
}
