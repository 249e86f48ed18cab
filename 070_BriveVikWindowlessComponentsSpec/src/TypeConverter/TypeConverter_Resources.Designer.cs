namespace BriveVik.WindowlessComponents.Special.TypeConverter
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class TypeConverter_Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal TypeConverter_Resources()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.WindowlessComponents.Special.TypeConverter.TypeConverter_Resources", typeof(TypeConverter_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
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

        internal static string Aktuell
        {
            get
            {
                return ResourceManager.GetString("Aktuell", resourceCulture);
            }
        }

        internal static string Eckertprojektion
        {
            get
            {
                return ResourceManager.GetString("Eckertprojektion", resourceCulture);
            }
        }

        internal static string EinfacheLinie
        {
            get
            {
                return ResourceManager.GetString("EinfacheLinie", resourceCulture);
            }
        }

        internal static string Fmt_UTMZone
        {
            get
            {
                return ResourceManager.GetString("Fmt_UTMZone", resourceCulture);
            }
        }

        internal static string GepunkteteLinie
        {
            get
            {
                return ResourceManager.GetString("GepunkteteLinie", resourceCulture);
            }
        }

        internal static string Mercatorprojektion
        {
            get
            {
                return ResourceManager.GetString("Mercatorprojektion", resourceCulture);
            }
        }

        internal static string Millerprojektion
        {
            get
            {
                return ResourceManager.GetString("Millerprojektion", resourceCulture);
            }
        }

        internal static string Plattkarte
        {
            get
            {
                return ResourceManager.GetString("Plattkarte", resourceCulture);
            }
        }

        internal static string Unsichtbar
        {
            get
            {
                return ResourceManager.GetString("Unsichtbar", resourceCulture);
            }
        }

        internal static string WinkelsProjektion
        {
            get
            {
                return ResourceManager.GetString("WinkelsProjektion", resourceCulture);
            }
        }
    }
}
