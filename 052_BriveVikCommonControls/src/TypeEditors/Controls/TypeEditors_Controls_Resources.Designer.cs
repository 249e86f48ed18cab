namespace BriveVik.Common.Controls.TypeEditors.Controls
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class TypeEditors_Controls_Resources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TypeEditors_Controls_Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Common.Controls.TypeEditors.Controls.TypeEditors_Controls_Resources", typeof(TypeEditors_Controls_Resources).Assembly);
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

        internal static string rbTransparentText
        {
            get
            {
                return ResourceManager.GetString("rbTransparentText", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap WrapMode_Clamp
        {
            get
            {
                object obj = ResourceManager.GetObject("WrapMode_Clamp", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap WrapMode_FlipX
        {
            get
            {
                object obj = ResourceManager.GetObject("WrapMode_FlipX", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap WrapMode_FlipXY
        {
            get
            {
                object obj = ResourceManager.GetObject("WrapMode_FlipXY", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap WrapMode_FlipY
        {
            get
            {
                object obj = ResourceManager.GetObject("WrapMode_FlipY", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap WrapMode_Tile
        {
            get
            {
                object obj = ResourceManager.GetObject("WrapMode_Tile", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }

}
