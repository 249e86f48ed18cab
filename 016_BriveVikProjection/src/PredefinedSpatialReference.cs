using System.Collections.Generic;
using System.Globalization;

namespace BriveVik.Projection
{
    /// <summary>
    /// Ein vordefiniertes Koordinatensystem aus projections.xml, mit deutscher und englischer Bezeichnung.
    /// </summary>
    public class PredefinedSpatialReference : SpatialReference
    {
        public PredefinedSpatialReference(IDictionary<string, string> initSettings)
            : base(initSettings)
        {
            AlternativeNames = new List<string>();
        }

        /// <summary>Kennung, z.B. "EPSG:31467".</summary>
        public string ID { get; set; }

        public string DescriptionDE { get; set; }

        public string DescriptionEN { get; set; }

        /// <summary>Wird in der Auswahl angeboten.</summary>
        public bool IsPublic { get; set; }

        /// <summary>Weitere Namen, unter denen das System erkannt wird.</summary>
        public List<string> AlternativeNames { get; private set; }

        /// <summary>
        /// Die Bezeichnung in der Sprache der Oberfläche (deutsch oder englisch).
        /// </summary>
        protected override string InternalGetDescription()
        {
            string desc = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de" ? DescriptionDE : DescriptionEN;
            return string.IsNullOrEmpty(desc) ? base.InternalGetDescription() : desc;
        }

        public override string ToString()
        {
            return Description ?? base.ToString();
        }
    }
}
