/*
 * Decides whether named features are licensed, combining serials stored in the registry with
 * licenses from the application's license service. One shared instance, Current, holds three maps:
 * Licenses keyed by full feature name, Descriptions of known features, and UsedLicenses, which
 * caches answers per short name. Initialize fills Licenses lazily under a lock on Licenses,
 * reading the machine-wide key first and then the user key. AddLicense and RemoveLicense keep the
 * user registry and the map in step. Full names are lower-cased, and the version-specific form is
 * tried before the plain one.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using BriveVik.Common.Logging;
using BriveVik.Common.Winforms.Registry;
using BriveVik.Services.Licenses.Model;

namespace BriveVik.Easymap.App.Document.Licenses
{
    public sealed class FeatureLicenses
    {
        /// <summary>
        /// The single instance; the private constructor allows no other.
        /// </summary>
        public static readonly FeatureLicenses Current = new FeatureLicenses();

        /// <summary>
        /// Answers already given by IsFeatureLicensed, keyed by the short name as passed in. It is
        /// concurrent so the fast path can read it without the lock.
        /// </summary>
        private ConcurrentDictionary<string, bool> UsedLicenses { get; } = new ConcurrentDictionary<string, bool>();
        private FeatureLicenses()
        {
            Descriptions = new Dictionary<string, string>();
            Licenses     = new Dictionary<string, FeatureLicenseItem>();
        }

        bool _Initialized;
        /// <summary>
        /// Runs LoadLicenses at most once. The flag is set before loading, and callers hold the
        /// Licenses lock.
        /// </summary>
        void Initialize()
        {
            if (_Initialized) return;
            _Initialized = true;
            LoadLicenses();
        }

        Dictionary<string, string> Descriptions { get; set; }
        Dictionary<string, FeatureLicenseItem> Licenses { get; set; }
        
        static string MakeVersionSpecificFeatureName(string featureName)
        {
            var version = new Version(System.Windows.Forms.Application.ProductVersion);
            return string.Format("{0} {1} {2}", "EasyMap", version.ToString(2), featureName).ToLowerInvariant();
        }

        /// <summary>
        /// The version-free form: "Print" gives "easymap print".
        /// </summary>
        static string MakeFeatureName(string featureName)
        {
            return String.Format("{0} {1}", "EasyMap", featureName).ToLowerInvariant();
        }
        
        public bool IsFeatureLicensed(string fName)
        {
            // A cached answer, true or false, is returned without taking the lock or asking the
            // service again.
            if (string.IsNullOrEmpty(fName)) return false;
            {
                bool valid;
                if (UsedLicenses.TryGetValue(fName, out valid)) return valid;
            }
            lock (Licenses)
            {
                Initialize();
                string fullName = MakeVersionSpecificFeatureName(fName);
                // The first pass uses the version-specific name and the second uses the plain name
                // set at the end of the first pass; missing on both returns false.
                for (int i = 0; i < 2; i++)
                {
                    if (Licenses.ContainsKey(fullName))
                    {
                        var lic = Licenses[fullName];
                        // The OR merge keeps a name at true once any lookup has succeeded, even if
                        // another answer stored false.
                        UsedLicenses.AddOrUpdate(fName, lic.Valid, (k, oldValid) => lic.Valid | oldValid);
                        return lic.Valid;
                    }

                    // A name missing from the local map goes to the license service. Only a valid
                    // license is added to Licenses, but a false answer is still cached.
                    var sl = GetServerLicense(fullName);
                    var bIsValid = sl?.IsValid ?? false;
                    UsedLicenses.AddOrUpdate(fName, bIsValid, (k, oldValid) => bIsValid | oldValid);
                    if (bIsValid)
                    {
                        Licenses[fullName] = FeatureLicenseItem.FromServerLicense(sl);
                        return true;
                    }

                    fullName = MakeFeatureName(fName);            
                }
            } //lock
            return false;
        }

        [SuppressMessage("ReSharper", "RedundantSuppressNullableWarningExpression")]
        internal static LicenseItem GetServerLicense(string featurename)
        {
            // Returns the service license only when it reports valid; a missing service or an
            // invalid license gives null.
            var sl = EMApplication.Current.License?.GetLicense(featurename, false);
            if (sl?.IsValid == true) return sl;
          
            return null;
        }

        public static bool IsProductLicensed(string productID)
        {
           // Uses productID as given, without the EasyMap name forms.
           return GetServerLicense(productID) != null;
        }

        public void AddKnownFeature(string fName, string description)
        {
            if (string.IsNullOrEmpty(fName)) return;
            
            lock (Descriptions)
            {
                // The description is stored under both name forms, so a license found under either
                // form can be labeled.
                var fullName = MakeVersionSpecificFeatureName(fName);
                Descriptions[fullName] = description;

                fullName = MakeFeatureName(fName);
                Descriptions[fullName] = description;
            }
        }
        
        public IEnumerable<string> KnownFeatures
        {
            get
            {
                // Yields both lower-cased name forms for each known feature.
                return Descriptions.Select(p => p.Key);
            }
        }
        
        public IEnumerable<FeatureLicenseItem> ValidLicenses
        {
            get
            {
                // Licenses is loaded under its own lock. Descriptions is then locked while
                // descriptions are copied onto loaded licenses and known features not yet loaded
                // are fetched from the service.
                lock (Licenses) Initialize();
                lock (Descriptions)
                {
                    foreach (var pair in Descriptions)
                    {
                        FeatureLicenseItem feat;
                        if (Licenses.TryGetValue(pair.Key, out feat))
                        {
                            feat.Description = pair.Value;
                        }
                        else
                        {
                            // Try to get license from server
                            var license = GetServerLicense(pair.Key);
                            if (license?.IsValid == true)
                            {
                                var licenseItem = FeatureLicenseItem.FromServerLicense(license);
                                licenseItem.Description = pair.Value;
                                Licenses[pair.Key] = licenseItem;
                            }
                        }
                    }
                }
                // The query is deferred, so it reads Licenses only when enumerated, after both
                // locks are released.
                return from l in Licenses where l.Value != null && l.Value.Valid select l.Value;
            }
        }

        /// <summary>
        /// Reads the machine-wide Features key under Software\Company\Product\Version. Each value
        /// name is a feature name and its data a serial, and only entries that give a valid license
        /// are kept.
        /// </summary>
        private void ReadLicenses()
        {
            try
            {
                using (var key = WinFormsRegistryProvider.Default.HKLM.OpenSubKey("Software\\" + System.Windows.Forms.Application.CompanyName + "\\" + System.Windows.Forms.Application.ProductName + "\\" + System.Windows.Forms.Application.ProductVersion + "\\Features", false))
                {
                    // No key means there are no machine licenses.
                    if (key == null) return;
                    foreach (var sName in key.GetValueNames())
                    {
                        // Each value has its own try, so a bad serial is traced and skipped while
                        // the rest still load.
                        try
                        {
                            var sValue = Convert.ToString(key.GetValue(sName));
                            if (string.IsNullOrEmpty(sValue)) continue;
                            var feat = FeatureLicenseItem.FromSerial(sName, sValue);
                            if (feat != null && feat.Valid)
                            {
                                if (!Licenses.ContainsKey(sName))
                                    Licenses.Add(sName, feat);
                                else
                                    Licenses[sName] = feat;
                            }
                        }
                        catch (Exception ex)
                        {
                            TraceHelper.TraceError("LoadLicenses", ex);
                        }
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Ignore this
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError("LoadLicenses", ex);
            }
        }


        public void LoadLicenses()
        {
            // read machine-wide licenses
            ReadLicenses();

            // Read licenses from user registry
            try
            {
                // User entries are read after machine ones, so a user serial for the same name
                // replaces the machine license. CreateSubKey creates the key when it is absent.
                using (var key = System.Windows.Forms.Application.UserAppDataRegistry.CreateSubKey("Features"))
                {
                    foreach (var sName in key.GetValueNames())
                    {
                        try
                        {
                            var sValue = Convert.ToString(key.GetValue(sName));
                            if (string.IsNullOrEmpty(sValue)) continue;
                            var feat = FeatureLicenseItem.FromSerial(sName, sValue);
                            if (feat != null && feat.Valid)
                            {
                                if (!Licenses.ContainsKey(sName))
                                    Licenses.Add(sName, feat);
                                else
                                    Licenses[sName] = feat;
                            }
                        }
                        catch (Exception ex)
                        {
                            TraceHelper.TraceError("LoadLicenses", ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError("LoadLicenses", ex);
            }

        }

        public void AddLicense(FeatureLicenseItem license)
        {
            if (license == null) return;
            lock (Licenses)
            {
                Initialize();
                // The exception is thrown before the registry is touched, so a rejected license is
                // neither saved nor added.
                if (!license.Valid || !license.CompanyValid)
                    throw new InvalidFeatureLicenseException();

                // Register license to be used next time
                using (var key = System.Windows.Forms.Application.UserAppDataRegistry.CreateSubKey("Features"))
                {
                    // The serial is saved under the license name so LoadLicenses finds it on the
                    // next start.
                    key.SetValue(license.Name, license.SerialNumber);
                }
                if (!Licenses.ContainsKey(license.Name))
                    Licenses.Add(license.Name, license);
                else
                    Licenses[license.Name] = license;
            }

            lock (Descriptions)
            {
                // Copies a known description onto the license when the names match exactly.
                if (Descriptions.ContainsKey(license.Name))
                    license.Description = Descriptions[license.Name];

            }
        }

        public void RemoveLicense(FeatureLicenseItem license)
        {
            if (license == null) return;
            lock (Licenses)
            {
                Initialize();
                using (var key = System.Windows.Forms.Application.UserAppDataRegistry.CreateSubKey("Features"))
                {
                    // false means a missing value raises no error. Answers already in UsedLicenses
                    // are left unchanged.
                    key.DeleteValue(license.Name, false);
                    Licenses.Remove(license.Name);
                }
            }
        }
    }
}
