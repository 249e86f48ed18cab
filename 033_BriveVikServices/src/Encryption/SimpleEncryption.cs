using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using BriveVik.Common.Encryption;

namespace BriveVik.Services.Encryption
{
    public class SimpleEncryption : IDisposable
    {
        private Rijndael _Crypto;
        private ICryptoTransform _EncryptionTransform;
        private ICryptoTransform _DecryptionTransform;

        public Encoding Encoding { get; set; } = Encoding.UTF8;

        /// <summary>
        /// Creates a new <see cref="SimpleEncryption"/> instance using the given <paramref name="password"/> and <paramref name="salt"/>.
        /// </summary>
        /// <param name="password">Password or secret to be used for encryption/descryption.</param>
        /// <param name="salt">Salt for the password or secret. If <c>null</c> or empty, a built-in default salt is used.</param>
        public SimpleEncryption(string password, string salt)
        {
            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentNullException();
            }

            var saltBytes = Encoding.UTF8.GetBytes("DEFAULT_SALT_PLACEHOLDER");

            if (!string.IsNullOrEmpty(salt))
            {
                saltBytes = Encoding.GetBytes(salt);
            }

            var pvb = new PasswordDeriveBytes(password, saltBytes);
#pragma warning disable CA5346 // Do not use obsolete key derivation function
            _Crypto = Rijndael.Create(); // WICHTIG: Create method, not constructor!
#pragma warning restore CA5346 // Do not use obsolete key derivation function
            _Crypto.Key = pvb.GetBytes(32);
            _Crypto.IV = pvb.GetBytes(16);

            _EncryptionTransform = _Crypto.CreateEncryptor();
            _DecryptionTransform = _Crypto.CreateDecryptor();
        }

        /// <summary>
        /// Encrypts a given string.
        /// </summary>
        /// <param name="value">String to encrypt.</param>
        /// <param name="formattingOptions">Formatting Options.</param>
        public string Encrypt(string value, FormattingOptions formattingOptions)
        {
            var data = Encoding.GetBytes(value);
            using var ms = new MemoryStream();

            lock (_EncryptionTransform)
            {
                using (var cs = new CryptoStream(ms, _EncryptionTransform, CryptoStreamMode.Write))
                {
                    cs.Write(data, 0, data.Length);
                }
            }

            var bytes = ms.ToArray();

            return formattingOptions switch
            {
                FormattingOptions.InsertLineBreaks => Convert.ToBase64String(bytes, Base64FormattingOptions.InsertLineBreaks),
                FormattingOptions.UrlToken => Helper.UrlTokenEncode(bytes),
                _ => Convert.ToBase64String(bytes),
            };
        }

        /// <summary>
        /// Encrypts a given string, using a new <see cref="SimpleEncryption"/> instance.
        /// </summary>
        /// <param name="value">String to encrypt.</param>
        /// <param name="password">Password or secret to be used for encryption.</param>
        /// <param name="salt">Salt for the password or secret. If <c>null</c> or empty, a built-in default salt is used.</param>
        /// <param name="encoding">The character encoding to use. Defaults to <see cref="Encoding.UTF8"/>.</param>
        public static string Encrypt(string value, string password, string salt, FormattingOptions formattingOptions, Encoding encoding = null)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            using var se = new SimpleEncryption(password, salt);

            if (encoding != null)
            {
                se.Encoding = encoding;
            }

            return se.Encrypt(value, formattingOptions);
        }

        /// <summary>
        /// Decrypts a given string.
        /// </summary>
        /// <param name="value">String to decrypt.</param>
        /// <param name="formattingOptions">Formatting Options.</param>
        public string Decrypt(string value, FormattingOptions formattingOptions)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            byte[] data;

            if (formattingOptions == FormattingOptions.UrlToken)
            {
                data = Helper.UrlTokenDecode(value);
            }
            else
            {
                data = Convert.FromBase64String(value);
            }

            if (data == null)
            {
                return null;
            }

            using var ms = new MemoryStream();
            lock (_DecryptionTransform)
            {
                using (var cs = new CryptoStream(ms, _DecryptionTransform, CryptoStreamMode.Write))
                {
                    cs.Write(data, 0, data.Length);
                }
            }

            var bytes = ms.ToArray();
            return Encoding.GetString(bytes);
        }

        /// <summary>
        /// Decrypts a given string, using a new <see cref="SimpleEncryption"/> instance.
        /// </summary>
        /// <param name="value">String to decrypt.</param>
        /// <param name="password">Password or secret to be used for decryption.</param>
        /// <param name="salt">Salt for the password or secret. If <c>null</c> or empty, a built-in default salt is used.</param>
        /// <param name="encoding">The character encoding to use. Defaults to <see cref="Encoding.UTF8"/>.</param>
        public static string Decrypt(string value, string password, string salt, FormattingOptions formattingOptions, Encoding encoding = null)
        {
            using var se = new SimpleEncryption(password, salt);

            if (encoding != null)
            {
                se.Encoding = encoding;
            }

            return se.Decrypt(value, formattingOptions);
        }

        public void Dispose()
        {
            _Crypto?.Dispose();
            _EncryptionTransform?.Dispose();
            _DecryptionTransform?.Dispose();
        }
    }
}
