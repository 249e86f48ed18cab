using System;
using System.Drawing;
using System.Windows.Forms;

using TCombo = System.Windows.Forms.ComboBox;

namespace BriveVik.Common.Controls.Boxes
{
    /// <summary>
    /// Damit erzeugt man ein Control, das nicht angezeigt wird,
    /// dessen indirkte Nutzung aber bewirkt, dass die Zeichnung 
    /// wie sie Windows Forms ansonsten ausführt unterdrückt wird.
    /// Dies ist dann erforderlich, wenn ein Performant-Gründen ein
    /// Hintergrundbild verwendet wird.
    /// </summary>
    /// <remarks>
    /// Windows Forms behandelt Background-Bitmaps so: Es verschiebt die Zeichenposition 
    /// so, dass die Zeichnung dort an derselben Stelle erscheint wo sie ohne Backgroud-Bitmap erscheine
    /// und kopiert dann das benötigte Bild aus dem Background. Der Effekt ist: Man kann kein
    /// Bild mehr als Hintergrund zeichnen lassen.
    /// Hack: Es wird deshalb ein Control mit erzeugt, aber nie angezeigt, dessen umschlossenes
    /// Handle aber zum Zeichnen so benutzt wird, als sei es das Handle des zu bemalenden Controls.
    /// Windows Forms selber benutzt zum Zeichnen Handles relativ zum Client Area des Controls
    /// (es übernimmt auch die Positionen für die Maus weil Device Point Coordinates relativ 
    /// zum Client Area des Controls meint).
    /// Man erzeugen für diesen Zweck eine Instanz, stellt die Alt-Control-Eigenschaften wo nötig ein,
    /// stellt die Relative Zeichenposition im DrawItemEventArgs-Ereignis Argument wieder 
    /// auf 0,0 und benutzt dann Handle als wäre es das Handle des Alt-Controls.
    /// Wird das Handle auch zur Behandlung von Maus-Events benutzt müssen auch die
    /// Zeichen-Koordinaten in relative koordinaten umgerechnet werden.
    /// Soll es Windows Forms verbergen, dass ein ScrollBar gezeichnet wird behandelt man
    /// ScrollBars als Sub-Controls.
    /// </remarks>
    internal partial class ComboBoxForBkDrawing : ComboBoxPlus
    {
        /// <summary>
        /// Builds an undisplayed copy of template's look for drawing; the instance always sits at
        /// 0,0, so only appearance, size, enabled and focus state are taken over.
        /// </summary>
        public ComboBoxForBkDrawing(System.Windows.Forms.ComboBox template)
        {
            // A null template is rejected before any property is copied.
            if (template == null)
                throw new ArgumentNullException();

            // Die die mit Control.Preferred size geliefert wird ist anders als das Ergbeniss der entsprechends
            // Berechung die von CreateParams benutzt wird:
            this.m_prefSize = template.Size;

            // Das ist in jedem Fall am klügste, denn: Es erfüllt den Zweck,
            // und man muß sonst die relative Position und Größe berechnen:
            Location = new Point(0, 0);
            DropDownStyle = template.DropDownStyle;
            ItemHeight = template.ItemHeight;
            BackColor = template.BackColor;
            ForeColor = template.ForeColor;
            FormattingEnabled = template.FormattingEnabled;
            Text = template.Text;
            Font = template.Font;
            // Height is set to 100 first; the real height is applied from template.Size
            // afterwards.
            Height = 100;
            FlatStyle = template.FlatStyle;
            ComboBoxFlattable flattable = template as ComboBoxFlattable;
            if (flattable != null)
            {
                FlatAppearance.BorderColor = flattable.FlatAppearance.BorderColor;
                FlatAppearance.BorderSize = flattable.FlatAppearance.BorderSize;
            }
            // A focus flag copied from another ComboBoxForBkDrawing here is overwritten two lines
            // down by template.Focused, so the template's live focus state is what ShowFocused
            // returns.
            ComboBoxForBkDrawing combobox = template as ComboBoxForBkDrawing;
            if (combobox != null)
                m_bShowFocused = combobox.m_bShowFocused;

            // Size is applied after style, item height, font and flat style, so it is the last
            // value to affect the control's dimensions.
            Size = template.Size;
            Enabled = template.Enabled;
            m_bShowFocused = template.Focused;
        }

        /// <summary>
        /// Builds the drawing helper from explicit bounds instead of a template; DroppedDown is set
        /// only when droppedDown is true.
        /// </summary>
        public ComboBoxForBkDrawing(Rectangle bounds, ComboBoxStyle style, bool droppedDown, bool focused, FlatStyle flatStyle) : base()
        {
            this.m_prefSize = bounds.Size;
            // Das ist in jedem Fall am klügste, denn: Es erfüllt den Zweck,
            // und man muß sonst die relative Position und Größe berechnen:
            Location = new Point(0, 0);
            DropDownStyle = style;
            // ItemHeight is six less than the bounds height, e.g. bounds height 23 gives item
            // height 17.
            ItemHeight = bounds.Height - 6;
            FlatStyle = flatStyle;

            // Der Grund der Methode ist: Dieser Control wird Handle gebraucht, erzeugt aber nicht hergestellt.
            // Daher wenn droppedDown setzen:
            if (droppedDown)
                DroppedDown = true;

            // Der andere Grund ist der Bug, dass initial focus beim Dropded Down Status nicht angezeigt wird
            m_bShowFocused = focused;

            // Disabling IntegralHeight lets the height requested below stand instead of being
            // adjusted to whole items.
            IntegralHeight = false;

            // Größe analog Preferred Size setzen
            Size = new Size(bounds.Width, bounds.Height);
            // If the control ended up with a different size, the overshoot is subtracted once:
            // asking for width 100 and getting 104 leads to a second request of 96.
            if (Size != bounds.Size)
            {
                // Größe notfalls anpassen:
                Size = new Size(
                    bounds.Width - (Width - bounds.Width),
                    bounds.Height - (Height - bounds.Height)
                );
            }
        }

        /// <summary>
        /// Preferred Size. 
        /// Unterscheidet sich vom der CreateParams-Berechnungsbasis.
        /// </summary>
        /// <param name="proposedSize"></param>
        /// <returns></returns>
        public override Size GetPreferredSize(Size proposedSize)
        {
            // Always returns the size captured in the constructor, whatever proposedSize is.
            return m_prefSize;
        }

        /// <summary>
        /// Focus painting follows the stored flag rather than the actual focus, since this control
        /// is never shown.
        /// </summary>
        protected override bool ShowFocused()
        {
            return m_bShowFocused;
        }
    }
} // BriveVik.Common.Controls.Boxes
