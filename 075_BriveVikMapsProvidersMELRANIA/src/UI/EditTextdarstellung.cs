/*
 * Property grid that edits a text style, MTextdarstellung, in place. It covers the font,
 * foreground and background color, legend text, and three flags for transparency, border and halo.
 * Setting Textdarstellung clears the grid and rebuilds the rows. Each edit writes into the
 * assigned object and then raises TextdarstellungChanged, so listeners already see the changed
 * object. The font row uses a FontEditor with a ReadOnlyFontConverter, and the chosen Font is
 * mapped back with FromGDI.
 */
using System;
using System.Drawing;
using BriveVik.BrinoVik;
using BriveVik.Common.Controls.SimplePropertyGrid;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Maps.Providers.MELRANIA.UI
{
    public class EditTextdarstellung : SimplePropertyGrid
    {
        private const string propSchriftart = "Schriftart";
        private const string propTextfarbe = "Textfarbe";
        private const string propHintergrundfarbe = "Hintergrundfarbe";
        private const string propBezeichnung = "Bezeichnung";
        private const string propTransparenz = "Transparenz";
        private const string propRahmen = "Rahmen";
        private const string propHalo = "Halo";

        MTextdarstellung m_td;

        public EditTextdarstellung()
        {
            CellValueChanged += new CellValueChangedHandler(EditGrenzdarstellung_CellValueChanged);

        }
        public event EventHandler TextdarstellungChanged;

        private void EditGrenzdarstellung_CellValueChanged(object sender, string property, object newValue)
        {
            // Edits are dropped without an event while no text style is assigned.
            if (m_td == null)
                return;

            switch (property)
            {
                case propSchriftart:
                    // The grid edits a System.Drawing Font, and FromGDI converts it into the type
                    // stored in m_lfSchriftart.
                    m_td.m_lfSchriftart = ((Font)newValue).FromGDI();
                    break;
                case propTextfarbe:
                    m_td.m_crVg = ((Color)newValue).FromGDI();
                    break;
                case propHintergrundfarbe:
                    m_td.m_crHg = ((Color)newValue).FromGDI();
                    break;
                case propBezeichnung:
                    m_td.m_strLegendentext = (string)newValue;
                    break;
                case propTransparenz:
                    // The three check rows deliver boxed bools, which are unboxed directly into
                    // the flags.
                    m_td.m_bTransparent = (bool)newValue;
                    break;
                case propRahmen:
                    m_td.m_bBorder = (bool)newValue;
                    break;
                case propHalo:
                    m_td.m_bHalo = (bool)newValue;
                    break;
            }

            // Raised after any cell edit, once the field has been written.
            if (TextdarstellungChanged != null)
                TextdarstellungChanged(this, EventArgs.Empty);
        }
        public MTextdarstellung Textdarstellung
        {
            get { return m_td; }
            set
            {
                m_td = value;
                // Clear runs before the null check, so assigning null empties the grid.
                Clear();
                if (m_td == null)
                    return;
                // The order of the Add calls does not matter to the handler, which matches rows
                // only by label.
                AddCheckProperty(propTransparenz, m_td.m_bTransparent);
                AddFreetextProperty(propBezeichnung, m_td.m_strLegendentext);
                AddObjectProperty(propSchriftart, m_td.m_lfSchriftart, new FontEditor(), new ReadOnlyFontConverter());
                AddObjectProperty(propTextfarbe, m_td.m_crVg, new ColorEditor(), null);
                AddObjectProperty(propHintergrundfarbe, m_td.m_crHg, new ColorEditor(), null);
                AddCheckProperty(propRahmen, m_td.m_bBorder);
                AddCheckProperty(propHalo, m_td.m_bHalo);
            }
        }

    }
}
