/*
 * Carries a login name with a password in plain or encrypted form, and converts passwords to and
 * from Base64 text with Rijndael. EncryptPassword and DecryptPassword each build a fresh
 * PasswordDeriveBytes from the same passphrase and salt. Each then asks it for 32 key bytes
 * followed by 16 IV bytes. The generator continues one output stream, so keeping this order is
 * what gives both directions the same key and IV.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Runtime.Serialization;
namespace EasyView.Api.V1 // %VERSION%
{
    [DataContract]
    public class AccessTokenModel
    {
        [DataMember]
        public string Username { get; set; }
        [DataMember]
        public string Password { get; set; }
        [DataMember]
        public string EncryptedPassword { get; set; }

        #region encrypt/decrypt

        /// <summary>
        /// Passphrase for key derivation. Text encrypted under one value cannot be decrypted after
        /// it changes.
        /// </summary>
        private const string KEY = "ENCRYPTION_PASSWORD_PLACEHOLDER";
        /// <summary>
        /// Passed to PasswordDeriveBytes as the salt; it is not assigned as the cipher IV directly.
        /// </summary>
        private static readonly byte[] _initVector = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");

        /// <summary>
        /// Returns null for null input. Otherwise the UTF-16 bytes are encrypted: "abc" gives 6
        /// bytes, padded to one 16-byte block, which becomes 24 Base64 characters.
        /// </summary>
        public static string EncryptPassword(string str)
        {
            if (str == null)
                return (null);

            byte[] clearData = Encoding.Unicode.GetBytes(str);
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(KEY, _initVector);
            byte[] encryptedData = Encrypt(clearData, pdb.GetBytes(32), pdb.GetBytes(16));

            return (Convert.ToBase64String(encryptedData));
        }

        private static byte[] Encrypt(byte[] clearText, byte[] Key, byte[] IV)
        {
            using (MemoryStream ms = new MemoryStream())
            using (Rijndael alg = Rijndael.Create())
            {
                alg.Key = Key;
                alg.IV = IV;
                using (CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    cs.Write(clearText, 0, clearText.Length);
                    // Closing flushes the final padded block into the memory stream; reading ms
                    // before this would miss that block.
                    cs.Close();
                }
                var encryptedData = ms.ToArray();
                return encryptedData;
            }
        }

        /// <summary>
        /// A null or non-Base64 argument makes Convert.FromBase64String throw. The clear bytes are
        /// read back as UTF-16 to match EncryptPassword.
        /// </summary>
        public static string DecryptPassword(string strEncrypted)
        {
            byte[] encryptedData = Convert.FromBase64String(strEncrypted);
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(KEY, _initVector);
            var clearData = Decrypt(encryptedData, pdb.GetBytes(32), pdb.GetBytes(16));

            return (Encoding.Unicode.GetString(clearData));
        }

        private static byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV)
        {
            using (MemoryStream ms = new MemoryStream())
            using (Rijndael alg = Rijndael.Create())
            {

                alg.Key = Key;
                alg.IV = IV;
                using (CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    cs.Write(cipherData, 0, cipherData.Length);
                    // Closing processes the last block and removes the padding. Ciphertext made
                    // under another key may throw a CryptographicException here.
                    cs.Close();
                }
                byte[] decryptedData = ms.ToArray();
                return decryptedData;
            }
        }

        #endregion
    }

}
