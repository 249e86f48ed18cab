using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Drawing.Winforms;
using BriveVik.BrinoVik;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms.UI
{
    /// <summary>
    /// combo for selecting a symbol form, shows the form as image
    /// </summary>
    [ToolboxItem(false)]
    public class SymbolFormCombo : ComboBoxPlus
    {
        /// <summary>
        /// create the combo (fill it with all valid symbols
        /// </summary>
        public SymbolFormCombo()
        {
            InitializeComponent();

            // Items are boxed ushort IDs from 1 up to, but not including, the maximum symbol ID.
            // ID 6 is left out.
            Items.Clear();

            // fill list of items

            for (ushort i = 1; i < MGeoHardcodedSymbol.GetMaxSymbolID(); ++i)
            {
                // Because one ID is skipped, the list index is not ID - 1 from index 5 on. For
                // example, index 5 holds 7.
                if (i != 6)
                    Items.Add(i);       // hack
            }

            // This assumes at least one ID was added. An empty list makes this assignment throw.
            SelectedIndex = 0;
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SymbolFormCombo
            // 
            this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.PatternCombo_DrawItem);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// draw item in the picture
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PatternCombo_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0)
                return;

            Graphics g = e.Graphics;
            // Unboxing only works if every item is a ushort. An item of any other type throws
            // here.
            ushort form = (ushort)Items[(int)e.Index];

            // This centres a square as tall as the item. For example, Left 0, Width 100 and Height
            // 16 give x = 42 and a 16×16 square.
            int x = e.Bounds.Left + e.Bounds.Width / 2 - e.Bounds.Height / 2;

            Drawing.Rectangle r = new Drawing.Rectangle(x, e.Bounds.Top, e.Bounds.Height, e.Bounds.Height);

            e.Graphics.DrawRectangle(SystemPens.Control, e.Bounds);

            MGeoHardcodedSymbol.Draw(form,
                    g.FromGDI(),
                    r,
                    Drawing.Color.LightGray,
                    Drawing.Color.Black);
        }

    }
}
