/*
 * Checks a firmware package file, and first turns an encrypted package into a plaintext one when
 * needed. An encrypted file is recognised by its leading magic bytes, decrypted with HybridCipher
 * and the embedded private key, and written to a temp .lrpkg. The plaintext zip is then opened,
 * its manifest's Ed25519 signature is checked against the embedded public key, the manifest is
 * parsed, and each listed file is compared by size and SHA-256. Verification needs a plaintext
 * zip, so encrypted input must go through DecryptIfNeededAsync first.
 */
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using AlbeNex.LR.ToolkitUI11.Properties;
using NSec.Cryptography;

namespace AlbeNex.LR.ToolkitUI11.Firmware
{
    internal static class FirmwarePackageVerifier
    {
        public static Task<FirmwareManifest> VerifyAsync(string packagePath, CancellationToken cancellationToken = default)
        {
            // Runs the synchronous verification on the thread pool. The token only prevents the
            // work from starting; it does not interrupt work already running.
            return Task.Run(() => Verify(packagePath), cancellationToken);
        }

        /// <summary>
        /// If the package is hybrid-encrypted (RSA-OAEP + AES-GCM), decrypts it and returns the path
        /// to a plaintext temp .lrpkg. Otherwise returns the input path unchanged.
        /// </summary>
        public static async Task<string> DecryptIfNeededAsync(string packagePath, CancellationToken cancellationToken = default)
        {
            bool encrypted = await IsHybridEncryptedAsync(packagePath, cancellationToken);
            if (!encrypted)
                return packagePath;

            // The whole file is read into memory because HybridCipher works on a byte array.
            byte[] raw = await File.ReadAllBytesAsync(packagePath, cancellationToken);
            byte[] plaintext = await Task.Run(() => HybridCipher.Decrypt(raw, Resources.firmware_enc_private_key), cancellationToken);

            string tempDir = Path.Combine(Path.GetTempPath(), "AlbeNexFirmware");
            Directory.CreateDirectory(tempDir);
            // A fresh GUID name (32 hex digits in N format) keeps concurrent decryptions from
            // overwriting each other.
            string tempPath = Path.Combine(tempDir, $"{Guid.NewGuid():N}.lrpkg");
            await File.WriteAllBytesAsync(tempPath, plaintext, cancellationToken);
            return tempPath;
        }

        private static async Task<bool> IsHybridEncryptedAsync(string packagePath, CancellationToken cancellationToken)
        {
            await using FileStream stream = new FileStream(packagePath, FileMode.Open, FileAccess.Read, FileShare.Read, 32, useAsync: true);
            // Reads at most 32 bytes. A short read returns false, and so does a file shorter than
            // the magic header, which fails the length check in IsHybridEncrypted.
            byte[] buffer = new byte[Math.Min(32L, stream.Length)];
            int read = await stream.ReadAsync(buffer, cancellationToken);
            return read == buffer.Length && HybridCipher.IsHybridEncrypted(buffer);
        }

        private static FirmwareManifest Verify(string packagePath)
        {
            using ZipArchive zip = ZipFile.OpenRead(packagePath);

            // Both entries are read fully into memory before anything is checked, and a missing
            // entry throws with the given message.
            byte[] manifestBytes = ReadEntry(zip, "manifest.json", "Package does not contain a manifest.");
            byte[] signatureBytes = ReadEntry(zip, "signature.sig", "Package does not contain a signature.");

            // The signature entry is base64 text. Trimming drops surrounding whitespace, such as a
            // trailing newline, before decoding.
            byte[] signatureRaw = Convert.FromBase64String(Encoding.ASCII.GetString(signatureBytes).Trim());
            // The signature covers the raw manifest bytes, so it is checked before parsing. Any
            // change to the JSON, even to whitespace, makes the check fail.
            VerifySignature(manifestBytes, signatureRaw);

            FirmwareManifest manifest = JsonSerializer.Deserialize<FirmwareManifest>(manifestBytes)
                ?? throw new InvalidOperationException("Failed to parse firmware manifest.");

            // Runs after the signature check, so the sizes and hashes being compared come from a
            // manifest whose signature has already matched.
            VerifyFileHashes(zip, manifest);

            return manifest;
        }

        private static void VerifySignature(byte[] manifestBytes, byte[] signatureBytes)
        {
            Ed25519 algorithm = SignatureAlgorithm.Ed25519;
            PublicKey publicKey = PublicKey.Import(algorithm, PublicKeyPem(), KeyBlobFormat.PkixPublicKey);
            bool ok = algorithm.Verify(publicKey, manifestBytes, signatureBytes);
            if (!ok)
                throw new InvalidOperationException("Package signature verification failed. The package may have been tampered with.");
        }

        private static void VerifyFileHashes(ZipArchive zip, FirmwareManifest manifest)
        {
            foreach (FirmwareFileEntry entry in manifest.Files)
            {
                ZipArchiveEntry? zipEntry = zip.GetEntry(entry.Path)
                    ?? throw new InvalidOperationException($"Package is missing expected file: {entry.Path}");

                // Comparing the uncompressed size first rejects a mismatched entry without hashing
                // it.
                if (zipEntry.Length != entry.Size)
                    throw new InvalidOperationException($"File size mismatch for '{entry.Path}': expected {entry.Size} bytes, got {zipEntry.Length} bytes.");

                using Stream stream = zipEntry.Open();
                byte[] actualHash = SHA256.HashData(stream);
                // The hash is compared ignoring case, so the manifest may list its hex digits in
                // either case.
                string actualHex = Convert.ToHexString(actualHash).ToLowerInvariant();

                if (!string.Equals(actualHex, entry.Sha256, StringComparison.OrdinalIgnoreCase))
                    throw new InvalidOperationException($"SHA-256 hash mismatch for '{entry.Path}'. The package may have been corrupted.");
            }
        }

        private static byte[] ReadEntry(ZipArchive zip, string entryName, string missingMessage)
        {
            ZipArchiveEntry zipEntry = zip.GetEntry(entryName)
                ?? throw new InvalidOperationException(missingMessage);
            using Stream stream = zipEntry.Open();
            using MemoryStream ms = new MemoryStream((int)zipEntry.Length);
            // The memory stream was given the uncompressed entry length as its capacity, so
            // copying into it needs no regrowth.
            stream.CopyTo(ms);
            return ms.ToArray();
        }

        private static byte[] PublicKeyPem()
        {
            // Resources.fw_pkg_public_key is a UTF-8 string; PemEncoding parses the embedded base64 core.
            using StreamReader reader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(Resources.fw_pkg_public_key)));
            string pem = reader.ReadToEnd();
            // Find locates the first PEM block and its base64 range. The decoded bytes are the DER
            // SubjectPublicKeyInfo that Import reads as PkixPublicKey.
            PemFields fields = PemEncoding.Find(pem);
            return Convert.FromBase64String(pem[fields.Base64Data]);
        }
    }
}
