/*
 * Encrypts strings with DES under a password and decrypts them again. The random IV is placed in
 * front of the ciphertext and the whole is encoded as Base64.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace tangent.gamelib.secure_player_prefs
{
	public class DESEncryption
	{
		private const int Iterations = 1000;
		
		public string Encrypt(string plainText, string password)
		{
			if (plainText == null)
				throw new ArgumentNullException("plainText");
			if (string.IsNullOrEmpty(password))
				throw new ArgumentNullException("password");
			
			var desProvider = new DESCryptoServiceProvider();
			desProvider.GenerateIV();
			// Rfc2898DeriveBytes (PBKDF2) turns the password into the 8-byte DES key, with the new
			// IV as salt over 1000 iterations, so TryDecrypt can rebuild the key from the stored
			// IV.
			var key = new Rfc2898DeriveBytes(password, desProvider.IV, Iterations).GetBytes(8);
			using (var encryptedStream = new MemoryStream())
			{
				using (var encryptor = new CryptoStream(encryptedStream, desProvider.CreateEncryptor(key, desProvider.IV), CryptoStreamMode.Write))
				{
					// Written straight to the memory stream before any ciphertext, so the output
					// is 8 IV bytes followed by the encrypted UTF-8 bytes.
					encryptedStream.Write(desProvider.IV, 0, desProvider.IV.Length);
					var plainBytes = Encoding.UTF8.GetBytes(plainText);
					encryptor.Write(plainBytes, 0, plainBytes.Length);
					encryptor.FlushFinalBlock();
					// Read after FlushFinalBlock so the padded last block is included.
					return Convert.ToBase64String(encryptedStream.ToArray());
				}
			}
		}

		public bool TryDecrypt(string cipherText, string password, out string plainText)
		{
			if (string.IsNullOrEmpty(cipherText) || string.IsNullOrEmpty(password))
			{
				plainText = string.Empty;
				return false;
			}
			
			try
			{
				using (var cipherStream = new MemoryStream(Convert.FromBase64String(cipherText)))
				{
					var desProvider = new DESCryptoServiceProvider();
					var iv = new byte[8];
					// The first 8 decoded bytes are taken as the IV, matching the layout Encrypt
					// writes.
					cipherStream.Read(iv, 0, iv.Length);
					var key = new Rfc2898DeriveBytes(password, iv, Iterations).GetBytes(8);
					using (CryptoStream decryptor = new CryptoStream(cipherStream,
						desProvider.CreateDecryptor(key, iv), CryptoStreamMode.Read))
					{
						using (var sr = new StreamReader(decryptor))
						{
							plainText = sr.ReadToEnd();
							return true;
						}
					}
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
				plainText = string.Empty;
				return false;
			}
		}
	}
}
