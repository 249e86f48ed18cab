namespace BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;
    using System.Runtime.CompilerServices;
    
    [CompilerGenerated()]
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode()]
    internal class MapbasedLegendComponents_Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;
        
        internal MapbasedLegendComponents_Resources()
        {
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    ResourceManager temp = new ResourceManager("BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased.MapbasedL" +
                            "egendComponents_Resources", typeof(MapbasedLegendComponents_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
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
        
        internal static string AnzahlGebiete
        {
            get
            {
                return ResourceManager.GetString("AnzahlGebiete", resourceCulture);
            }
        }
        
        internal static string BeispieltexteVerwenden
        {
            get
            {
                return ResourceManager.GetString("BeispieltexteVerwenden", resourceCulture);
            }
        }
        
        internal static string BestandteileDerLegende
        {
            get
            {
                return ResourceManager.GetString("BestandteileDerLegende", resourceCulture);
            }
        }
        
        internal static string BostonGridTableau
        {
            get
            {
                return ResourceManager.GetString("BostonGridTableau", resourceCulture);
            }
        }
        
        internal static string Darstellung
        {
            get
            {
                return ResourceManager.GetString("Darstellung", resourceCulture);
            }
        }
        
        internal static string Farblegende
        {
            get
            {
                return ResourceManager.GetString("Farblegende", resourceCulture);
            }
        }
        
        internal static string Form
        {
            get
            {
                return ResourceManager.GetString("Form", resourceCulture);
            }
        }
        
        internal static string Linienbreiten
        {
            get
            {
                return ResourceManager.GetString("Linienbreiten", resourceCulture);
            }
        }
        
        internal static string Linienstil
        {
            get
            {
                return ResourceManager.GetString("Linienstil", resourceCulture);
            }
        }
        
        internal static string NurBesetzteKlassen
        {
            get
            {
                return ResourceManager.GetString("NurBesetzteKlassen", resourceCulture);
            }
        }
        
        internal static string Schraffurbreiten
        {
            get
            {
                return ResourceManager.GetString("Schraffurbreiten", resourceCulture);
            }
        }
        
        internal static string Schriftarten
        {
            get
            {
                return ResourceManager.GetString("Schriftarten", resourceCulture);
            }
        }
        
        internal static string Schriftfarben
        {
            get
            {
                return ResourceManager.GetString("Schriftfarben", resourceCulture);
            }
        }
        
        internal static string Symbolgroessen
        {
            get
            {
                return ResourceManager.GetString("Symbolgroessen", resourceCulture);
            }
        }
        
        internal static string Textgroessen
        {
            get
            {
                return ResourceManager.GetString("Textgroessen", resourceCulture);
            }
        }
        
        internal static string BezeichnungZeigen
        {
            get
            {
                return ResourceManager.GetString("BezeichnungZeigen", resourceCulture);
            }
        }
        
        internal static string KlassengrenzenZeigen
        {
            get
            {
                return ResourceManager.GetString("KlassengrenzenZeigen", resourceCulture);
            }
        }
    }
}
