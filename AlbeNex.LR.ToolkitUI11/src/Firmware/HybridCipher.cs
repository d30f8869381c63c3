/*
 * Encrypts and decrypts byte arrays with a hybrid scheme: a random 256-bit AES-GCM key encrypts
 * the data, and RSA-OAEP with SHA-256 wraps that key for the holder of the matching private key.
 * The output is laid out as an eight-byte magic header, a two-byte wrapped-key length, the wrapped
 * key, a 12-byte nonce, a 16-byte tag and the ciphertext. Decrypt reads the fields back in that
 * same order, while IsHybridEncrypted looks only at the header.
 */
using System.IO;
using System.Security.Cryptography;

namespace AlbeNex.LR.ToolkitUI11.Firmware;

internal static class HybridCipher
{
    private static readonly byte[] Magic = "NMLRENC1"u8.ToArray();
    private const int NonceSize = 12;
    private const int TagSize = 16;
    private const int AesKeySize = 32;

    public static bool IsHybridEncrypted(byte[] data) =>
        data.Length >= Magic.Length && data.AsSpan(0, Magic.Length).SequenceEqual(Magic);

    public static byte[] Encrypt(byte[] plaintext, string recipientPublicKeyPem)
    {
        using RSA rsa = RSA.Create();
        rsa.ImportFromPem(recipientPublicKeyPem);

        byte[] aesKey = RandomNumberGenerator.GetBytes(AesKeySize);
        byte[] nonce = RandomNumberGenerator.GetBytes(NonceSize);
        // GCM adds no padding, so the ciphertext is the same length as the plaintext.
        byte[] ciphertext = new byte[plaintext.Length];
        byte[] tag = new byte[TagSize];
        using (AesGcm aes = new AesGcm(aesKey, TagSize))
        {
            aes.Encrypt(nonce, plaintext, ciphertext, tag);
        }

        byte[] wrappedKey = rsa.Encrypt(aesKey, RSAEncryptionPadding.OaepSHA256);
        if (wrappedKey.Length > ushort.MaxValue)
            throw new InvalidOperationException("Wrapped AES key unexpectedly large.");

        using MemoryStream output = new MemoryStream();
        output.Write(Magic);
        // The length is written by BitConverter in the machine's byte order, and Decrypt reads it
        // back the same way. With a 2048-bit RSA key the wrapped key is 256 bytes, so the
        // ciphertext starts at 8 + 2 + 256 + 12 + 16 = 294.
        output.Write(BitConverter.GetBytes((ushort)wrappedKey.Length));
        output.Write(wrappedKey);
        output.Write(nonce);
        output.Write(tag);
        output.Write(ciphertext);
        return output.ToArray();
    }

    public static byte[] Decrypt(byte[] data, string identityPrivateKeyPem)
    {
        if (!IsHybridEncrypted(data))
            throw new FormatException("Not a recognized encrypted package (missing magic header).");

        int offset = Magic.Length;
        ushort wrappedKeyLength = BitConverter.ToUInt16(data, offset);
        offset += sizeof(ushort);

        // Ensures the wrapped key, nonce and tag all fit inside the data. An empty ciphertext is
        // still allowed.
        if (offset + wrappedKeyLength + NonceSize + TagSize > data.Length)
            throw new FormatException("Encrypted package is truncated or corrupted.");

        byte[] wrappedKey = data.AsSpan(offset, wrappedKeyLength).ToArray();
        offset += wrappedKeyLength;
        byte[] nonce = data.AsSpan(offset, NonceSize).ToArray();
        offset += NonceSize;
        byte[] tag = data.AsSpan(offset, TagSize).ToArray();
        offset += TagSize;
        byte[] ciphertext = data.AsSpan(offset).ToArray();

        using RSA rsa = RSA.Create();
        rsa.ImportFromPem(identityPrivateKeyPem);
        byte[] aesKey = rsa.Decrypt(wrappedKey, RSAEncryptionPadding.OaepSHA256);

        byte[] plaintext = new byte[ciphertext.Length];
        using AesGcm aes = new AesGcm(aesKey, TagSize);
        // Throws if the tag does not match, so an altered ciphertext, nonce or tag never yields
        // plaintext.
        aes.Decrypt(nonce, ciphertext, tag, plaintext);
        return plaintext;
    }
}
