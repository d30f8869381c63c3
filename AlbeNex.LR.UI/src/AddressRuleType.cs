namespace AlbeNex.LR.UI
{
    /// <summary>
    /// How NetworkAddressCtrl.AddIPv4AddressRule files a rule: addresses in a Reject rule are
    /// refused, addresses in an Allow rule are the preferred ones.
    /// </summary>
    internal enum AddressRuleType
    {
        Reject = 0,
        Allow = 1,

        // Other spellings the forms use: a rejected range, and the preferred ranges listed
        // beside the not-preferred prompt (AllowedAddresses).
        RejectedAddress = Reject,
        NotPreferredAddress = Allow,
    }
}
