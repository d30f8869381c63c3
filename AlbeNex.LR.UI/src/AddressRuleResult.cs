namespace AlbeNex.LR.UI
{
    /// <summary>
    /// Result of NetworkAddressCtrl.IsValidIPv4Address.
    /// </summary>
    internal enum AddressRuleResult
    {
        /// <summary>Not a valid IPv4 address, or the control holds a subnet mask.</summary>
        Invalid = 0,
        /// <summary>Inside an Allow rule and no Reject rule.</summary>
        Valid = 1,
        /// <summary>Inside no rule: allowed, but not a preferred address.</summary>
        Warn = 2,
        /// <summary>Inside a Reject rule.</summary>
        Reject = 3,

        // Other spellings the forms use for the same results.
        Allowed = Valid,
        NoMatch = Warn,
        NotPreferredAddress = Warn,
        Rejected = Reject,
        RejectAddress = Reject,
    }
}
