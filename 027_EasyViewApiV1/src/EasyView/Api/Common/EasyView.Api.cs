using System;
using System.Linq;
using System.Text;
using EasyView.WorkbookInfo;
using System.Security.Cryptography;
using System.Web;
using System.IO;


namespace EasyView.Api.Common
{
    public static class Crypto
    {
        #region Encrypt

        /// <summary>
        /// This encrypts the str and returns another string
        /// </summary>
        public static String Encrypt(String str, String password, string salt)
        {
            if ((str == null) || (String.IsNullOrEmpty(password)))
            {
                return null;
            }
            else
            {
                PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, System.Text.Encoding.UTF8.GetBytes(salt));
                byte[] bytes = Crypto.Encrypt(System.Text.Encoding.UTF8.GetBytes(str), pdb.GetBytes(0x20), pdb.GetBytes(0x10));
		        return HttpServerUtility.UrlTokenEncode(bytes);
            }
        }

        static byte[] Encrypt(byte[] clearText, byte[] Key, byte[] IV)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using Rijndael RijndaelCipher = Rijndael.Create();
                // Set the key for the data.
                RijndaelCipher.Key = Key;
                RijndaelCipher.IV = IV;

                // Create the encryptor and write the bytes encrypted into a memory stream.
                using (CryptoStream encryptStream = new CryptoStream(ms, RijndaelCipher.CreateEncryptor(),
                        CryptoStreamMode.Write))
                {
                    encryptStream.Write(clearText, 0, clearText.Length);
                }

                // Get the encrypted array.
                byte[] encData = ms.ToArray();
                return encData;

            }
        }

        #endregion

        #region Decrypt

        /// <summary>
        /// This decrypt the strEncrypted and returns another string
        /// </summary>
        public static String Decrypt(String strEncrypted, String password, string salt)
        {
            byte[] bytes = HttpServerUtility.UrlTokenDecode(strEncrypted);
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, System.Text.Encoding.UTF8.GetBytes(salt));
            byte[] key = pdb.GetBytes(32);
            byte[] iv = pdb.GetBytes(0x10);
            return System.Text.Encoding.UTF8.GetString(Crypto.Decrypt(bytes, key, iv));
        }

        static byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using Rijndael RijndaelCipher = Rijndael.Create();
                // Set the key for the data.
                RijndaelCipher.Key = Key;
                RijndaelCipher.IV = IV;

                // Create the decryptor and write the bytes decrypted into a memory stream.
                using (CryptoStream encryptStream = new CryptoStream(ms, RijndaelCipher.CreateDecryptor(),
                        CryptoStreamMode.Write))
                {
                    encryptStream.Write(cipherData, 0, cipherData.Length);
                }

                // Get the decrypted array.
                byte[] encData = ms.ToArray();

                return encData;
            }
        }

        #endregion
    }
}
