/*
 * Stores strings in Unity PlayerPrefs, encrypted with DESEncryption under a password the caller
 * supplies. Entries are keyed by the MD5 hash of the key name, not by the name itself.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace tangent.gamelib.secure_player_prefs
{
	public class SecurePlayerPrefs
	{
		public static void SetString(string key, string value, string password)
		{
			DESEncryption encryption = new DESEncryption();

			string md5Key = GenerateMD5(key);
			string encrytedValue = encryption.Encrypt(value, password);

			PlayerPrefs.SetString(md5Key, encrytedValue);
		}

		public static string GetString(string key, string password)
		{
			string md5Key = GenerateMD5(key);
			if (PlayerPrefs.HasKey(md5Key))
			{
				DESEncryption encryption = new DESEncryption();

				string encrytedValue = PlayerPrefs.GetString(md5Key);

				string value;
				// The success flag is ignored, so a failed decryption returns an empty string, the
				// same result as an absent key.
				encryption.TryDecrypt(encrytedValue, password, out value);
				return value;
			}
			return string.Empty;
		}

		public static string GetString(string key, string defaultValue, string password)
		{
			// The default applies only when the key is absent. A stored value that fails to
			// decrypt still returns empty.
			if (HasKey(key))
			{
				return GetString(key, password);
			}
			return defaultValue;
		}

		public static bool HasKey(string key)
		{
			string md5Key = GenerateMD5(key);
			return PlayerPrefs.HasKey(md5Key);
		}

		public static void DeleteKey(string key)
		{
			string md5Key = GenerateMD5(key);
			if (PlayerPrefs.HasKey(md5Key))
			{
				PlayerPrefs.DeleteKey(md5Key);
			}
		}

		private static string GenerateMD5(string text)
		{
			MD5 md5 = MD5.Create();

			byte[] bytes = Encoding.UTF8.GetBytes(text);
			byte[] hashBytes = md5.ComputeHash(bytes);

			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < hashBytes.Length; i++)
			{
				// Each of the 16 hash bytes becomes two uppercase hex digits, which gives a
				// 32-character key.
				stringBuilder.Append(hashBytes[i].ToString("X2"));
			}
			return stringBuilder.ToString();
		}
	}
}
