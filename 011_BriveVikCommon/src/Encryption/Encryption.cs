/*
 * Encrypts and decrypts strings as Base64 text using Rijndael, with key and IV derived by
 * PasswordDeriveBytes from a fixed password and a salt. Each direction builds a fresh
 * PasswordDeriveBytes and takes 32 key bytes and then 16 IV bytes, so decryption only succeeds
 * with the salt used for encryption. A null or empty salt selects the built-in default.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace BriveVik.Common.Encryption {
    public static class Encryption {
        public static string EncryptString(string str, string salt = null) {
            // Null or empty input yields null rather than an empty string, and DecryptString maps
            // null or empty back to null.
            if( string.IsNullOrEmpty(str) )
                return null;

            var bSalt = Encoding.Unicode.GetBytes("SALT_PLACEHOLDER");
            if( !string.IsNullOrEmpty(salt) )
                bSalt = Encoding.Unicode.GetBytes(salt);

            // UTF-16 bytes, which DecryptString decodes with the same encoding.
            byte[] bUnencryptedStr = Encoding.Unicode.GetBytes(str);
            var pdb = new PasswordDeriveBytes("PASSWORD_PLACEHOLDER", bSalt);
            // The key is read before the IV because PasswordDeriveBytes returns consecutive
            // output. Swapping the calls would change both values and stop existing ciphertext
            // from decrypting.
            byte[] bEncryptedStr = Encrypt(bUnencryptedStr, pdb.GetBytes(32), pdb.GetBytes(16));
            string sResult = System.Convert.ToBase64String(bEncryptedStr);
            return sResult;
        }

        static byte[] Encrypt(byte[] clearText, byte[] Key, byte[] IV) {
            byte[] encryptedBytes;

            using( MemoryStream ms = new MemoryStream() ) {
                using( Rijndael alg = Rijndael.Create() ) {
                    alg.Key = Key;
                    alg.IV = IV;

                    using( CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(),
                               CryptoStreamMode.Write) ) {
                        cs.Write(clearText, 0, clearText.Length);
                    }
                }

                // Read only after the CryptoStream is disposed, because disposing writes the final
                // padded block into ms.
                encryptedBytes = ms.ToArray();
            }

            return encryptedBytes;
        }

        public static string DecryptString(string strEncrypted, string salt = null) {
            if( string.IsNullOrEmpty(strEncrypted) )
                return null;

            // Input that is not valid Base64 throws FormatException here, before any decryption.
            byte[] bEncryptedStr = System.Convert.FromBase64String(strEncrypted);

            var bSalt = Encoding.Unicode.GetBytes("SALT_PLACEHOLDER");
            if( !string.IsNullOrEmpty(salt) )
                bSalt = Encoding.Unicode.GetBytes(salt);

            var pdb = new PasswordDeriveBytes("PASSWORD_PLACEHOLDER", bSalt);
            byte[] bUnencryptedStr = Decrypt(bEncryptedStr, pdb.GetBytes(32), pdb.GetBytes(16));
            string sResult = Encoding.Unicode.GetString(bUnencryptedStr);
            return sResult;
        }
        static byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV) {
            byte[] decryptedData = null;
            using( MemoryStream ms = new MemoryStream() ) {
                using( Rijndael alg = Rijndael.Create() ) {
                    alg.Key = Key;
                    alg.IV = IV;

                    using( CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(),
                               CryptoStreamMode.Write) ) {
                        cs.Write(cipherData, 0, cipherData.Length);
                    }
                }
                decryptedData = ms.ToArray();
            }

            return decryptedData;
        }
    }
}
