/*
 * Converts objects to and from compact text. Objects are written as DataContract JSON in UTF-8,
 * optionally raw-DEFLATE compressed, then turned into a URL-safe Base64 token whose last character
 * counts the '=' padding that was removed. SerializeToUrlToken runs Serialize, then Compress or
 * plain UTF-8 bytes, then UrlTokenEncode. DeserializeUrlToken runs the same steps in reverse, so
 * both sides must agree on the compress flag. Error messages are encrypted and decrypted
 * separately with StrongEncryption under one passphrase constant, and the class keeps no mutable
 * state.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Json;
using System.Text;

namespace BriveVik.Common.Encryption
{
    public static class Helper
    {
        /// <summary>
        /// Both EncryptErrorMessage and DecryptErrorMessage use this passphrase, so changing it
        /// makes messages encrypted earlier impossible to decrypt.
        /// </summary>
        private const string ErrorMessagePassPhrase = "<error-message-passphrase>";

        /// <summary>
        /// Produces standard Base64 with '+' turned into '-', '/' into '_', and the trailing '='
        /// removed and replaced by one digit giving their count. Example: 4 bytes give an
        /// 8-character Base64 string ending in "==", so endPos stops at 6, the array holds 7
        /// characters and the last one is '2'. Null input throws, and an empty array returns an
        /// empty string rather than "0".
        /// </summary>
        public static string UrlTokenEncode(byte[] input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            if (input.Length < 1)
            {
                return String.Empty;
            }

            String base64Str = null;
            int endPos;
            char[] base64Chars = null;

            // Convert to base64 string
            base64Str = Convert.ToBase64String(input);

            if (base64Str == null)
            {
                return null;
            }

            // The number of padding chars to be appended is determined by the remainder of the last non-empty 24-bit block.
            // When not padding, this value will be: 0 (no '='), 2 ("=="), 1 ("=")
            endPos = base64Str.Length;

            for (; endPos > 0; endPos--)
            {
                if (base64Str[endPos - 1] != '=')
                {
                    break;
                }
            }

            // Create char array big enough to hold the original string, and an extra char to indicate number of padding characters.
            base64Chars = new char[endPos + 1];

            // Last char is number of padding characters
            base64Chars[endPos] = (char)((int)'0' + base64Str.Length - endPos);

            for (int iter = 0; iter < endPos; iter++)
            {
                char c = base64Str[iter];

                switch (c)
                {
                    case '+':
                        base64Chars[iter] = '-';
                        break;

                    case '/':
                        base64Chars[iter] = '_';
                        break;

                    case '=':
                        base64Chars[iter] = c;
                        break;

                    default:
                        base64Chars[iter] = c;
                        break;
                }
            }

            return new string(base64Chars);
        }

        /// <summary>
        /// Reverses UrlTokenEncode by mapping '-' and '_' back, dropping the final digit and
        /// appending that many '='. Example: a 7-character token ending in '2' gives len 7 and
        /// numPadChars 2, so the buffer is 8 characters with '=' at indexes 6 and 7. Other
        /// characters are copied unchanged, so plain '+' and '/' pass through. A last character
        /// below '0', or more than ten above it, returns null. A count that leaves an invalid
        /// Base64 length throws FormatException from Convert.
        /// </summary>
        public static byte[] UrlTokenDecode(string input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            int len = input.Length;

            if (len < 1)
            {
                return new byte[0];
            }

            // Get the number of padding chars
            int numPadChars = (int)input[len - 1] - (int)'0';

            if (numPadChars < 0 || numPadChars > 10)
            {
                return null;
            }

            char[] base64Chars = new char[(len - 1) + numPadChars];

            for (int iter = 0; iter < len - 1; iter++)
            {
                char c = input[iter];

                switch (c)
                {
                    case '-':
                        base64Chars[iter] = '+';
                        break;

                    case '_':
                        base64Chars[iter] = '/';
                        break;

                    default:
                        base64Chars[iter] = c;
                        break;
                }
            }

            // Add the padding chars back
            for (int iter = len - 1; iter < base64Chars.Length; iter++)
            {
                base64Chars[iter] = '=';
            }

            return Convert.FromBase64CharArray(base64Chars, 0, base64Chars.Length);
        }

        public static string JSONSerialize<T>(this T value)
        {
            return Serialize(value);
        }

        /// <summary>
        /// Null or empty text returns default(T) without parsing. Any failure, including a failed
        /// cast of the Deserialize result, is rethrown as InvalidDataException with the original as
        /// the inner exception.
        /// </summary>
        public static T JSONDeserialize<T>(this string value)
        {
            try
            {
                if (string.IsNullOrEmpty(value))
                {
                    return default(T);
                }

                return (T)Deserialize(value, typeof(T));
            }
            catch (Exception ex)
            {
                throw new InvalidDataException("Deserialize failed", ex);
            }
        }

        /// <summary>
        /// The serializer is built from the runtime type of data, not from the static type, so a
        /// derived instance is written with its own contract and the reading side must name that
        /// type. Null input returns null.
        /// </summary>
        public static string Serialize(object data)
        {
            if (data == null)
            {
                return null;
            }

            using (var stream = new MemoryStream())
            {
                var serializer = new DataContractJsonSerializer(data.GetType());
                serializer.WriteObject(stream, data);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static object Deserialize(string input, Type targetType)
        {
            if (string.IsNullOrEmpty(input))
            {
                return null;
            }

            var serializer = new DataContractJsonSerializer(targetType);

            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(input)))
            {
                return serializer.ReadObject(stream);
            }
        }

        /// <summary>
        /// If UrlTokenDecode returns null, the uncompressed path throws inside GetString and
        /// surfaces as InvalidDataException. The compressed path instead gets null from Decompress
        /// and returns default(T).
        /// </summary>
        public static T DeserializeUrlToken<T>(this string value, bool decompress)
        {
            try
            {
                if (string.IsNullOrEmpty(value))
                {
                    return default(T);
                }

                byte[] bytes = UrlTokenDecode(value);
                string json = decompress ? Decompress(bytes) : Encoding.UTF8.GetString(bytes);

                if (string.IsNullOrEmpty(json))
                {
                    return default(T);
                }

                return (T)Deserialize(json, typeof(T));
            }
            catch (Exception ex)
            {
                throw new InvalidDataException("Deserialize failed", ex);
            }
        }

        public static string SerializeToUrlToken<T>(this T value, bool compress)
        {
            if (value == null)
            {
                return null;
            }

            string json = Serialize(value);
            byte[] bytes = compress ? Compress(json) : Encoding.UTF8.GetBytes(json);

            if (bytes == null)
            {
                return null;
            }

            return UrlTokenEncode(bytes);
        }

        /// <summary>
        /// Writes raw DEFLATE data with no gzip or zlib header, which is what Decompress expects.
        /// Null or empty text returns null.
        /// </summary>
        public static byte[] Compress(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            byte[] valueBytes = Encoding.UTF8.GetBytes(value);

            using (var output = new MemoryStream())
            {
                // The inner using must close the DeflateStream before ToArray, because the final
                // compressed block is written only on close; reading any earlier would give
                // truncated data.
                using (var deflate = new DeflateStream(output, CompressionMode.Compress))
                {
                    deflate.Write(valueBytes, 0, valueBytes.Length);
                }

                return output.ToArray();
            }
        }

        public static string Decompress(byte[] value)
        {
            if (value == null)
            {
                return null;
            }

            using (var input = new MemoryStream(value))
            {
                using (var output = new MemoryStream())
                {
                    using (var deflate = new DeflateStream(input, CompressionMode.Decompress))
                    {
                        deflate.CopyTo(output);
                    }

                    return Encoding.UTF8.GetString(output.ToArray());
                }
            }
        }

        /// <summary>
        /// Returns StrongEncryption output as Base64 broken into lines. If encryption throws, it
        /// returns the plain message and the exception text joined by CRLF, so the result is not
        /// always ciphertext.
        /// </summary>
        public static string EncryptErrorMessage(string msg)
        {
            try
            {
                return StrongEncryption.Encrypt(msg, ErrorMessagePassPhrase, Base64FormattingOptions.InsertLineBreaks);
            }
            catch (Exception ex)
            {
                return string.Format("{0}\r\n{1}", msg, ex);
            }
        }

        /// <summary>
        /// Whitespace-only input returns an empty string. HTML break tags are removed before
        /// decrypting; the CRLF breaks written by EncryptErrorMessage can stay, because
        /// Convert.FromBase64String skips whitespace.
        /// </summary>
        public static string DecryptErrorMessage(string msg)
        {
            if (string.IsNullOrWhiteSpace(msg))
            {
                return string.Empty;
            }

            msg = msg.Replace("<br>", "");
            msg = msg.Replace("<br/>", "");
            msg = msg.Replace("<br />", "");

            return StrongEncryption.Decrypt(msg, ErrorMessagePassPhrase);
        }
    }
}
