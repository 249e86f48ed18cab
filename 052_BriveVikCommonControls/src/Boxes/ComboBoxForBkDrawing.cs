using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Boxes
{
    /// <summary>
    /// Helper fürs Zeichnen der XP-Themed Combadommies
    /// </summary>
    internal partial class ComboBoxForBkDrawing : ComboBoxPlus
    {
        /// <summary>
        /// Ein etwas dümmlich geratenes Kopierkonstrukt, aber es geht immer nur um die eine ComboBox
        /// </summary>
        /// <param name="template"></param>
        public ComboBoxForBkDrawing(ComboBox template)
        {
            // The template is required; its size also becomes the fixed preferred size.
            if (template == null)
            {
                throw new ArgumentNullException();
            }

            m_prefSize = template.Size;
            this.Location = new Point(0, 0);
            this.DropDownStyle = template.DropDownStyle;
            this.ItemHeight = template.ItemHeight;
            this.BackColor = template.BackColor;
            this.ForeColor = template.ForeColor;
            this.FormattingEnabled = template.FormattingEnabled;
            this.Text = template.Text;
            this.Font = template.Font;
            // A large height first, then the template size later, so ComboBox's height snapping
            // does not keep the small item height.
            this.Height = 100;
            this.FlatStyle = template.FlatStyle;
            ComboBoxFlattable flatCombo = template as ComboBoxFlattable;
            if (flatCombo != null)
            {
                this.FlatAppearance.BorderColor = flatCombo.FlatAppearance.BorderColor;
                this.FlatAppearance.BorderSize = flatCombo.FlatAppearance.BorderSize;
            }

            // Copying a drawing helper keeps its focus flag, but the template's real focus state
            // assigned below replaces it.
            ComboBoxForBkDrawing refOnlyCombo = template as ComboBoxForBkDrawing;
            if (refOnlyCombo != null)
            {
                this.m_bShowFocused = refOnlyCombo.m_bShowFocused;
            }

            this.Size = template.Size;
            this.Enabled = template.Enabled;
            m_bShowFocused = template.Focused;
        }

        /// <summary>
        /// Don't use this ctor unless you know what you are doing
        /// </summary>
        /// <param name="style"></param>
        /// <param name="droppedDown"></param>
        public ComboBoxForBkDrawing(Rectangle bounds, ComboBoxStyle style, bool droppedDown, bool focused, FlatStyle flatStyle)
        {
            m_prefSize = bounds.Size;
            this.Location = new Point(0, 0);
            this.DropDownStyle = style;
            // Item height is the bounds height minus 6, leaving room for the border and padding;
            // e.g. 24 pixels high gives 18.
            this.ItemHeight = bounds.Height - 6;
            this.FlatStyle = flatStyle;
            if (droppedDown)
            {
                this.DroppedDown = true;
            }

            m_bShowFocused = focused;
            // ComboBox wants to snap size to multiple of ItemHeight
            this.IntegralHeight = false;
            this.Size = new Size(bounds.Width, bounds.Height);
            // If the native control adjusted the size, the difference is subtracted once; e.g.
            // asked 21 high, got 23, the next request is 19.
            if (this.Size != bounds.Size)
            {
                this.Size = new Size(bounds.Width - (this.Width - bounds.Width), bounds.Height - (this.Height - bounds.Height));
            }
        }

        /// <summary>
        /// irgendwie ist eine MinSize größer als die, die wir realisieren wollen.
        /// </summary>
        /// <param name="proposedSize"></param>
        /// <returns></returns>
        public override Size GetPreferredSize(Size proposedSize)
        {
            // Returns the size given at construction so layout cannot enlarge it to the native
            // minimum size.
            return m_prefSize;
        }

        protected override bool ShowFocused()
        {
            return m_bShowFocused;
        }
    }
}
