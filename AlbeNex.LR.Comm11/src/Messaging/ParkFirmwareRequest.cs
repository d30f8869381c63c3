/*
 * Defines the ParkFirmware command and its reply, which carries no data.
 */
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Common11;

namespace AlbeNex.LR.Comm11.Messaging
{
#nullable enable
    [ReconfigResponseType(typeof(ParkFirmwareResponse))]
    internal class ParkFirmwareRequest : ReconfigRequest
    {
        public const string ParkFirmwareCommandName = "ParkFirmware";
        public ParkFirmwareRequest() : base(ParkFirmwareCommandName)
        { }
    }

    internal class ParkFirmwareResponse : ReconfigResponse
    {
        public ParkFirmwareResponse(JToken token) : base("ParkFirmware")
        {
            // The token's content is never read, so every reply counts as a success.
            Success = true;
        }
    }
}
