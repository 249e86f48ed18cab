/*
 * Encrypts and decrypts strings with Rijndael, using a key and IV that PasswordDeriveBytes derives
 * from a password and salt. The constructor builds one encryptor and one decryptor, and every
 * later call reuses them while holding a lock on that transform, so concurrent calls on one
 * instance take turns. Output is Base64 with or without line breaks, or a Helper URL token, and
 * Decrypt must be given the matching token option. The static overloads create, use and dispose a
 * temporary instance on each call.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace BriveVik.Common.Encryption
{
    public class SimpleEncryption : IDisposable
    {
        private Rijndael _Crypto;
        private ICryptoTransform _EncryptionTransform;
        private ICryptoTransform _DecryptionTransform;

        /// <summary>
        /// Encodes the plaintext bytes and, inside the constructor, the salt string. The
        /// initializer runs before the constructor body, so the salt is read as UTF-8 and a later
        /// change affects only the text.
        /// </summary>
        public Encoding Encoding { get; set; } = Encoding.UTF8;

        /// <summary>
        /// A null or empty password throws, and an empty salt falls back to a built-in byte salt.
        /// The encrypting and decrypting sides must use the same password and salt to get the same
        /// key.
        /// </summary>
        public SimpleEncryption(string password, string salt)
        {
            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentNullException();
            }

            byte[] saltBytes = new byte[] { 0x70, 0x6C, 0x61, 0x63, 0x65, 0x68, 0x6F, 0x6C, 0x64, 0x65, 0x72, 0x30, 0x31 };

            if (!string.IsNullOrEmpty(salt))
            {
                saltBytes = Encoding.GetBytes(salt);
            }

            var derivedBytes = new PasswordDeriveBytes(password, saltBytes);

            _Crypto = Rijndael.Create();

            // The key (32 bytes) and the IV (16 bytes) are read one after the other from a single
            // derivation stream. Swapping these two lines changes both values and breaks existing
            // ciphertexts.
            _Crypto.Key = derivedBytes.GetBytes(32);
            _Crypto.IV = derivedBytes.GetBytes(16);

            _EncryptionTransform = _Crypto.CreateEncryptor();
            _DecryptionTransform = _Crypto.CreateDecryptor();
        }

        /// <summary>
        /// A null value throws from GetBytes; the static overload returns null or empty input
        /// unchanged before it reaches this method.
        /// </summary>
        public string Encrypt(string value, FormattingOptions formattingOptions)
        {
            byte[] valueBytes = Encoding.GetBytes(value);

            using (var msIn = new System.IO.MemoryStream())
            {
                // The instance shares one transform, so the lock lets only one CryptoStream use it
                // at a time. Closing the stream writes the final padded block before ToArray reads
                // the result.
                lock (_EncryptionTransform)
                {
                    using (var csDecrypt = new CryptoStream(msIn, _EncryptionTransform, CryptoStreamMode.Write))
                    {
                        csDecrypt.Write(valueBytes, 0, valueBytes.Length);
                    }
                }

                var returnValue = msIn.ToArray();

                switch (formattingOptions)
                {
                    case FormattingOptions.InsertLineBreaks:
                        return Convert.ToBase64String(returnValue, Base64FormattingOptions.InsertLineBreaks);

                    case FormattingOptions.UrlToken:
                        return Helper.UrlTokenEncode(returnValue);

                    default:
                        return Convert.ToBase64String(returnValue, Base64FormattingOptions.None);
                }
            }
        }

        public static string Encrypt(string value, string password, string salt, FormattingOptions formattingOptions, Encoding encoding = null)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            using (var enc = new SimpleEncryption(password, salt))
            {
                if (encoding != null)
                {
                    enc.Encoding = encoding;
                }

                return enc.Encrypt(value, formattingOptions);
            }
        }

        /// <summary>
        /// Null or empty input is returned as it is. Any option other than UrlToken is read with
        /// Convert.FromBase64String, which accepts output both with and without line breaks. A URL
        /// token that decodes to null returns null.
        /// </summary>
        public string Decrypt(string value, FormattingOptions formattingOptions)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            byte[] returnValue;

            switch (formattingOptions)
            {
                case FormattingOptions.UrlToken:
                    returnValue = Helper.UrlTokenDecode(value);
                    break;

                default:
                    returnValue = Convert.FromBase64String(value);
                    break;
            }

            if (returnValue == null)
            {
                return null;
            }

            using (var msDecrypt = new System.IO.MemoryStream())
            {
                lock (_DecryptionTransform)
                {
                    using (var csDecrypt = new CryptoStream(msDecrypt, _DecryptionTransform, CryptoStreamMode.Write))
                    {
                        csDecrypt.Write(returnValue, 0, returnValue.Length);
                    }
                }

                var decRet = msDecrypt.ToArray();

                return Encoding.GetString(decRet);
            }
        }

        /// <summary>
        /// Does not check value itself, but the instance method returns empty input unchanged; an
        /// empty password still throws from the constructor.
        /// </summary>
        public static string Decrypt(string value, string password, string salt, FormattingOptions formattingOptions, Encoding encoding = null)
        {
            using (var enc = new SimpleEncryption(password, salt))
            {
                if (encoding != null)
                {
                    enc.Encoding = encoding;
                }

                return enc.Decrypt(value, formattingOptions);
            }
        }

        public void Dispose()
        {
            _Crypto?.Dispose();
            _EncryptionTransform?.Dispose();
            _DecryptionTransform?.Dispose();
        }
    }
}
