using System;
using System.ComponentModel;

namespace BriveVik.Classify
{
    public partial class EditKlassenList
    {
        private TypeConverter m_valueConverter;

        /// <summary>
        /// TypeConverter für die Ausgabe der von/bis-Werte; ohne Converter wird der Wert wie bisher
        /// (ggf. mit dem FormatString der Klassifizierung) angezeigt.
        /// </summary>
        [Description("TypeConverter für formatierte Ausgabe der von/bis-Werte."),
          DefaultValue(null), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TypeConverter ValueConverter
        {
            get { return m_valueConverter; }
            set { m_valueConverter = value; }
        }

        /// <summary>
        /// Wird ausgelöst, wenn in der Liste eine Farbe oder Größe von Hand gesetzt und damit als
        /// explizit markiert wurde.
        /// </summary>
        public event EventHandler ExplizitFlagChanged;

        private void RaiseExplizitFlagChanged()
        {
            if (ExplizitFlagChanged != null)
                ExplizitFlagChanged(this, EventArgs.Empty);
        }

        private string FormatVonBis(object wert)
        {
            if (m_valueConverter != null && m_valueConverter.CanConvertTo(typeof(string)))
                return m_valueConverter.ConvertToString(wert);
            return wert is IFormattable && m_showFormattedVonBis ? (wert as IFormattable).ToString(Klassifizierung.FormatString, null) : wert.ToString();
        }
    }
}
