/*
 * Builds and checks demo account and company hashes. Each hash formats its inputs with a fixed
 * suffix as "a;b;c;suffix", takes SHA-1 or SHA-256 of the UTF-8 bytes, and applies
 * HttpServerUtility.UrlTokenEncode. The HashEqual overloads accept a hash from any older or newer
 * variant, so removing an obsolete SHA-1 method stops its hashes from matching.
 * DemoAccountResponse is a separate reply with an error flag and two messages.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace EasyView.Api.V1 // %VERSION%
{
    [DataContract]
    public class DemoAccountModel
    {
        [DataMember]
        public string Email { get; set; }
        [DataMember]
        public string Password { get; set; }
        [DataMember]
        public string Alias { get; set; }
        [DataMember]
        public string Company { get; set; }
        [DataMember]
        public string Phone { get; set; }
        [DataMember]
        public string FirstName { get; set; }
        [DataMember]
        public string LastName { get; set; }
        [DataMember]
        public string Salutation { get; set; }
        [DataMember]
        public string LicenseKey { get; set; }
        [DataMember]
        public string Hash { get; set; }

        [System.Obsolete]
        public static string ComputeHash(DemoAccountModel model)
        {
            var hashInput = string.Format("{0};{1};{2};HASH_SECRET_PLACEHOLDER", model.Alias, model.Email, model.Password);
            var hasher = System.Security.Cryptography.SHA1.Create();

            var bytes = Encoding.UTF8.GetBytes(hashInput);
            var hash = hasher.ComputeHash(bytes);
            var encHash = HttpServerUtility.UrlTokenEncode(hash);
            return encHash;
        }

        /// <summary>
        /// Same input string as ComputeHash, but hashed with SHA-256. Its 32 bytes encode to 44
        /// characters, so the two forms never have the same length.
        /// </summary>
        public static string ComputeHash2(DemoAccountModel model)
        {
            var hashInput = string.Format("{0};{1};{2};HASH_SECRET_PLACEHOLDER", model.Alias, model.Email, model.Password);
            var hasher = System.Security.Cryptography.SHA256.Create();

            var bytes = Encoding.UTF8.GetBytes(hashInput);
            var hash = hasher.ComputeHash(bytes);
            var encHash = HttpServerUtility.UrlTokenEncode(hash);
            return encHash;
        }

        /// <summary>
        /// Tries SHA-1 first, then SHA-256, and returns on the first match. The comparison is exact
        /// and ordinal, so a null or differently cased hash gives false.
        /// </summary>
        public static bool HashEqual(string hash, DemoAccountModel model)
        {
            var email = ComputeHash(model);
            if (hash == email)
                return true;

            email = ComputeHash2(model);
            if (hash == email)
                return true;

            return false;
        }

        [System.Obsolete]
        public static string ComputeHash(string companyName)
        {
            var hashInput = string.Format("{0};{1};{2};HASH_SECRET_PLACEHOLDER", companyName, "Trial", "EMX");
            var hasher = System.Security.Cryptography.SHA1.Create();

            var bytes = Encoding.UTF8.GetBytes(hashInput);
            var hash = hasher.ComputeHash(bytes);
            var encHash = HttpServerUtility.UrlTokenEncode(hash);
            return encHash;
        }

        [System.Obsolete]
        public static string ComputeHash2(string companyName)
        {
            var hashInput = string.Format("{0};{1};{2};HASH_SECRET_PLACEHOLDER2", companyName, "Trial", "EMX");
            var hasher = System.Security.Cryptography.SHA1.Create();

            var bytes = Encoding.UTF8.GetBytes(hashInput);
            var hash = hasher.ComputeHash(bytes);
            var encHash = HttpServerUtility.UrlTokenEncode(hash);
            return encHash;
        }

        /// <summary>
        /// Same input as ComputeHash2(string), hashed with SHA-256.
        /// </summary>
        public static string ComputeHash3(string companyName)
        {
            var hashInput = string.Format("{0};{1};{2};HASH_SECRET_PLACEHOLDER2", companyName, "Trial", "EMX");
            var hasher = System.Security.Cryptography.SHA256.Create();

            var bytes = Encoding.UTF8.GetBytes(hashInput);
            var hash = hasher.ComputeHash(bytes);
            var encHash = HttpServerUtility.UrlTokenEncode(hash);
            return encHash;
        }

        /// <summary>
        /// Accepts a hash from any of the three company variants, checked in the order 1, 2, 3.
        /// </summary>
        public static bool HashEqual(string hash, string companyName)
        {
            var email = ComputeHash(companyName);
            if (hash == email)
                return true;

            email = ComputeHash2(companyName);
            if (hash == email)
                return true;

            email = ComputeHash3(companyName);
            if (hash == email)
                return true;

            return false;
        }
    }

    /// <summary>
    /// Nothing here keeps HasError consistent with the two message fields.
    /// </summary>
    [DataContract]
    public class DemoAccountResponse
    {
        [DataMember]
        public bool HasError { get; set; }
        [DataMember]
        public string Message { get; set; }
        [DataMember]
        public string ErrorMessage { get; set; }
    }
}
