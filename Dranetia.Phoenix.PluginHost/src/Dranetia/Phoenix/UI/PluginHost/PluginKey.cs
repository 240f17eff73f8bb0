/*
 * Decrypts a plugin key string and checks it as a version 1 record. The constructor resets every
 * property, then decrypts the base64 text with AES, using a key and IV derived from a fixed
 * password and salt. It passes the plaintext to ValidateVersion1Key, which fills Name,
 * CreationDate and NeedsSerenity; any exception leaves IsValid false.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Dranetia.Phoenix.UI.PluginHost
{
    public class PluginKey
    {
        private readonly string decryptedKey;
        private static readonly string password = "<PLUGIN_KEY_PASSWORD>";
        private static readonly string salt = "<PLUGIN_KEY_SALT>";

        public bool IsValid { get; set; }
        public bool NeedsSerenity { get; set; }
        public string Name { get; set; }
        public string CreationDate { get; set; }

        public PluginKey(string key)
        {
            IsValid = false;
            NeedsSerenity = false;
            Name = "";
            CreationDate = "";

            try
            {
                decryptedKey = Decrypt<AesManaged>(key, password, salt);
                IsValid = ValidateVersion1Key(decryptedKey);
            }
            catch (Exception)
            {
                // Reached on any exception, such as bad base64 or bad padding; IsValid keeps the
                // false set above.
                decryptedKey = "unable to decrypt key";
            }
        }

        // validate v1 PluginKey, version 1, name, date of creation, needs Serenity
        public bool ValidateVersion1Key(string version1Key)
        {
            bool keyValid = false;

            string[] keyInfo = version1Key.Split(',');
            // Valid only with exactly four fields, "1" first and "1" or "0" last: "1,Viewer,x,0"
            // gives Name "Viewer" and NeedsSerenity false. If the last field is anything else,
            // Name and CreationDate are still set but false is returned.
            if (keyInfo.Length == 4 && keyInfo[0].CompareTo("1") == 0) // version 1 key
            {
                keyValid = true;
                Name = keyInfo[1];
                CreationDate = keyInfo[2];
                if (keyInfo[3].CompareTo("1") == 0)
                    NeedsSerenity = true;
                else if (keyInfo[3].CompareTo("0") == 0)
                    NeedsSerenity = false;
                else
                    keyValid = false;
            }

            return keyValid;
        }

        // AES decryption
        public static string DecryptPluginKey(string key)
        {
            return Decrypt<AesManaged>(key, password, salt);
        }

        public static string Decrypt<T>(string text, string password, string salt) where T : SymmetricAlgorithm, new()
        {
            var key = new Rfc2898DeriveBytes(password, Encoding.Unicode.GetBytes(salt));

            var algorithm = new T();
            // KeySize and BlockSize are in bits, so >> 3 divides by 8: AES defaults of 256 and 128
            // give a 32-byte key, then a 16-byte IV, read in turn from the same derived byte
            // stream.
            var keyBytes = key.GetBytes(algorithm.KeySize >> 3);
            var ivBytes = key.GetBytes(algorithm.BlockSize >> 3);

            var transform = algorithm.CreateDecryptor(keyBytes, ivBytes);
            using (var buffer = new MemoryStream(Convert.FromBase64String(text)))
            using (var stream = new CryptoStream(buffer, transform, CryptoStreamMode.Read))
            using (var reader = new StreamReader(stream, Encoding.Unicode))
                return reader.ReadToEnd();
        }

    }
}
