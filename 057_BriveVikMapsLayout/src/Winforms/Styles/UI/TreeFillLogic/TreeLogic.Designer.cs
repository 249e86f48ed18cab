namespace BriveVik.Maps.Layout.Winforms.Styles.UI.TreeFillLogic {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class TreeLogic {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TreeLogic() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Maps.Layout.Winforms.Styles.UI.TreeFillLogic.TreeLogic", typeof(TreeLogic).Assembly);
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
        
        internal static string Alle {
            get {
                return ResourceManager.GetString("Alle", resourceCulture);
            }
        }
        
        internal static string Areas {
            get {
                return ResourceManager.GetString("Areas", resourceCulture);
            }
        }
        
        internal static string Lines {
            get {
                return ResourceManager.GetString("Lines", resourceCulture);
            }
        }
        
        internal static string OrderByMaputnik {
            get {
                return ResourceManager.GetString("OrderByMaputnik", resourceCulture);
            }
        }
        
        internal static string OrderBySourcelayer {
            get {
                return ResourceManager.GetString("OrderBySourcelayer", resourceCulture);
            }
        }
        
        internal static string OrderByType {
            get {
                return ResourceManager.GetString("OrderByType", resourceCulture);
            }
        }
        
        internal static string OrderByTypeAndSourcelayer {
            get {
                return ResourceManager.GetString("OrderByTypeAndSourcelayer", resourceCulture);
            }
        }
        
        internal static string OrderFlat {
            get {
                return ResourceManager.GetString("OrderFlat", resourceCulture);
            }
        }
        
        internal static string Texts {
            get {
                return ResourceManager.GetString("Texts", resourceCulture);
            }
        }
    }
}
