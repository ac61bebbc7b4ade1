/*
 * Static hashing helpers: CreateMD5 returns a lowercase hex MD5 digest of UTF-8 text, and
 * GetSHA256Hash returns raw SHA-256 bytes. GetRandomString concatenates frame timing, Unity random
 * numbers and 32 bytes from the system random generator, hashes that through GetSHA256Hash and
 * returns a prefix of the hex digest.
 */
using System;
using System.Text;
using System.Security.Cryptography;

using Random = UnityEngine.Random;

namespace Alvario.Crypto
{
    public static class CryptoHelper
    {
        public static string CreateMD5(string txt)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
			// BitConverter separates bytes with dashes, which are stripped, leaving 32 hex
			// characters.
			return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(txt))).Replace("-", string.Empty).ToLower();
        }

		public static byte[] GetSHA256Hash(string hashBase)
		{
            byte[] result;
			using (HashAlgorithm hashAlgorithm = new SHA256Managed())
			{
                byte[] bytes = Encoding.UTF8.GetBytes(hashBase);
                result = hashAlgorithm.ComputeHash(bytes);
			}
			return result;		
		}

		public static string GetRandomString(int length)
		{
			var secureBytes = new byte[32];
			using (var rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(secureBytes);
			}

			// Build up a string to hash
			var buildup = new string[]
			{
				(UnityEngine.Time.deltaTime + Random.Range(1, 999999)).ToString(),
				"arehgahrahaeh",
				Random.Range(1, 999999).ToString(),
				"dthadhahahaehtaej",
				UnityEngine.Time.time.ToString(),
				Convert.ToBase64String(secureBytes)
			};
			
			var toHash = string.Concat(buildup);
			var hash = GetSHA256Hash(toHash);
			
			// Build up the hashing string
            string hashString = string.Empty;
            foreach (byte b in hash)
            {
                hashString += string.Format("{0:x2}", b);
            }

            // The digest yields 64 hex characters, so length must lie in 0 to 64 or Substring
            // throws.
            return hashString.Replace("-", string.Empty).ToLower().Substring(0, length);
		}
    }
}
