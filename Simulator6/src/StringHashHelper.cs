/*
 * Hashes a string with 32-bit FNV-1a, XOR-ing each UTF-16 char in and then multiplying by the FNV
 * prime.
 */
#region StringHashHelper
internal sealed class StringHashHelper
{
    internal static uint ComputeStringHash(string s)
    {
        uint h = 0;
        // Null returns 0, and an empty string returns the offset basis 0x811c9dc5.
        if (s != null)
        {
            h = 0x811c9dc5;
            for (int i = 0; i < s.Length; i++)
            {
                h = (s[i] ^ h) * 16777619;
            }
        }
        return h;
    }
}
#endregion StringHashHelper
