namespace BriveVik.Easymap.Aggregation.UI.Dialogs.EditableDistrictData
{
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    internal class EditableDistrictData_Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal EditableDistrictData_Resources()
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("BriveVik.Easymap.Aggregation.UI.Dialogs.EditableDistrictData.EditableDistrictData_Resources", typeof(EditableDistrictData_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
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

        internal static string Bezeichnung
        {
            get
            {
                return ResourceManager.GetString("Bezeichnung", resourceCulture);
            }
        }

        internal static string Distrikt
        {
            get
            {
                return ResourceManager.GetString("Distrikt", resourceCulture);
            }
        }

        internal static string Eigenschaften
        {
            get
            {
                return ResourceManager.GetString("Eigenschaften", resourceCulture);
            }
        }

        internal static string Farbe
        {
            get
            {
                return ResourceManager.GetString("Farbe", resourceCulture);
            }
        }

        internal static string GeografischeBreite
        {
            get
            {
                return ResourceManager.GetString("GeografischeBreite", resourceCulture);
            }
        }

        internal static string GeografischeKoordinaten
        {
            get
            {
                return ResourceManager.GetString("GeografischeKoordinaten", resourceCulture);
            }
        }

        internal static string GeografischeLaenge
        {
            get
            {
                return ResourceManager.GetString("GeografischeLaenge", resourceCulture);
            }
        }

        internal static string Geokodiert
        {
            get
            {
                return ResourceManager.GetString("Geokodiert", resourceCulture);
            }
        }

        internal static string Grundbaustein
        {
            get
            {
                return ResourceManager.GetString("Grundbaustein", resourceCulture);
            }
        }

        internal static string Position
        {
            get
            {
                return ResourceManager.GetString("Position", resourceCulture);
            }
        }

        internal static string PositionierenUeber
        {
            get
            {
                return ResourceManager.GetString("PositionierenUeber", resourceCulture);
            }
        }

        internal static string Schluessel
        {
            get
            {
                return ResourceManager.GetString("Schluessel", resourceCulture);
            }
        }
    }
}
