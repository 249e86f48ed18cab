namespace BriveVik.Easymap.App.ClipboardFormats {
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    internal class ClipboardFormats_Resources {

        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal ClipboardFormats_Resources() {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (resourceMan == null) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("BriveVik.Easymap.App.ClipboardFormats.ClipboardFormats_Resources", typeof(ClipboardFormats_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string DIB {
            get {
                return ResourceManager.GetString("DIB", resourceCulture);
            }
        }

        internal static string EMDataSourceDescription {
            get {
                return ResourceManager.GetString("EMDataSourceDescription", resourceCulture);
            }
        }

        internal static string ErrInvalidHtml {
            get {
                return ResourceManager.GetString("ErrInvalidHtml", resourceCulture);
            }
        }

        internal static string FormatierterText {
            get {
                return ResourceManager.GetString("FormatierterText", resourceCulture);
            }
        }

        internal static string HTML {
            get {
                return ResourceManager.GetString("HTML", resourceCulture);
            }
        }

        internal static string TaggedImageFormatTIF {
            get {
                return ResourceManager.GetString("TaggedImageFormatTIF", resourceCulture);
            }
        }

        internal static string UndoTextEinfügen {
            get {
                return ResourceManager.GetString("UndoTextEinfügen", resourceCulture);
            }
        }

        internal static string WindowsBitmap {
            get {
                return ResourceManager.GetString("WindowsBitmap", resourceCulture);
            }
        }

        internal static string WindowsEnhancedMetafile {
            get {
                return ResourceManager.GetString("WindowsEnhancedMetafile", resourceCulture);
            }
        }

        internal static string WindowsMetafile {
            get {
                return ResourceManager.GetString("WindowsMetafile", resourceCulture);
            }
        }
    }
}
