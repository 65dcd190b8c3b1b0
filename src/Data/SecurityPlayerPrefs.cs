using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The encoding of the files the client keeps (DataManager's table files, the game data file):
/// AES-256 with a fixed application key, a fresh IV in front of the cipher text, all as Base64
/// text. An empty text stays empty both ways.
/// </summary>
public static class SecurityPlayerPrefs
{
	private const string APP_KEY = "GameData/LocalFile/Key/v1";

	private static byte[] Key()
	{
		using (SHA256 sha = SHA256.Create())
		{
			return sha.ComputeHash(Encoding.UTF8.GetBytes(APP_KEY));
		}
	}

	public static string Encrypt(string data)
	{
		if (string.IsNullOrEmpty(data))
		{
			return string.Empty;
		}

		using (Aes aes = Aes.Create())
		{
			aes.Key = Key();
			aes.GenerateIV();

			using (MemoryStream stream = new MemoryStream())
			{
				stream.Write(aes.IV, 0, aes.IV.Length);
				using (CryptoStream crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write))
				{
					byte[] plain = Encoding.UTF8.GetBytes(data);
					crypto.Write(plain, 0, plain.Length);
				}
				return Convert.ToBase64String(stream.ToArray());
			}
		}
	}

	public static string Decrypt(string data)
	{
		if (string.IsNullOrEmpty(data))
		{
			return string.Empty;
		}

		byte[] packed = Convert.FromBase64String(data);

		using (Aes aes = Aes.Create())
		{
			aes.Key = Key();
			byte[] iv = new byte[aes.BlockSize / 8];
			Buffer.BlockCopy(packed, 0, iv, 0, iv.Length);
			aes.IV = iv;

			using (MemoryStream stream = new MemoryStream(packed, iv.Length, packed.Length - iv.Length))
			using (CryptoStream crypto = new CryptoStream(stream, aes.CreateDecryptor(), CryptoStreamMode.Read))
			using (StreamReader reader = new StreamReader(crypto, Encoding.UTF8))
			{
				return reader.ReadToEnd();
			}
		}
	}
}
