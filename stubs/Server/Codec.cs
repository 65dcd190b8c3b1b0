// Stand-in for the game server's request decoding: the reverse of the game's Network.Encrypt.Encode
// (AES-256-CBC, key = SHA-256 of the key text, 16-byte IV in front, URL-safe Base64 without padding).
using System;
using System.Security.Cryptography;
using System.Text;

namespace Server
{
	internal static class Codec
	{
		// The game's Network.Define.PUBLISHER_PRIVATE_KEY with its dashes removed, as the game uses it.
		public const string Key = "7c1e94d25a384f6bb0d7e2a9c4536f18";

		// The plain text, or null when the value is missing or not an encoding under this key.
		public static string Decode(string value)
		{
			if (string.IsNullOrEmpty(value))
				return null;
			try
			{
				string base64 = value.Replace('-', '+').Replace('_', '/');
				base64 = base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '=');
				byte[] packet = Convert.FromBase64String(base64);
				if (packet.Length < 32)
					return null;

				using (Aes aes = Aes.Create())
				{
					aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(Key));
					byte[] iv = new byte[16];
					Buffer.BlockCopy(packet, 0, iv, 0, 16);
					byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(packet, 16, packet.Length - 16), iv, PaddingMode.PKCS7);
					return Encoding.UTF8.GetString(plain);
				}
			}
			catch (FormatException)
			{
				return null;
			}
			catch (CryptographicException)
			{
				return null;
			}
		}
	}
}
