/*
 * Property grid that edits a symbol style, MSymboldarstellung, in place. Assigning
 * Symboldarstellung rebuilds the rows from the object's two colors, legend text, size and symbol
 * number. Each cell edit writes back into that same object before SymboldarstellungChanged is
 * raised. The handler finds the target field by the row label, so the label constants serve both
 * as display text and as switch keys.
 */
using System;
using System.Drawing;
using BriveVik.BrinoVik;
using BriveVik.Common.Controls.SimplePropertyGrid;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Maps.Providers.MELRANIA.Winforms.UI;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Maps.Providers.MELRANIA.UI
{
    public class EditSymboldarstellung : SimplePropertyGrid
    {
        private const string propLinienfarbe = "Linienfarbe";
        private const string propFuellfarbe = "Füllfarbe";
        private const string propBezeichnung = "Bezeichnung";
        /// <summary>
        /// The size row is labelled Größe, even though the constant is propBreite.
        /// </summary>
        private const string propBreite = "Größe";
        private const string propForm = "Form";

        MSymboldarstellung m_sd;

        public EditSymboldarstellung()
        {
            CellValueChanged += new CellValueChangedHandler(EditGrenzdarstellung_CellValueChanged);

        }
        public event EventHandler SymboldarstellungChanged;

        private void EditGrenzdarstellung_CellValueChanged(object sender, string property, object newValue)
        {
            // Edits are ignored while no symbol style is assigned.
            if (m_sd == null)
                return;

            switch (property)
            {
                case propLinienfarbe:
                    // Linienfarbe writes m_crVg and Füllfarbe writes m_crHg, the same pairing used
                    // when the rows are filled.
                    m_sd.m_crVg = ((Color)newValue).FromGDI();
                    break;
                case propFuellfarbe:
                    m_sd.m_crHg = ((Color)newValue).FromGDI();
                    break;
                case propBezeichnung:
                    m_sd.m_strLegendentext = (string)newValue;
                    break;
                case propBreite:
                    // The cell is built with AddDoubleProperty, so the new value is converted
                    // from the boxed numeric value.
                    m_sd.m_fSize = Convert.ToSingle(newValue);
                    break;
                case propForm:
                    // Unboxed as ushort, so the form combo must deliver a boxed ushort or the cast
                    // throws InvalidCastException.
                    m_sd.m_wSymbolNumber = (ushort)newValue;
                    break;
            }

            // Raised for every cell edit, after the object has been changed.
            if (SymboldarstellungChanged != null)
                SymboldarstellungChanged(this, EventArgs.Empty);
        }
        public MSymboldarstellung Symboldarstellung
        {
            get { return m_sd; }
            set
            {
                m_sd = value;
                // Clear runs before the null check, so assigning null leaves the grid empty.
                Clear();
                if (m_sd == null)
                    return;

                AddObjectProperty(propLinienfarbe, m_sd.m_crVg, new ColorEditor(), null);
                AddObjectProperty(propFuellfarbe, m_sd.m_crHg, new ColorEditor(), null);
                AddFreetextProperty(propBezeichnung, m_sd.m_strLegendentext);
                // The float field is offered as a double row; the handler turns the edited value
                // back into a float.
                AddDoubleProperty(propBreite, m_sd.m_fSize);
                AddPreselectionProperty(propForm, typeof(SymbolFormCombo), m_sd.m_wSymbolNumber);
            }
        }

    }
}
