namespace BriveVik.PTVConnector
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class PTVBaseRasterLayer_Resources
    {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal PTVBaseRasterLayer_Resources()
        {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.PTVConnector.PTVBaseRasterLayer_Resources", typeof(PTVBaseRasterLayer_Resources).Assembly);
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
        
        internal static string BreiteOderHoeheDerBitmapDarfNicht0Sein
        {
            get
            {
                return ResourceManager.GetString("BreiteOderHoeheDerBitmapDarfNicht0Sein", resourceCulture);
            }
        }
        
        internal static string ErrMapserverNotInstalled
        {
            get
            {
                return ResourceManager.GetString("ErrMapserverNotInstalled", resourceCulture);
            }
        }
        
        internal static string ErrMapserverVersion
        {
            get
            {
                return ResourceManager.GetString("ErrMapserverVersion", resourceCulture);
            }
        }
        
        internal static string KachelnAutomatischBerechnen
        {
            get
            {
                return ResourceManager.GetString("KachelnAutomatischBerechnen", resourceCulture);
            }
        }
        
        internal static string KachelnProSpalte
        {
            get
            {
                return ResourceManager.GetString("KachelnProSpalte", resourceCulture);
            }
        }
        
        internal static string KachelnProZeile
        {
            get
            {
                return ResourceManager.GetString("KachelnProZeile", resourceCulture);
            }
        }
        
        internal static string Kachelung
        {
            get
            {
                return ResourceManager.GetString("Kachelung", resourceCulture);
            }
        }
        
        internal static string Strassennetz_PTV
        {
            get
            {
                return ResourceManager.GetString("Strassennetz_PTV", resourceCulture);
            }
        }
    }
}
