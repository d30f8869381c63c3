using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace AlbeNex.LR.Comm6
{
	/// <summary>
	/// Static helper class for providing cryptographic operations support.
	/// </summary>
	static class Crypto
	{
		/// <summary>
		/// Generate a new symmetric encryption key
		/// </summary>
		/// <returns>byte array of encryption key</returns>
		public static byte[] GenerateKey()
		{
			// AesManaged picks a fresh random key on each call; the default key size is 256 bits,
			// so the array holds 32 bytes.
			using (AesManaged am = new AesManaged())
			{
				am.GenerateKey();
				// Reading Key returns a copy, so the array stays valid after the provider is
				// disposed.
				return am.Key;
			}
		}

		/// <summary>
		/// Convert a byte array to a C language source code key declaration for debugging purposes
		/// </summary>
		/// <param name="key">input byte array</param>
		/// <returns>C Language string declaration</returns>
		public static string KeyToDeclaration(byte[] key)
		{
			StringBuilder sb = new StringBuilder();

			sb.Append("byte[] key = new byte[] { ");
			// Each byte is written in lowercase hex without zero padding, so 0x0A shows as "0xa";
			// only the last byte has no trailing comma.
			for (int i = 0; i < key.Length; i++)
				sb.AppendFormat("0x{0:x}{1} ", key[i], (i != key.Length - 1 ? "," : ""));
			// The doubled braces are a format escape and produce a single closing brace.
			sb.AppendFormat("}};");

			return sb.ToString();
		}

		/// <summary>
		/// Generate a new Initialization Vector for a symmetric encryption algorithm
		/// </summary>
		/// <returns></returns>
		public static byte[] GenerateIV()
		{
			using (AesManaged am = new AesManaged())
			{
				am.GenerateIV();
				// AES uses a 128-bit block, so the IV is always 16 bytes here.
				return am.IV;
			}
		}

		/// <summary>
		/// Encrypt a byte array
		/// </summary>
		/// <param name="plainBytes">bytes to encrypt</param>
		/// <param name="Key">encryption key</param>
		/// <param name="IV">initialization vector</param>
		/// <returns></returns>
		public static byte[] EncryptBytes(byte[] plainBytes, byte[] Key, byte[] IV)
		{
			// Check arguments. 
			if (plainBytes == null || plainBytes.Length == 0)
				throw new ArgumentNullException("inBytes");
			// An empty key or IV is rejected here rather than left to the provider, which would
			// fail later with a less direct error.
			if (Key == null || Key.Length == 0)
				throw new ArgumentNullException("Key");
			if (IV == null || IV.Length == 0)
				throw new ArgumentNullException("IV");

			byte[] encrypted;

			using (AesManaged am = new AesManaged())
			{
				am.Key = Key;
				am.IV = IV;

				// Create an encryptor to perform the stream transform.
				ICryptoTransform encryptor = am.CreateEncryptor(am.Key, am.IV);

				using (MemoryStream ms = new MemoryStream())
				{
					// Disposing the CryptoStream flushes the final padded block; ms.ToArray must
					// run after this using block closes, or the last block is lost.
					using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
						cs.Write(plainBytes, 0, plainBytes.Length);

					// With PKCS7 padding the output is the input rounded up to the next 16 bytes,
					// so 20 plain bytes give 32 cipher bytes and 16 give 32.
					encrypted = ms.ToArray();
				}
			}

			return encrypted;
		}

		/// <summary>
		/// Decrypts a byte array
		/// </summary>
		/// <param name="cipherBytes">bytes to decrypt</param>
		/// <param name="Key">decryption key (must be same as the key used to encrypt the input bytes)</param>
		/// <param name="IV">initialization vector (must be same as the IV used to encrypt the input bytes)</param>
		/// <returns></returns>
		public static byte[] DecryptBytes(byte[] cipherBytes, byte[] Key, byte[] IV)
		{
			// Check arguments. 
			if (cipherBytes == null || cipherBytes.Length == 0)
				throw new ArgumentNullException("cipherBytes");
			// The same key and IV used by EncryptBytes must be passed, or padding removal throws a
			// CryptographicException.
			if (Key == null || Key.Length == 0)
				throw new ArgumentNullException("Key");
			if (IV == null || IV.Length == 0)
				throw new ArgumentNullException("IV");

			byte[] plainBytes = null;

			using (AesManaged am = new AesManaged())
			{
				am.Key = Key;
				am.IV = IV;

				// Create a decrytor to perform the stream transform.
				ICryptoTransform decryptor = am.CreateDecryptor(am.Key, am.IV);

				// Create the streams used for decryption.
				using (MemoryStream ms = new MemoryStream(cipherBytes))
				using (CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
				using (BinaryReader brDecrypt = new BinaryReader(cs))
					plainBytes = brDecrypt.ReadBytes(cipherBytes.Length);
			}

			return plainBytes;
		}
	}
}
