namespace BriveVik.Easymap.Controls.GridControl.Commands
{


    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute(), global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class GridControlCommands_Resources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal GridControlCommands_Resources()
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.Controls.GridControl.Commands.GridControlCommands_Resources", typeof(GridControlCommands_Resources).Assembly);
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
        ///   Looks up a localized string similar to Filter bearbeiten.
        /// </summary>
        internal static string CommandEditFilterDesc
        {
            get
            {
                return ResourceManager.GetString("CommandEditFilterDesc", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Nur Datensätze der Inseldarstellung anzeigen.
        /// </summary>
        internal static string CommandFilterInseldarstellungDesc
        {
            get
            {
                return ResourceManager.GetString("CommandFilterInseldarstellungDesc", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Nur markierte Datensätze anzeigen.
        /// </summary>
        internal static string CommandFilterMarkierteDesc
        {
            get
            {
                return ResourceManager.GetString("CommandFilterMarkierteDesc", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Nur geänderte Datensätze anzeigen.
        /// </summary>
        internal static string CommandFilterModifiedDesc
        {
            get
            {
                return ResourceManager.GetString("CommandFilterModifiedDesc", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Letzten Filter wiederherstellen.
        /// </summary>
        internal static string CommandLastFilterDesc
        {
            get
            {
                return ResourceManager.GetString("CommandLastFilterDesc", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Filter entfernen.
        /// </summary>
        internal static string CommandRemoveFilterDesc
        {
            get
            {
                return ResourceManager.GetString("CommandRemoveFilterDesc", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Eigenschaften.
        /// </summary>
        internal static string CommandShowPropertiesDialogDesc
        {
            get
            {
                return ResourceManager.GetString("CommandShowPropertiesDialogDesc", resourceCulture);
            }
        }
    }
}
