namespace BriveVik.PTVConnector.Properties
{

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager @temp = new global::System.Resources.ResourceManager("BriveVik.PTVConnector.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = @temp;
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

        /// <summary>Symbol of the PTV server layers (blank placeholder).</summary>
        internal static global::System.Drawing.Bitmap PTVServerLayer
        {
            get
            {
                object obj = ResourceManager.GetObject("PTVServerLayer", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>XAML symbol of the map server layer (blank placeholder).</summary>
        internal static string Typ_PTVMapserver
        {
            get
            {
                return ResourceManager.GetString("Typ_PTVMapserver", resourceCulture);
            }
        }
    }
}
