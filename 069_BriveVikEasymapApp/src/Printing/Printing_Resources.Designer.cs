namespace BriveVik.Easymap.App.Printing
{


    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Printing_Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Printing_Resources()
        {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.App.Printing.Printing_Resources", typeof(Printing_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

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
        internal static string ChangePageSettings
        {
            get
            {
                return ResourceManager.GetString("ChangePageSettings", resourceCulture);
            }
        }

        internal static string PreviewError
        {
            get
            {
                return ResourceManager.GetString("PreviewError", resourceCulture);
            }
        }
        internal static string Printing_EndPage_Fmt
        {
            get
            {
                return ResourceManager.GetString("Printing_EndPage_Fmt", resourceCulture);
            }
        }

        internal static string Printing_To_Fmt
        {
            get
            {
                return ResourceManager.GetString("Printing_To_Fmt", resourceCulture);
            }
        }

        internal static string Standard
        {
            get
            {
                return ResourceManager.GetString("Standard", resourceCulture);
            }
        }
        internal static string StandardSeiteneinstellung
        {
            get
            {
                return ResourceManager.GetString("StandardSeiteneinstellung", resourceCulture);
            }
        }

        internal static string StandardSeiteneinstellungDescription
        {
            get
            {
                return ResourceManager.GetString("StandardSeiteneinstellungDescription", resourceCulture);
            }
        }

        internal static string StandardTooltip
        {
            get
            {
                return ResourceManager.GetString("StandardTooltip", resourceCulture);
            }
        }

        internal static string ThreadNameRetrievePrinterSettings
        {
            get
            {
                return ResourceManager.GetString("ThreadNameRetrievePrinterSettings", resourceCulture);
            }
        }

        internal static string ThreadNameThreadedPrintController
        {
            get
            {
                return ResourceManager.GetString("ThreadNameThreadedPrintController", resourceCulture);
            }
        }

  
}
}
