using System;
using System.Globalization;
using BriveVik.Common;
using BriveVik.Common.Registry;
using CommonRegistry = BriveVik.Common.Registry.Registry;

namespace BriveVik.Services.WinForms.UpdateClient
{
    /// <summary>
    /// Settings of the update check and the news feed, kept in the program's registry section
    /// "ProductVersionService". Setting a value saves it at once.
    /// </summary>
    public static class ProductVersionSettings
    {
        private const string SettingsPath = "ProductVersionService";

        private static readonly Lazy<IntRegistrySwitch> _FrequencySwitch = new Lazy<IntRegistrySwitch>(
            () => new IntRegistrySwitch(SettingsPath, "Frequency", (int)UpdateFrequency.Week, CommonRegistry.Default));

        private static readonly Lazy<StringRegistrySwitch> _LastFeedUpdateSwitch = new Lazy<StringRegistrySwitch>(
            () => new StringRegistrySwitch(SettingsPath, "LastFeedUpdate", null, CommonRegistry.Default));

        private static readonly Lazy<StringRegistrySwitch> _LastQuerySwitch = new Lazy<StringRegistrySwitch>(
            () => new StringRegistrySwitch(SettingsPath, "LastQuery", null, CommonRegistry.Default));

        private static readonly Lazy<BoolRegistrySwitch> _LastCheckNewBuildAvailableSwitch = new Lazy<BoolRegistrySwitch>(
            () => new BoolRegistrySwitch(SettingsPath, "LastCheckNewBuildAvailable", false, CommonRegistry.Default));

        private static readonly Lazy<BoolRegistrySwitch> _LastCheckNewMajorVersionAvailableSwitch = new Lazy<BoolRegistrySwitch>(
            () => new BoolRegistrySwitch(SettingsPath, "LastCheckNewMajorVersionAvailable", false, CommonRegistry.Default));

        /// <summary>
        /// How often updates are looked for, as the number of an <see cref="UpdateFrequency"/>.
        /// </summary>
        public static IntRegistrySwitch FrequencySwitch
        {
            get { return _FrequencySwitch.Value; }
        }

        public static UpdateFrequency Frequency
        {
            get
            {
                int value = FrequencySwitch.Value;
                return Enum.IsDefined(typeof(UpdateFrequency), value) ? (UpdateFrequency)value : UpdateFrequency.Off;
            }
            set
            {
                FrequencySwitch.Value = (int)value;
                FrequencySwitch.Save();
            }
        }

        /// <summary>
        /// True when an administrator switched the update check off for the machine (machine
        /// value "Disabled" in the section).
        /// </summary>
        public static bool AdminDisabled
        {
            get
            {
                try
                {
                    string value = GlobalConfig.Config.Registry.ReadValueMachine(CommonRegistry.Default.CurrentRegistryPath, SettingsPath, "Disabled", null);
                    return value != null && (value == "1" || string.Equals(value, bool.TrueString, StringComparison.OrdinalIgnoreCase));
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError("ProductVersionSettings.AdminDisabled: " + ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// Date of the newest feed entry seen; null before the first feed.
        /// </summary>
        public static DateTime? LastFeedUpdate
        {
            get { return ReadDate(_LastFeedUpdateSwitch.Value); }
            set { WriteDate(_LastFeedUpdateSwitch.Value, value); }
        }

        /// <summary>
        /// Time of the last query that found something new; DateTime.MinValue before the first.
        /// </summary>
        public static DateTime LastQuery
        {
            get { return ReadDate(_LastQuerySwitch.Value) ?? DateTime.MinValue; }
            set { WriteDate(_LastQuerySwitch.Value, value); }
        }

        public static bool LastCheckNewBuildAvailable
        {
            get { return _LastCheckNewBuildAvailableSwitch.Value.Value; }
            set
            {
                _LastCheckNewBuildAvailableSwitch.Value.Value = value;
                _LastCheckNewBuildAvailableSwitch.Value.Save();
            }
        }

        public static bool LastCheckNewMajorVersionAvailable
        {
            get { return _LastCheckNewMajorVersionAvailableSwitch.Value.Value; }
            set
            {
                _LastCheckNewMajorVersionAvailableSwitch.Value.Value = value;
                _LastCheckNewMajorVersionAvailableSwitch.Value.Save();
            }
        }

        /// <summary>
        /// Dates are kept as round-trip text in local time.
        /// </summary>
        private static DateTime? ReadDate(StringRegistrySwitch sw)
        {
            string value = sw.Value;
            if (!string.IsNullOrEmpty(value) && DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime d))
            {
                return d.Kind == DateTimeKind.Utc ? d.ToLocalTime() : d;
            }

            return null;
        }

        private static void WriteDate(StringRegistrySwitch sw, DateTime? value)
        {
            sw.Value = value?.ToString("o", CultureInfo.InvariantCulture);
            sw.Save();
        }
    }
}
