using System;
using System.Security.Cryptography;
using System.Text;

namespace Network
{
	/// <summary>
	/// The request-field encoding: AES-256-CBC with PKCS7 padding, the key being the SHA-256 of the
	/// key text, a fresh 16-byte IV in front of the cipher text, and the whole written as URL-safe
	/// Base64 without padding ('-' and '_' for '+' and '/'), so it goes into a form unchanged. The
	/// server decodes it with the same key.
	/// </summary>
	public static class Encrypt
	{
		public static string Encode(string plain, string key)
		{
			byte[] plainBytes = Encoding.UTF8.GetBytes(plain ?? string.Empty);

			using (Aes aes = Aes.Create())
			{
				aes.Key		= SHA256.HashData(Encoding.UTF8.GetBytes(key));
				aes.Mode	= CipherMode.CBC;
				aes.Padding	= PaddingMode.PKCS7;
				aes.GenerateIV();

				byte[] cipher = aes.EncryptCbc(plainBytes, aes.IV, PaddingMode.PKCS7);

				byte[] packet = new byte[aes.IV.Length + cipher.Length];
				Buffer.BlockCopy(aes.IV, 0, packet, 0, aes.IV.Length);
				Buffer.BlockCopy(cipher, 0, packet, aes.IV.Length, cipher.Length);

				return Convert.ToBase64String(packet).TrimEnd('=').Replace('+', '-').Replace('/', '_');
			}
		}
	}
}
