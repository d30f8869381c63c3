/*
 * 16-bit client identifier codes; Api (0xFFF0) marks the LR API client.
 */
#pragma warning disable CA1069 // Enums values should not be duplicated

namespace AlbeNex.LR.Comm11.Messaging;

internal enum ClientId : ushort
{
    Reserved = 0xFFA2,
    Aeries1 = 0xFFB1,
    Api = 0xFFF0,   // LR API client
}
