/*
 * Keeps one identifier string in PlayerPrefs under a fixed key. GetUniqueDeviceIdentifier returns
 * the stored value when present; otherwise it builds one from device fields, the current time, two
 * Unity random numbers and a caller salt, optionally SHA-512 hashes it, saves it and returns it.
 * The Identifier property reads and writes the same entry directly.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Alvario
{
    public static class UniqueIdentifier
    {
        private const string PlayerPrefsIdentifier = "PlayerId";

        public static string Identifier
        {
            // Stores any value as given, so setting an empty string makes the next
            // GetUniqueDeviceIdentifier generate a new one.
            set => SaveIdentifier(value);
            get => LoadIdentifier();
        }

        public static void DeleteIdentifier()
        {
            if (!PlayerPrefs.HasKey(PlayerPrefsIdentifier))
                return;
            
            PlayerPrefs.DeleteKey(PlayerPrefsIdentifier);
        }

        public static string GetUniqueDeviceIdentifier(bool hash, string salt)
        {
            var ident = LoadIdentifier();
            // An empty stored string counts as missing, so a new identifier is generated.
            if (!string.IsNullOrEmpty(ident))
                return ident;

            ident = GenerateNewIdentifier(hash, salt);
            
            SaveIdentifier(ident);

            return ident;
        }

        private static string GenerateNewIdentifier(bool hash, string salt)
        {
            var ident = SystemInfo.deviceUniqueIdentifier;

            ident += "|";
            ident += SystemInfo.deviceModel;
            ident += "|";
            ident += SystemInfo.operatingSystem;
            ident += "|";
            ident += System.DateTime.Now.ToString();
            ident += "|";
            ident += UnityEngine.Random.Range(1, 99999999).ToString();
            // The two random numbers are joined with no separator between them.
            ident += UnityEngine.Random.Range(1, 99999999).ToString();
            ident += "|";
            ident += salt;

            if (hash)
            {
                SHA512Managed shHash = new SHA512Managed();
                // SHA-512 gives 64 bytes, so the hashed form is 128 uppercase hex characters.
                ident = BitConverter.ToString(shHash.ComputeHash(Encoding.UTF8.GetBytes(ident))).Replace("-", string.Empty);
            }

            return ident;
        }

        private static string LoadIdentifier()
        {
            if (!PlayerPrefs.HasKey(PlayerPrefsIdentifier))
                return string.Empty;
            
            return PlayerPrefs.GetString(PlayerPrefsIdentifier);
        }

        private static void SaveIdentifier(string identifier)
        {
            PlayerPrefs.SetString(PlayerPrefsIdentifier, identifier);
        }
    }
}
