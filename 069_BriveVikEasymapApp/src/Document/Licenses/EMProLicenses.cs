/*
 * Registers the "Pro" feature key with its localized description in a FeatureLicenses collection,
 * so the licensing layer can list it as a known feature.
 */
using BriveVik.Easymap.App.Dialogs;
using BriveVik.Services;
using BriveVik.Services.Licenses.Model;

namespace BriveVik.Easymap.App.Document.Licenses
{
    public static class EMProLicenses
    {
        public static readonly string FeatureKeyEasyMapPro = "Pro";

        internal static void InitializeFeatureLicenseDescriptions(FeatureLicenses licenses)
        {
            licenses.AddKnownFeature(EMProLicenses.FeatureKeyEasyMapPro, EMProLicenses_Resources.FeatureKeyEasyMapProDescription);
        }
    }
}
