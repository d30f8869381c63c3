namespace AlbeNex.LR.UI
{
    /// <summary>
    /// What a NetworkAddressCtrl holds: an IPv4 address or a subnet mask.
    /// </summary>
    internal enum AddressType
    {
        IPAddress = 0,
        SubnetMask = 1,

        // Other spellings the forms use for the address kind.
        IPv4 = IPAddress,
        IP_Address = IPAddress,
    }
}
