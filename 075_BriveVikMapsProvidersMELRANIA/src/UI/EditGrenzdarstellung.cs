/*
 * Property grid that edits a border style object, MGrenzdarstellung, in place. Assigning
 * Grenzdarstellung clears the grid and adds one row per editable value. Each cell edit is routed
 * by its row label to the matching field of that same object, and then GrenzdarstellungChanged is
 * raised. IsFlaechenebene must be set before Grenzdarstellung is assigned, because it is read only
 * while the rows are built. It decides whether the brush color is offered as fill color or as
 * centre line color.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using BriveVik.Common.Controls.SimplePropertyGrid;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.MELRANIA.Winforms.UI;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Maps.Providers.MELRANIA.UI
{
    public class EditGrenzdarstellung : SimplePropertyGrid
    {
        /// <summary>
        /// Row labels shown in the grid and also used as the switch keys in the change handler, so
        /// renaming one changes both at once.
        /// </summary>
        private const string propLinienfarbe = "Linienfarbe";
        private const string propFuellfarbe = "Füllfarbe";
        private const string propAussenfarbe = "Farbe der Mittellinie";
        private const string propBezeichnung = "Bezeichnung";
        private const string propBreite = "Breite";
        private const string propStrichlierung = "Strichlierung";
        private const string propDoppellinie = "Doppellinie";

        MGrenzdarstellung m_gd;
        /// <summary>
        /// Only read in the Grenzdarstellung setter; changing it afterwards does not rebuild the
        /// rows.
        /// </summary>
        bool m_bIsFlaechenebene;

        public EditGrenzdarstellung()
        {
            CellValueChanged += new CellValueChangedHandler(EditGrenzdarstellung_CellValueChanged);

        }

        public event EventHandler GrenzdarstellungChanged;

        private void EditGrenzdarstellung_CellValueChanged(object sender, string property, object newValue)
        {
            // Edits that arrive while no object is assigned are dropped and raise no event.
            if (m_gd == null)
                return;

            switch (property)
            {
                case propLinienfarbe:
                    // FromGDI maps the System.Drawing color edited in the grid onto the pen's
                    // color type.
                    m_gd.m_penLineStyle.Color = ((Color)newValue).FromGDI();
                    break;
                case propFuellfarbe:
                // Both labels edit the same solid brush, and for a given object only one of them
                // is added. If the fill style is not a SolidBrush, nothing is written.
                case propAussenfarbe:
                    BriveVik.Drawing.SolidBrush sb = m_gd.m_brFillStyle as BriveVik.Drawing.SolidBrush;

                    if (sb != null)
                        sb.Color = ((Color)newValue).FromGDI();
                    break;
                case propBezeichnung:
                    m_gd.m_strLegendentext = (string)newValue;
                    break;
                case propBreite:
                    // The unboxing cast needs the boxed value to be exactly a float, as in the
                    // float row added for Breite.
                    m_gd.m_penLineStyle.Width = (float)newValue;
                    break;
                case propStrichlierung:
                    // Unboxed as the System.Drawing.Drawing2D DashStyle first, then converted by
                    // numeric value to the BriveVik DashStyle enum.
                    m_gd.m_penLineStyle.DashStyle = (BriveVik.Drawing.Drawing2D.DashStyle)(DashStyle)newValue;
                    break;
                case propDoppellinie:
                    // Unboxed as byte, so the combo must deliver a boxed byte.
                    m_gd.m_btHighway = (byte)newValue;
                    break;
            }

            // Raised after any cell edit, once the object already holds the new value.
            if (GrenzdarstellungChanged != null)
                GrenzdarstellungChanged(this, EventArgs.Empty);
        }
        public bool IsFlaechenebene
        {
            get
            {
                return m_bIsFlaechenebene;
            }
            set
            {
                m_bIsFlaechenebene = value;
            }
        }

        public MGrenzdarstellung Grenzdarstellung
        {
            get { return m_gd; }
            set
            {
                m_gd = value;
                // Clear runs before the null check, so assigning null leaves an empty grid.
                Clear();
                if (m_gd == null)
                    return;

                AddObjectProperty(propLinienfarbe, m_gd.m_penLineStyle.Color, new ColorEditor(), null);

                BriveVik.Drawing.SolidBrush sb = m_gd.m_brFillStyle as BriveVik.Drawing.SolidBrush;

                // When the fill style is not a SolidBrush, no brush color row is added at all.
                if (IsFlaechenebene && sb != null)
                    AddObjectProperty(propFuellfarbe, sb.Color, new ColorEditor(), null);
                else if (sb != null)
                    AddObjectProperty(propAussenfarbe, sb.Color, new ColorEditor(), null);

                AddFreetextProperty(propBezeichnung, m_gd.m_strLegendentext);
                AddFloatProperty(propBreite, m_gd.m_penLineStyle.Width);
                AddPreselectionProperty(propStrichlierung, typeof(PatternCombo), m_gd.m_penLineStyle.DashStyle);
                AddPreselectionProperty(propDoppellinie, typeof(HighwayStyleCombo), m_gd.m_btHighway);
            }
        }

    }
}
