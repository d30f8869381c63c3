namespace AlbeNex.LR.UI
{
    /// <summary>
    /// Address class of an IPv4 address; each value is the prefix length (CIDR) of the class's
    /// default mask, so (int)CIDRClass.C is 24 and CIDRtoMask((int)CIDRClass.C) is 255.255.255.0.
    /// </summary>
    internal enum CIDRClass
    {
        A = 8,
        B = 16,
        C = 24,

        // Other spellings the forms use for the class C prefix.
        ClassC = C,
        Class24 = C,
    }
}
