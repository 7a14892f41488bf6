// Stand-in for the crypto PlayerPrefs wrapper: PlayerPrefs whose keys and values are AES-encrypted (base64) while useRijndael is on.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace ZKWCryptoPlayerPrefs
{
    public static class CPlayerPrefs
    {
        static bool on;
        static string deviceId;
        static byte[] aesKey;

        public static void useRijndael(bool use) => on = use;

        // A fixed IV, so that a key always encrypts to the same stored key.
        static string Crypt(string text, bool encrypt)
        {
            if (deviceId != SystemInfo.deviceUniqueIdentifier)
            {
                deviceId = SystemInfo.deviceUniqueIdentifier;
                aesKey = SHA256.HashData(Encoding.UTF8.GetBytes("CPlayerPrefs:" + deviceId));
            }
            using Aes aes = Aes.Create();
            aes.Key = aesKey;
            byte[] iv = new byte[16];
            return encrypt ? Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), iv))
                : Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(text), iv));
        }

        static string Key(string key) => on ? Crypt(key, true) : key;

        public static bool HasKey(string key) => PlayerPrefs.HasKey(Key(key));

        public static void DeleteKey(string key) => PlayerPrefs.DeleteKey(Key(key));

        public static void DeleteAll() => PlayerPrefs.DeleteAll();

        public static void Save() => PlayerPrefs.Save();

        public static void SetString(string key, string value) => PlayerPrefs.SetString(Key(key), on ? Crypt(value, true) : value);

        public static string GetString(string key, string defaultValue = "")
        {
            if (!on)
            {
                return PlayerPrefs.GetString(key, defaultValue);
            }
            string stored = Key(key);
            try
            {
                return PlayerPrefs.HasKey(stored) ? Crypt(PlayerPrefs.GetString(stored), false) : defaultValue;
            }
            catch (Exception e) when (e is CryptographicException || e is FormatException)
            {
                return defaultValue;
            }
        }

        public static void SetInt(string key, int value)
        {
            if (on)
            {
                SetString(key, value.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                PlayerPrefs.SetInt(key, value);
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => !on ? PlayerPrefs.GetInt(key, defaultValue)
            : int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : defaultValue;

        public static void SetFloat(string key, float value)
        {
            if (on)
            {
                SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
            }
            else
            {
                PlayerPrefs.SetFloat(key, value);
            }
        }

        public static float GetFloat(string key, float defaultValue = 0) => !on ? PlayerPrefs.GetFloat(key, defaultValue)
            : float.TryParse(GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : defaultValue;
    }
}
