/*
 * Strongly typed lookup of localized strings for the property-grid labels and categories of
 * RasteranalyseImplementation, which names this class as its DefaultResourceClass. Each string
 * property asks the shared ResourceManager for the key with the same name. The manager is created
 * on first use from the embedded resource with the base name below, in this assembly. Lookups use
 * resourceCulture, which stays null until Culture is set, and ResourceManager then falls back to
 * the current UI culture.
 */
namespace BriveVik.Maps.Analysis.Common
{
    using System.ComponentModel;

    /// <summary>
    /// Produced by the strongly typed resource builder; new strings are added by editing the .resx
    /// file and regenerating, not by editing this class.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class RasteranalyseImplementation_Resources
    {
        /// <summary>
        /// Cached on first access to ResourceManager and reused for every lookup after that.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Null until Culture is assigned, which makes GetString use the thread's current UI
        /// culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal RasteranalyseImplementation_Resources()
        {
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    // The base name must equal the manifest name of the embedded .resources file;
                    // if they differ, lookups fail with MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Maps.Analysis.Common.RasteranalyseImplementation.RasteranalyseImplementation_Resources", typeof(RasteranalyseImplementation_Resources).Assembly);
                    resourceMan = temp;
                }

                return resourceMan;
            }
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            // Setting Culture changes every later lookup through this class, not just one
            // property.
            get
            {
                return resourceCulture;
            }

            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// The key names match the LTPropertyRes and CategoryRes keys in
        /// RasteranalyseImplementation, for example "AnzahlHorizontal" on GridCellCountX.
        /// </summary>
        internal static string AnzahlHorizontal
        {
            get
            {
                return ResourceManager.GetString("AnzahlHorizontal", resourceCulture);
            }
        }

        internal static string AnzahlVertikal
        {
            get
            {
                return ResourceManager.GetString("AnzahlVertikal", resourceCulture);
            }
        }

        internal static string Breite
        {
            get
            {
                return ResourceManager.GetString("Breite", resourceCulture);
            }
        }

        internal static string BreiteInKoordinateneinheiten
        {
            get
            {
                return ResourceManager.GetString("BreiteInKoordinateneinheiten", resourceCulture);
            }
        }

        internal static string Darstellung
        {
            get
            {
                return ResourceManager.GetString("Darstellung", resourceCulture);
            }
        }

        internal static string GeogrBreite
        {
            get
            {
                return ResourceManager.GetString("GeogrBreite", resourceCulture);
            }
        }

        internal static string GeogrLaenge
        {
            get
            {
                return ResourceManager.GetString("GeogrLaenge", resourceCulture);
            }
        }

        internal static string Hoehe
        {
            get
            {
                return ResourceManager.GetString("Hoehe", resourceCulture);
            }
        }

        internal static string HoeheInKoordinateneinheiten
        {
            get
            {
                return ResourceManager.GetString("HoeheInKoordinateneinheiten", resourceCulture);
            }
        }

        internal static string Linienfarbe
        {
            get
            {
                return ResourceManager.GetString("Linienfarbe", resourceCulture);
            }
        }

        /// <summary>
        /// Used as the category of all grid-cell properties (GridWidth, GridHeight, the km variants
        /// and both counts).
        /// </summary>
        internal static string Rasterzellen
        {
            get
            {
                return ResourceManager.GetString("Rasterzellen", resourceCulture);
            }
        }

        /// <summary>
        /// Category of the four origin properties, OriginX, OriginY, OriginLon and OriginLat.
        /// </summary>
        internal static string UrsprungDesRasters
        {
            get
            {
                return ResourceManager.GetString("UrsprungDesRasters", resourceCulture);
            }
        }

        internal static string XKoordAbk
        {
            get
            {
                return ResourceManager.GetString("XKoordAbk", resourceCulture);
            }
        }

        /// <summary>
        /// Label of OriginY in coordinate-unit mode; XKoordAbk above is its counterpart for
        /// OriginX.
        /// </summary>
        internal static string YKoordAbk
        {
            get
            {
                return ResourceManager.GetString("YKoordAbk", resourceCulture);
            }
        }
    }
}
