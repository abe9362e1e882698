/*
 * Provides AES encryption plus random salt and password generators. There are two separate
 * encrypt/decrypt pairs, and neither can read the other's output. Encrypt_Managed and
 * Decrypt_Managed take a caller key and derive the CBC IV from the password and a random 16-byte
 * salt stored in front of the ciphertext; they encode text as UTF-16. Encrypt and Decrypt store a
 * random IV in front of the ciphertext and encode text as UTF-8. Every non-cryptographic random
 * choice comes from the per-thread Rnd instance.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Web;
using Quaretix.InShop.BusinessLayer.Encryption;

namespace Quaretix.InShop.BusinessLayer.Encryption
{
	public static class AesEncryption
	{


		/// <summary>
		/// Also equals the 16-byte AES block, so it serves as the IV length in Decrypt and as the
		/// minimum key length in Encrypt_Managed.
		/// </summary>
		private const int SaltSize = 16;

		/// <summary>
		/// With ThreadStatic, the field initializer runs only for the first thread that uses the
		/// class. Every other thread starts with null, which is why Rnd creates the instance
		/// lazily.
		/// </summary>
		[ThreadStatic]
		private static Random _rnd = new Random();

		// https://stackoverflow.com/questions/9704903/how-to-enforce-behaviour-of-specific-chars-must-be-contained-in-random-password
		private static char[] _specChars = new char[] { '*', '@', '!', '$','#','%','&','+','-' };
		static Random Rnd
		{
			get
			{
				if (_rnd == null)
					_rnd = new Random();
				return _rnd;
			}
		}

		/// <summary>
		/// Hashes a new GUID string plus a random integer with MD5 and returns the first len bytes
		/// of the 16-byte digest. For len above 16, Array.Copy throws because the source is too
		/// short.
		/// </summary>
		public static byte[] GenerateRandomSalt(int len)
		{
			Guid gg = Guid.NewGuid();
			string uniqueString = gg.ToString();
			uniqueString += Rnd.Next().ToString();
			byte[] salt = getMD5HashBytes(uniqueString);
			if (salt.Length == len)
				return salt;
			byte[] salt2 = new byte[len];
			Array.Copy(salt,0,salt2,0,len);
			return salt2;
		}

		public static string GenerateRandomSaltAsString(int len)
		{
			// Returns the text from GenerateRNGPassword: about len characters plus up to three
			// special characters, not len raw bytes.
			return GenerateRNGPassword(len);
		}

		public static string GeneratePassword(int len)
		{
			string password = String.Empty;
			// The second argument is the minimum count of non-alphanumeric characters, so len 10
			// asks for at least 5.
			password = System.Web.Security.Membership.GeneratePassword(len,len/2);
			return password;
		}

		/// <summary>
		/// Base64-encodes byteLen cryptographic random bytes, cuts the text to byteLen characters,
		/// then inserts a special character after up to three random positions. Example: byteLen 12
		/// gives 16 Base64 characters cut to 12, and the result has 13 to 15 characters, fewer when
		/// positions coincide. byteLen 0 makes Rnd.Next(-1) throw.
		/// </summary>
		public static string GenerateRNGPassword(int byteLen)
		{
			System.Security.Cryptography.RNGCryptoServiceProvider rng = new  System.Security.Cryptography.RNGCryptoServiceProvider();
			var bytes = new byte[byteLen] ;

			//dump it in there
			rng.GetBytes(bytes);

			var val = Convert.ToBase64String(bytes);                
			if (val.Length > byteLen) val = val.Substring(0, byteLen);

			int position1 = Rnd.Next(val.Length-1);
			int position2 = Rnd.Next(val.Length - 1);
			int position3 = Rnd.Next(val.Length - 1);
		
			// insert special characters				
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (int j = 0; j < val.Length; j++)
			{
				char c = val[j];

				sb.Append(c);
				if (j == position1  || j == position2 || j == position3)
				{
					int position2b = Rnd.Next(_specChars.Length-1);
					sb.Append(_specChars[position2b]);
				}
			} 
			val = sb.ToString();
			return val;
		}

		private static byte[] getMD5HashBytes(string value)
		{
			byte[] bytes = System.Text.Encoding.Unicode.GetBytes(value);
			using (var hash = System.Security.Cryptography.MD5.Create())
			{
				return hash.ComputeHash(bytes);
			}
		}

		/// <summary>
		/// PBKDF2 at 2000 iterations makes the IV a fixed function of password and salt, which lets
		/// Decrypt_Managed rebuild it from the stored salt.
		/// </summary>
		private static byte[] GenerateIV(string password, byte[] salt, int ivSize)
		{
			using (var pdb = new Rfc2898DeriveBytes(password, salt))
			{
				pdb.IterationCount = 2000;
				return pdb.GetBytes(ivSize);
			}
		}

		/// <summary>
		/// Derives as many bytes as the default AES key size (256 bits gives 32) with PBKDF2 at
		/// 10000 iterations. The salt is random and not returned, so the same password gives a
		/// different key on each call; callers must keep the returned key.
		/// </summary>
		public static byte[] GenerateKey(string password)
		{
			byte[] salt = GenerateRandomSalt(SaltSize);
			int KeySize = 0;
			using (var aesAlg = System.Security.Cryptography.Aes.Create())
			{
				var size = aesAlg.KeySize;
				KeySize = size / 8;
			}
			using (var pdb = new Rfc2898DeriveBytes(password, salt))
			{
				pdb.IterationCount = 10000;
				return pdb.GetBytes(KeySize);
			}
		}

		/// <summary>
		/// Rfc2898DeriveBytes generates a random salt when given a size, so the result does not
		/// depend on password.
		/// </summary>
		private static byte[] GenerateSalt(string password)
		{
			using (var pdb = new Rfc2898DeriveBytes(password, SaltSize, 1000))
			{
				return pdb.Salt;
			}
		}

		/// <summary>
		/// Output is Base64 of the 16-byte salt followed by the CBC ciphertext; Key is used as
		/// given and only the IV comes from password. Empty plainText yields an empty string.
		/// </summary>
		public static string Encrypt_Managed(string plainText, string password, byte[] Key)
		{
			if (plainText == null)
				throw new ArgumentNullException("plainText");
			if (password == null)
				throw new ArgumentNullException("password");
			if (Key == null)
				throw new ArgumentNullException("Key");
			// AES accepts only 16, 24 or 32 bytes, so any other length that passes this check
			// fails at the Key assignment.
			if (Key.Length < SaltSize)
				throw new ArgumentException("Key is too short!");

			string outStr = string.Empty;                       // Encrypted string to return

			if (plainText == string.Empty)
				return outStr;

			byte[] salt = AesEncryption.GenerateRandomSalt(SaltSize);
			byte[] plainTextBytes = System.Text.Encoding.Unicode.GetBytes(plainText);		// convert string to array of bytes

			using (System.Security.Cryptography.Aes aesAlg = System.Security.Cryptography.Aes.Create())
			{
				aesAlg.Mode = System.Security.Cryptography.CipherMode.CBC;
				aesAlg.Key = Key;
				aesAlg.IV = GenerateIV(password, salt, aesAlg.BlockSize / 8);
				using (MemoryStream msEncrypt = new MemoryStream())
				{
					using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, aesAlg.CreateEncryptor(),
						CryptoStreamMode.Write))
					{
						// Disposing the CryptoStream writes the final padded block, so msEncrypt
						// is read only after this block.
						csEncrypt.Write(plainTextBytes, 0, plainTextBytes.Length);
					}

					byte[] cipherBytes = msEncrypt.ToArray();
					byte[] combinedIvCt = new byte[salt.Length + cipherBytes.Length];
					Array.Copy(salt, 0, combinedIvCt, 0, salt.Length);
					Array.Copy(cipherBytes, 0, combinedIvCt, salt.Length, cipherBytes.Length);
					outStr = Convert.ToBase64String(combinedIvCt);
				}
				aesAlg.Clear();
			}
			return outStr;
		
		}

		/// <summary>
		/// Treats the first 16 decoded bytes as the salt and the rest as ciphertext; the same
		/// password and Key must be given as for encryption. Decoded input shorter than 16 bytes
		/// gives a negative array size and throws.
		/// </summary>
		public static string Decrypt_Managed(string cipherText, string password, byte[] Key)
		{
			if (cipherText == null)
				throw new ArgumentNullException("cipherText");
			if (password == null)
				throw new ArgumentNullException("password");

			string outStr = string.Empty;                       // Decrypted string to return

			byte[] combinedIvCt = Convert.FromBase64String(cipherText);
			byte[] salt = new byte[SaltSize];
			byte[] cipherTextBytes = new byte[combinedIvCt.Length-salt.Length];
		
			Array.Copy(combinedIvCt, 0, salt, 0, salt.Length);
			Array.Copy(combinedIvCt, salt.Length, cipherTextBytes, 0, combinedIvCt.Length - salt.Length);
			

			using (System.Security.Cryptography.Aes aesAlg = System.Security.Cryptography.Aes.Create())
			{
				aesAlg.Mode = CipherMode.CBC;

				var iv = GenerateIV(password, salt, aesAlg.BlockSize / 8);

				// Set key and IV
				aesAlg.Key = Key;
				aesAlg.IV = iv;


				using (MemoryStream memoryStream = new MemoryStream())
				{
					using (CryptoStream cryptoStream = new CryptoStream(memoryStream, aesAlg.CreateDecryptor(),
						CryptoStreamMode.Write))
					{
						// Padding is checked and removed on disposal, so memoryStream holds the
						// whole plaintext only after this block.
						cryptoStream.Write(cipherTextBytes, 0, cipherTextBytes.Length);
					}
					
					outStr = System.Text.Encoding.Unicode.GetString(memoryStream.ToArray());
				}
				aesAlg.Clear();
			}

			return outStr;
		}

		// encrypt
		public static string Encrypt(string plainText, byte[] Key)
		{
			// Null or empty text returns null. The result is Base64 of the random 16-byte IV
			// followed by the ciphertext; assigning Key later replaces the 256-bit KeySize with
			// the key's own length.
			if (plainText == null || plainText.Length == 0)
				return null;

			byte[] encrypted;

			byte[] toEncryptArray = System.Text.UTF8Encoding.UTF8.GetBytes(plainText);

			using (MemoryStream memstream = new MemoryStream())
			{
				using (var rDel = new System.Security.Cryptography.AesCryptoServiceProvider())
				{
					rDel.KeySize = 256;
					rDel.BlockSize = 128;
					rDel.GenerateIV();
					rDel.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
					rDel.Mode = CipherMode.CBC;
					rDel.Key = Key;

					using (System.Security.Cryptography.CryptoStream cryptStream = new CryptoStream(memstream, rDel.CreateEncryptor(), CryptoStreamMode.Write))
					{
						// Written raw to the underlying stream before any plaintext enters the
						// encryptor, so the IV becomes the first 16 bytes that Decrypt reads back.
						memstream.Write(rDel.IV, 0, rDel.IV.Length);
						cryptStream.Write(toEncryptArray, 0, toEncryptArray.Length);
					}
				}

				encrypted = memstream.ToArray();
			}

			return Convert.ToBase64String(encrypted);
		}

		//decrypt
		public static string Decrypt(string cipher, byte[] Key)
		{
			// Null or empty input returns null, matching Encrypt.
			if (cipher == null || cipher.Length == 0)
				return null;
			byte[] decryptArray;

			byte[] toDecryptArray = Convert.FromBase64String(cipher);

			using (MemoryStream ms = new MemoryStream(toDecryptArray))
			{
				using (var rDel = new System.Security.Cryptography.AesCryptoServiceProvider())
				{
					// Reading the IV leaves the stream positioned at the ciphertext, which the
					// CryptoStream then reads.
					byte[] iv = new byte[SaltSize];
					ms.Read(iv, 0, SaltSize);

					rDel.KeySize = 256;
					rDel.BlockSize = 128;
					rDel.IV = iv;
					rDel.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
					rDel.Mode = CipherMode.CBC;
					rDel.Key = Key;

					using (CryptoStream cs = new CryptoStream(ms, rDel.CreateDecryptor(), CryptoStreamMode.Read))
					{
						// The ciphertext length is an upper bound, since PKCS7 adds 1 to 16 bytes;
						// read returns the real length. Example: 5 UTF-8 bytes encrypt to one
						// 16-byte block, so the input is 32 bytes, the buffer 16 and read 5.
						byte[] decrypted = new byte[ms.Length - SaltSize];
						var read = cs.Read(decrypted, 0, decrypted.Length);
						decryptArray = new byte[read];
						Buffer.BlockCopy(decrypted, 0, decryptArray, 0, decryptArray.Length);
					}
				}

			}

			return System.Text.Encoding.UTF8.GetString(decryptArray);
		}

	}

}
