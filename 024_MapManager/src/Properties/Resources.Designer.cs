namespace MapManager.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MapManager.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AlreadyExisting {
            get {
                return ResourceManager.GetString("AlreadyExisting", resourceCulture);
            }
        }
        
        public static string AppTitle { 
            get {
                return ResourceManager.GetString("AppTitle", resourceCulture);
            }
        }
        
        public static string CloseCancel {
            get {
                return ResourceManager.GetString("CloseCancel", resourceCulture);
            }
        }
        
        public static string CommandLineHelp {
            get {
                return ResourceManager.GetString("CommandLineHelp", resourceCulture);
            }
        }
        
        public static string DefaultMapLicenseDescription {
            get {
                return ResourceManager.GetString("DefaultMapLicenseDescription", resourceCulture);
            }
        }
        
        public static string GroupCurrent {
            get {
                return ResourceManager.GetString("GroupCurrent", resourceCulture);
            }
        }
        
        public static string GroupOld {
            get {
                return ResourceManager.GetString("GroupOld", resourceCulture);
            }
        }
        
        public static string ProgressStatusCopy {
            get {
                return ResourceManager.GetString("ProgressStatusCopy", resourceCulture);
            }
        }
        
        public static string ProgressStatusFinished {
            get {
                return ResourceManager.GetString("ProgressStatusFinished", resourceCulture);
            }
        }
        
        public static string ReadyToDownload {
            get {
                return ResourceManager.GetString("ReadyToDownload", resourceCulture);
            }
        }
        
        public static string ReadyToInstall {
            get {
                return ResourceManager.GetString("ReadyToInstall", resourceCulture);
            }
        }
        
        public static string StatusCanceled {
            get {
                return ResourceManager.GetString("StatusCanceled", resourceCulture);
            }
        }
        
        public static string StatusDeleted {
            get {
                return ResourceManager.GetString("StatusDeleted", resourceCulture);
            }
        }
        
        public static string StatusDownloadFailed {
            get {
                return ResourceManager.GetString("StatusDownloadFailed", resourceCulture);
            }
        }
        
        public static string StatusDownloading {
            get {
                return ResourceManager.GetString("StatusDownloading", resourceCulture);
            }
        }
        
        public static string StatusDownloadingSize {
            get {
                return ResourceManager.GetString("StatusDownloadingSize", resourceCulture);
            }
        }
        
        public static string StatusFailed {
            get {
                return ResourceManager.GetString("StatusFailed", resourceCulture);
            }
        }
    }
}
