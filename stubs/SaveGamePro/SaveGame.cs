// Working replacement of the save library: one file per identifier under the persistent data path,
// written by the settings' formatter and encrypted with a key from the password when asked.
using System;
using System.IO;
using System.Security.Cryptography;
using BayatGames.SaveGamePro.Serialization;
using BayatGames.SaveGamePro.Serialization.Formatters.Binary;
using UnityEngine;

namespace BayatGames.SaveGamePro
{
    public class SaveGameSettings
    {
        public ISaveGameFormatter Formatter { get; set; } = new BinaryFormatter();
        public bool Encrypt { get; set; }
        public string EncryptionPassword { get; set; } = "";
    }

    public static class SaveGame
    {
        const int SaltSize = 16;
        const int Iterations = 10000;

        public static SaveGameSettings DefaultSettings { get; set; } = new SaveGameSettings();

        static string PathOf(string identifier)
        {
            return Path.Combine(Application.persistentDataPath, identifier);
        }

        public static void Save<T>(string identifier, T value)
        {
            SaveGameSettings settings = DefaultSettings;
            MemoryStream plain = new MemoryStream();
            settings.Formatter.Serialize(plain, value, settings);
            byte[] data = plain.ToArray();
            if (settings.Encrypt)
            {
                byte[] salt = RandomNumberGenerator.GetBytes(SaltSize);
                using (Aes aes = Aes.Create())
                {
                    aes.Key = Key(settings.EncryptionPassword, salt);
                    aes.GenerateIV();
                    byte[] cipher = aes.EncryptCbc(data, aes.IV);
                    data = Concat(new byte[] { 1 }, salt, aes.IV, cipher);
                }
            }
            else
            {
                data = Concat(new byte[] { 0 }, data);
            }
            string path = PathOf(identifier);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
        }

        public static T Load<T>(string identifier)
        {
            if (!Exists(identifier))
            {
                return default(T);
            }
            SaveGameSettings settings = DefaultSettings;
            byte[] data = File.ReadAllBytes(PathOf(identifier));
            byte[] plain;
            if (data[0] == 1)
            {
                byte[] salt = data.AsSpan(1, SaltSize).ToArray();
                using (Aes aes = Aes.Create())
                {
                    aes.Key = Key(settings.EncryptionPassword, salt);
                    byte[] iv = data.AsSpan(1 + SaltSize, aes.BlockSize / 8).ToArray();
                    plain = aes.DecryptCbc(data.AsSpan(1 + SaltSize + iv.Length).ToArray(), iv);
                }
            }
            else
            {
                plain = data.AsSpan(1).ToArray();
            }
            return (T)settings.Formatter.Deserialize(new MemoryStream(plain), typeof(T), settings);
        }

        public static bool Exists(string identifier)
        {
            return File.Exists(PathOf(identifier));
        }

        public static void Delete(string identifier)
        {
            if (Exists(identifier))
            {
                File.Delete(PathOf(identifier));
            }
        }

        static byte[] Key(string password, byte[] salt)
        {
            return Rfc2898DeriveBytes.Pbkdf2(password, salt, Iterations, HashAlgorithmName.SHA256, 32);
        }

        static byte[] Concat(params byte[][] parts)
        {
            MemoryStream all = new MemoryStream();
            foreach (byte[] part in parts)
            {
                all.Write(part, 0, part.Length);
            }
            return all.ToArray();
        }
    }
}
