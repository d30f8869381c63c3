/*
 * Maps each channel type to a fixed port and builds an HTTP base address from it. GetStringAddress
 * goes through GetPort, so both throw KeyNotFoundException for a type not in the table.
 */
using System.Collections.Generic;
using System.Net;

namespace AlbeNex.LR.Comm11.Channels
{
    internal static class ChannelTypeHelper
    {
        private static readonly Dictionary<ChannelType, int> ChannelTypeToPort = new Dictionary<ChannelType, int>
        {
            { ChannelType.Metrology, 51001 },
            { ChannelType.Environment, 51002 },
            { ChannelType.Safety, 51003 },
        };
        #region getter methods

        public static int GetPort(this ChannelType channelType)
        {
            return ChannelTypeToPort[channelType];
        }

        public static string GetStringAddress(this ChannelType channelType, IPAddress address)
        {
            return $"http://{address}:{channelType.GetPort()}";
        }
        #endregion
    }
}
