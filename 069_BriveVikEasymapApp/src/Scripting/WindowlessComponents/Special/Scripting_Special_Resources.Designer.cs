namespace BriveVik.Easymap.App.Scripting.WindowlessComponents.Special
{
    /// <summary>A strongly-typed resource class, for looking up localized strings, etc.</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Scripting_Special_Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Scripting_Special_Resources()
        {
        }

        /// <summary>Returns the cached ResourceManager instance used by this class.</summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.App.Scripting.WindowlessComponents.Special.Scripting_Special_Resources", typeof(Scripting_Special_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>Overrides the current thread's CurrentUICulture property for all resource lookups.</summary>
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

        internal static string Analyse
        {
            get
            {
                return ResourceManager.GetString("Analyse", resourceCulture);
            }
        }

        internal static string Diagramm
        {
            get
            {
                return ResourceManager.GetString("Diagramm", resourceCulture);
            }
        }

        internal static string MakroColumnCaption
        {
            get
            {
                return ResourceManager.GetString("MakroColumnCaption", resourceCulture);
            }
        }

        internal static string MakroTableCaption
        {
            get
            {
                return ResourceManager.GetString("MakroTableCaption", resourceCulture);
            }
        }

        internal static string P_AnalysisCaption
        {
            get
            {
                return ResourceManager.GetString("P_AnalysisCaption", resourceCulture);
            }
        }

        internal static string P_AnalysisCaptionDesc
        {
            get
            {
                return ResourceManager.GetString("P_AnalysisCaptionDesc", resourceCulture);
            }
        }

        internal static string P_ClassCount
        {
            get
            {
                return ResourceManager.GetString("P_ClassCount", resourceCulture);
            }
        }

        internal static string P_ClassCountDesc
        {
            get
            {
                return ResourceManager.GetString("P_ClassCountDesc", resourceCulture);
            }
        }

        internal static string P_ClassDistribution
        {
            get
            {
                return ResourceManager.GetString("P_ClassDistribution", resourceCulture);
            }
        }

        internal static string P_ClassDistributionDesc
        {
            get
            {
                return ResourceManager.GetString("P_ClassDistributionDesc", resourceCulture);
            }
        }

        internal static string P_ColumnCaption
        {
            get
            {
                return ResourceManager.GetString("P_ColumnCaption", resourceCulture);
            }
        }

        internal static string P_ColumnCaptionDesc
        {
            get
            {
                return ResourceManager.GetString("P_ColumnCaptionDesc", resourceCulture);
            }
        }

        internal static string P_Ebene
        {
            get
            {
                return ResourceManager.GetString("P_Ebene", resourceCulture);
            }
        }

        internal static string P_FeatureDescription
        {
            get
            {
                return ResourceManager.GetString("P_FeatureDescription", resourceCulture);
            }
        }

        internal static string P_FeatureDescriptionDesc
        {
            get
            {
                return ResourceManager.GetString("P_FeatureDescriptionDesc", resourceCulture);
            }
        }

        internal static string P_Layer
        {
            get
            {
                return ResourceManager.GetString("P_Layer", resourceCulture);
            }
        }

        internal static string P_Map
        {
            get
            {
                return ResourceManager.GetString("P_Map", resourceCulture);
            }
        }

        internal static string P_Sheet
        {
            get
            {
                return ResourceManager.GetString("P_Sheet", resourceCulture);
            }
        }

        internal static string P_Table
        {
            get
            {
                return ResourceManager.GetString("P_Table", resourceCulture);
            }
        }

        internal static string P_TableCaption
        {
            get
            {
                return ResourceManager.GetString("P_TableCaption", resourceCulture);
            }
        }

        internal static string P_TableCaptionDesc
        {
            get
            {
                return ResourceManager.GetString("P_TableCaptionDesc", resourceCulture);
            }
        }
    }
}
