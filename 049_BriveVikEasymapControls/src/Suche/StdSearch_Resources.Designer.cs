namespace BriveVik.Easymap.Controls.Suche
{


    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute(), global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class StdSearch_Resources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StdSearch_Resources()
        {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.Controls.Suche.StdSearch_Resources", typeof(StdSearch_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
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
        ///   Looks up a localized string similar to Der Suchvorgang ist abgeschlossen. Es konnte kein Element gefunden werden, das den Suchkriterien entspricht. Neue Suche starten?.
        /// </summary>
        internal static string DerSuchvorgangIstAbgeschlossenEsKonnteKeinElementGefundenWerdenDasDenSuchkriterienEntsprichtNeueSucheStarten
        {
            get
            {
                return ResourceManager.GetString("DerSuchvorgangIstAbgeschlossenEsKonnteKeinElementGefundenWerdenDasDenSuchkriterienEntsprichtNeueSucheStarten", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Suchende erreicht. Suche von vorne beginnen?.
        /// </summary>
        internal static string SuchendeErreichtSucheVonVorneBeginnen
        {
            get
            {
                return ResourceManager.GetString("SuchendeErreichtSucheVonVorneBeginnen", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Suche.
        /// </summary>
        internal static string Suche
        {
            get
            {
                return ResourceManager.GetString("Suche", resourceCulture);
            }
        }
    }
}
