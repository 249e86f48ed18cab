using BriveVik.Common.PropertyGrid;
using static BriveVik.Common.Resources;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.Special;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using System.ComponentModel;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
    /// <summary>
    /// Dieser Surrogate-Wrapper wird benutzt um Legenden zu verändern, bei denen HeaderedGrid die Basisklasse ist. Die Änderungen werden dabei direkt
    /// auf das object übertragen, auf das der Surrogate verweist.
    /// </summary>
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    [WrappedObject("WrappedObject")]
    [ToolboxItem(false)]
    public class BaseLegendSurrogate : VerbHost, ISupportInitialize, IWindowlessComponentSurrogate
    {
        /// <summary>
        /// Every change made through the grid goes straight to this grid, with no copy in between.
        /// </summary>
        protected global::BriveVik.WindowlessComponents.Special.Predefined.HeaderedGrid m_gridControl;

        #region Constructor

        /// <summary>
        /// Erstellt einen Surrogate-Wrapper und initialisiert ihn mit einer Kartenlegende oder von ihr abgeleiteten Objekt.
        /// </summary>
        /// <param name="gridControl">Die Kartenlegende, dessen HeaderedGrid formatiert werden soll</param>
        public BaseLegendSurrogate(global::BriveVik.WindowlessComponents.Special.Predefined.HeaderedGrid gridControl)
        {
            m_gridControl = gridControl;
        }
        #endregion

        #region ISurrogate

        /// <summary>
        /// Das gewrappte
        /// </summary>
        public global::BriveVik.WindowlessComponents.Special.Predefined.HeaderedGrid WrappedObject
        {
            get
            {
                return m_gridControl;
            }
        }
        #endregion

        #region Hilfsgrößen

        /// <summary>
        /// Zeigt an, ob es sich bei der Legende um eine diskret klassifizierte Legende handelt.
        /// </summary>
        public bool Diskret => !(m_gridControl is LegendKlassifizierung lgk) || lgk.Diskret;

        /// <summary>
        /// Zeigt an, ob die Einstellmöglichkeit "Klassenendwerte" angezeigt werden soll
        /// </summary>
        public bool AllowKlassengrenzen
        {
            get
            {
                // If there is no classification to check, the option is shown.
                if (!(m_gridControl is LegendKlassifizierung lgk) || lgk.Klassifizierung == null)
                {
                    return true;
                }
                // A classless classification shows class end values only in the
                // ClassifyValuesOptions mode.
                return lgk.Diskret && (!lgk.Klassifizierung.Klassenlos || lgk.Klassifizierung.KlassenlosMode == Classify.KlassenlosModes.ClassifyValuesOptions);
            }
        }

        /// <summary>
        /// Zeigt an, ob die Einstellmöglichkeit "Werteklassen" angezeigt werden soll
        /// </summary>
        public bool WerteklassenOpsSinnvoll => !(m_gridControl is LegendKlassifizierung lgk) || lgk.WerteklassenOpsSinnvoll;
        #endregion

        #region ISupportInitialize Member

        /// <summary>
        /// Setzt das BeginInit Flag auf dem Zielobjekt
        /// </summary>
        public void BeginInit()
        {
            // Forwarding lets a batch of grid edits go through the target's own init bracket.
            m_gridControl?.BeginInit();
        }
        /// <summary>
        /// Setzt das EndInit Flag auf dem Zielobjekt
        /// </summary>
        public void EndInit()
        {
            m_gridControl?.EndInit();
        }
        #endregion

        #region IWindowlessComponentSurrogate Member

        /// <summary>
        /// Gibt das Zielobjekt des Surrogate zurück.
        /// </summary>
        public WindowlessComponent GetWindowlessComponent() => m_gridControl;
        #endregion
    }
}
