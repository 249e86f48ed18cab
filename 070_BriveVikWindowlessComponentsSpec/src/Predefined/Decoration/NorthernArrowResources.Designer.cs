namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration {
    using System.Reflection;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal class NorthernArrowResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal NorthernArrowResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.WindowlessComponents.Special.Predefined.Decoration.NorthernArrowResources", typeof(NorthernArrowResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Nordpfeil {
            get {
                return ResourceManager.GetString("Nordpfeil", resourceCulture);
            }
        }
        
        internal static byte[] Nordpfeil1 {
            get {
                object obj = ResourceManager.GetObject("Nordpfeil1", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Nordpfeil2 {
            get {
                object obj = ResourceManager.GetObject("Nordpfeil2", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Nordpfeil3 {
            get {
                object obj = ResourceManager.GetObject("Nordpfeil3", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Nordpfeil4 {
            get {
                object obj = ResourceManager.GetObject("Nordpfeil4", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Nordpfeil5 {
            get {
                object obj = ResourceManager.GetObject("Nordpfeil5", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Nordpfeil6 {
            get {
                object obj = ResourceManager.GetObject("Nordpfeil6", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Nordpfeil7 {
            get {
                object obj = ResourceManager.GetObject("Nordpfeil7", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Nordpfeil8 {
            get {
                object obj = ResourceManager.GetObject("Nordpfeil8", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Nordpfeil9 {
            get {
                object obj = ResourceManager.GetObject("Nordpfeil9", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Nordpfeil10 {
            get {
                object obj = ResourceManager.GetObject("Nordpfeil10", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Nordpfeil11 {
            get {
                object obj = ResourceManager.GetObject("Nordpfeil11", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Nordpfeil12 {
            get {
                object obj = ResourceManager.GetObject("Nordpfeil12", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Nordpfeil13 {
            get {
                object obj = ResourceManager.GetObject("Nordpfeil13", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Nordpfeil14 {
            get {
                object obj = ResourceManager.GetObject("Nordpfeil14", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] NORDPFL {
            get {
                object obj = ResourceManager.GetObject("NORDPFL", resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}
