using System;
using System.Globalization;
using System.Xml.Linq;
using BriveVik.Services.Licenses.Exceptions;
using BriveVik.Services.Licenses.Network;

namespace BriveVik.Services.Licenses.Model
{
    /// <summary>
    /// One licensed product or feature of a licence group (<see cref="LicXLicense"/>). Items are
    /// only created from a licence whose signature was verified.
    /// </summary>
    public class LicenseItem
    {
        internal LicenseItem()
        {
        }

        public string ID { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// Items of one family share their seat count (one lock file per family).
        /// </summary>
        public string Family { get; private set; }

        /// <summary>
        /// Number of seats.
        /// </summary>
        public int Count { get; private set; }

        /// <summary>
        /// Last valid day; null when the item never expires.
        /// </summary>
        public DateTime? ValidUntil { get; private set; }

        public LicenseType Type { get; private set; }

        /// <summary>
        /// The item's data may be downloaded (map data).
        /// </summary>
        public bool Download { get; private set; }

        /// <summary>
        /// The item belongs to the current version (older versions stay listed).
        /// </summary>
        public bool Current { get; private set; }

        public DateTime? Timestamp { get; private set; }

        /// <summary>
        /// The licence the item was fetched through (set by <see cref="Licenses.License.GetLicense"/>).
        /// </summary>
        public License License { get; internal set; }

        /// <summary>
        /// Valid while not expired and while it has at least one seat.
        /// </summary>
        public bool IsValid
        {
            get { return Count > 0 && !IsExpired; }
        }

        /// <summary>
        /// Whether the item has expired (its ValidUntil lies before today).
        /// </summary>
        public bool IsTimedOut
        {
            get { return IsExpired; }
        }

        private bool IsExpired
        {
            get { return ValidUntil.HasValue && ValidUntil.Value.Date < DateTime.Today; }
        }

        /// <summary>
        /// Throws <see cref="LicenseTimedOutException"/> for an expired item and
        /// <see cref="LicenseNotValidException"/> for an item without seats.
        /// </summary>
        public void EnsureValid()
        {
            if (IsExpired)
            {
                throw new LicenseTimedOutException(ValidUntil.Value);
            }

            if (!IsValid)
            {
                throw new LicenseNotValidException();
            }
        }

        /// <summary>
        /// Takes one seat of the item until the returned checkout is disposed: from the licence
        /// server for a multi-user (<see cref="LicXLicenseMode.Client"/>) licence, otherwise from
        /// the family's lock file. Throws when the item is not valid or no seat is free.
        /// </summary>
        public LicenseCheckout Checkout(LicenseCheckoutArgs args)
        {
            EnsureValid();

            if (License?.Mode == LicXLicenseMode.Client)
            {
                return new ServerLicenseCheckout(this, args ?? new LicenseCheckoutArgs());
            }

            return new LockfileLicenseCheckout(this, args ?? new LicenseCheckoutArgs());
        }

        /// <summary>
        /// Reads a &lt;License ID Name Family Count ValidUntil Type Download Current Timestamp/&gt;
        /// element of a verified licence document.
        /// </summary>
        internal static LicenseItem FromXml(XElement element)
        {
            var item = new LicenseItem
            {
                ID = (string)element.Attribute("ID"),
                Name = (string)element.Attribute("Name"),
                Family = (string)element.Attribute("Family"),
                Count = ReadInt(element, "Count", 1),
                ValidUntil = ReadDate(element, "ValidUntil"),
                Download = ReadBool(element, "Download", false),
                Current = ReadBool(element, "Current", true),
                Timestamp = ReadDate(element, "Timestamp"),
            };

            var type = (string)element.Attribute("Type");
            if (!string.IsNullOrEmpty(type) && Enum.TryParse(type, true, out LicenseType t))
            {
                item.Type = t;
            }

            return item;
        }

        private static int ReadInt(XElement element, string name, int defaultValue)
        {
            var value = (string)element.Attribute(name);
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : defaultValue;
        }

        private static bool ReadBool(XElement element, string name, bool defaultValue)
        {
            var value = (string)element.Attribute(name);
            return bool.TryParse(value, out var b) ? b : defaultValue;
        }

        private static DateTime? ReadDate(XElement element, string name)
        {
            var value = (string)element.Attribute(name);
            if (string.IsNullOrEmpty(value))
                return null;

            return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var d) ? d : (DateTime?)null;
        }
    }
}
