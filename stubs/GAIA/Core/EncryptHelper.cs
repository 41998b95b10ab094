// Stand-in for the GAIA framework's EncryptHelper, written for this project.
// A value is Base64(IV || AES-256-CBC(PKCS7, UTF-8 text)), the key being SHA-256 of the
// appSettings entry "EncryptKey".
using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace SydaDor.GAIA
{
    /// <summary>Decrypts stored secrets (connection strings, web-service passwords).</summary>
    public static class EncryptHelper
    {
        public const string KEY_SETTING = "EncryptKey";

        public static string DecryptString(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText))
            {
                return cipherText;
            }
            string keyText = ConfigurationManager.AppSettings[KEY_SETTING];
            if (string.IsNullOrEmpty(keyText))
            {
                throw new ConfigurationErrorsException("The appSettings entry \"" + KEY_SETTING + "\" is not set.");
            }
            byte[] data = Convert.FromBase64String(cipherText);
            using (Aes aes = Aes.Create())
            using (SHA256 sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(keyText));
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }
    }
}
