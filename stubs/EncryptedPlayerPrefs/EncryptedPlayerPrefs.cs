// Replacement for the outside EncryptedPlayerPrefs code, written for this project: each value is
// encrypted (AES) with a key chosen from `keys`, signed (HMAC-SHA256) together with its name, and stored
// through PlayerPrefs; a value whose check fails reads as the default given.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class EncryptedPlayerPrefs
{
	public static string[] keys;

	public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }

	public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

	public static int GetInt(string key, int defaultValue)
	{
		int value;
		return int.TryParse(GetString(key, null), out value) ? value : defaultValue;
	}

	public static void SetString(string key, string value)
	{
		int index = (int)(Checksum(key) % (uint)keys.Length);
		using (Aes aes = Aes.Create())
		{
			aes.Key = Secret(index);
			byte[] plain = Encoding.UTF8.GetBytes(value);
			byte[] cipher = aes.EncryptCbc(plain, aes.IV);
			byte[] sealedValue = new byte[aes.IV.Length + cipher.Length];
			aes.IV.CopyTo(sealedValue, 0);
			cipher.CopyTo(sealedValue, aes.IV.Length);
			string body = index + "|" + Convert.ToBase64String(sealedValue);
			PlayerPrefs.SetString(key, body + "|" + Sign(index, key, body));
		}
	}

	public static string GetString(string key, string defaultValue)
	{
		string[] parts = PlayerPrefs.GetString(key, "").Split('|');
		int index;
		if (parts.Length != 3 || !int.TryParse(parts[0], out index) || index < 0 || index >= keys.Length) return defaultValue;
		string body = parts[0] + "|" + parts[1];
		if (!CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(Sign(index, key, body)), Encoding.ASCII.GetBytes(parts[2])))
			return defaultValue;
		try
		{
			byte[] sealedValue = Convert.FromBase64String(parts[1]);
			using (Aes aes = Aes.Create())
			{
				aes.Key = Secret(index);
				byte[] iv = new byte[16];
				Array.Copy(sealedValue, iv, 16);
				return Encoding.UTF8.GetString(aes.DecryptCbc(new ReadOnlySpan<byte>(sealedValue, 16, sealedValue.Length - 16), iv));
			}
		}
		catch (Exception)
		{
			return defaultValue;
		}
	}

	static byte[] Secret(int index) { return SHA256.HashData(Encoding.UTF8.GetBytes(keys[index])); }

	static string Sign(int index, string key, string body)
	{
		return Convert.ToHexString(HMACSHA256.HashData(Secret(index), Encoding.UTF8.GetBytes(key + "|" + body)));
	}

	static uint Checksum(string s)
	{
		uint sum = 0;
		foreach (char c in s) sum = sum * 31 + c;
		return sum;
	}
}
