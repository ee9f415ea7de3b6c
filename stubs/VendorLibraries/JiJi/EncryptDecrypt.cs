/*
 * The vendor's symmetric string encryption, written for this project from its callers: AES with a
 * key derived from the caller's key text (PBKDF2), a random IV stored in front of the cipher text,
 * and the whole written as Base64, so what Encrypt writes Decrypt reads back with the same key.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace JiJi.Utilities
{
    public class EncryptDecrypt
    {
        /// <summary>
        /// The default key of the settings that store their secrets encrypted.
        /// </summary>
        public static string EncryptDecryptKey = "UserPasswordSelfService";

        private static readonly byte[] salt = Encoding.UTF8.GetBytes("UserPasswordSelfServiceSalt");

        public string Encrypt(string plain, string key)
        {
            using (Aes aes = CreateAes(key))
            {
                aes.GenerateIV();
                using (MemoryStream output = new MemoryStream())
                {
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] data = Encoding.UTF8.GetBytes(plain ?? string.Empty);
                        crypto.Write(data, 0, data.Length);
                    }
                    return Convert.ToBase64String(output.ToArray());
                }
            }
        }

        public string Decrypt(string cipher, string key)
        {
            byte[] data = Convert.FromBase64String(cipher);
            using (Aes aes = CreateAes(key))
            {
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (MemoryStream input = new MemoryStream(data, iv.Length, data.Length - iv.Length))
                using (CryptoStream crypto = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (StreamReader reader = new StreamReader(crypto, Encoding.UTF8))
                    return reader.ReadToEnd();
            }
        }

        private static Aes CreateAes(string key)
        {
            Aes aes = Aes.Create();
            using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(key ?? string.Empty, salt, 1000))
                aes.Key = derive.GetBytes(32);
            return aes;
        }
    }
}
