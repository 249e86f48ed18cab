/*
 * Lists five DashStyle values in an owner-drawn, list-only combo box and paints each entry as a
 * thick black line in that style. InitializeComponent sets the draw mode and hooks the handler,
 * and only then does the constructor fill the items and select the first.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

using System.Windows.Forms;

namespace BriveVik.Common.Controls.TypeEditors.Controls {
    /// <summary>
    /// PatternCombo enables the selection from a list of DashStyles.
    /// </summary>
    [ToolboxItem(false)]  
    public class PatternCombo : BriveVik.Common.Controls.Boxes.ComboBoxPlus {
        public PatternCombo() {
            InitializeComponent();
            
            Items.Clear();

            Items.Add(DashStyle.Solid);
            Items.Add(DashStyle.Dash);
            Items.Add(DashStyle.DashDot);
            Items.Add(DashStyle.DashDotDot);
            Items.Add(DashStyle.Dot);
            this.SelectedIndex=0;
            }
    
        #region Designer

        /// <summary>
        /// Not serialized by the designer, since the constructor supplies the list.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        new public ComboBox.ObjectCollection Items {
            get {
                return base.Items;
                }
            }

        #endregion


        private void InitializeComponent() {
            this.SuspendLayout();

            #region set properties
            DrawMode = DrawMode.OwnerDrawFixed;
            DropDownStyle = ComboBoxStyle.DropDownList;
            #endregion


            DrawItem += new DrawItemEventHandler(PatternCombo_DrawItem);
            this.ResumeLayout(false);
            }

        void PatternCombo_DrawItem(object sender, DrawItemEventArgs e) {
            if(e.Index < 0) {
                return;
                }

            DashStyle pattern = (DashStyle)Items[e.Index];
            // Uses a 3-pixel pen so the gaps between dashes stay visible in a small item.
            Pen boxsliderPen = new Pen(Color.Black, 3.0f);

            boxsliderPen.DashStyle=pattern;
            // Vertical centre of the item. For bounds with Top 10 and Height 20, middle is 20.
            Int32 middle = e.Bounds.Top + (e.Bounds.Height)/2;
            // So offsetting in x direction by 2 due to dash patterns as they are anchored by their end points
            e.Graphics.DrawLine(boxsliderPen, e.Bounds.Left +2, middle, (e.Bounds.Left+ e.Bounds.Width) - 2, middle);
            boxsliderPen.Dispose();
            }
        }
    }
