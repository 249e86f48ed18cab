/*
 * Offers every HatchStyle value in an owner-drawn, list-only combo box and paints each entry as a
 * black-on-white hatch swatch instead of text. The constructor first runs InitializeComponent,
 * which sets the draw mode and sizes and hooks the draw handler. It then fills the items and
 * selects the first one. The redeclared properties only forward to the base combo box and add
 * designer defaults that match what InitializeComponent sets, so the designer treats those
 * settings as unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.TypeEditors.Controls {
    /// <summary>
    /// MusterCombo enables the selection from a list of HatchStyles.
    /// </summary>
    [ToolboxItem(false)]
    public class MusterCombo : BriveVik.Common.Controls.Boxes.ComboBoxPlus {
        public MusterCombo() {
            InitializeComponent();
            // Enum.GetValues returns the values boxed as HatchStyle, so the draw handler can cast
            // each Items entry straight back to HatchStyle.
            Array arr = Enum.GetValues(typeof(HatchStyle));
            Items.Clear();
            foreach( object item in arr ) {
                Items.Add(item);
            }
            this.SelectedIndex = 0;
        }
    
        #region Designer

        /// <summary>
        /// Hidden from designer serialization because the constructor builds the list itself on
        /// every construction.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        new public ComboBox.ObjectCollection Items {
            get {
                return base.Items;
                }
            }


        /// <summary>
        /// Forwards to DropDownHeight. The default of 228 matches InitializeComponent, and with
        /// ItemHeight 45 and IntegralHeight false the drop-down shows about five swatches (228 / 45
        /// ≈ 5.07) without being trimmed to whole rows.
        /// </summary>
        [System.ComponentModel.DefaultValue(228),
        System.ComponentModel.Category("Behavior")]
        public int DrowDownHeight {
            get {
                return DropDownHeight;
                }

            set {
                DropDownHeight = value;
                }
            }


        [System.ComponentModel.DefaultValue(false),
        System.ComponentModel.Category("Behavior")]
        new public bool IntegralHeight {
            get {
                return base.IntegralHeight;
                }

            set {
                base.IntegralHeight = value;
                }
            }




        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.DefaultValue(DrawMode.OwnerDrawFixed),
        System.ComponentModel.Category("Behavior")]
        new public DrawMode DrawMode {
            get {
                return base.DrawMode;
                }

            set {
                base.DrawMode = value;
                }
            }




        [System.ComponentModel.DefaultValue(45),
        System.ComponentModel.Category("Behavior")]
        new public int ItemHeight {
            get {
                return base.ItemHeight;
                }

            set {
                base.ItemHeight = value;
                }
            }


        /// <summary>
        /// The drop down style should always be DropDownList.
        /// </summary>
        [System.ComponentModel.DefaultValue(ComboBoxStyle.DropDownList)]
        new public ComboBoxStyle DropDownStyle {
            get {
                return base.DropDownStyle;
                }

            set {
                base.DropDownStyle = value;
                }
            }
        #endregion


        private void InitializeComponent() {
            this.SuspendLayout();

            #region set properties
            DrawMode = DrawMode.OwnerDrawFixed;
            DropDownHeight = 228;
            DropDownStyle = ComboBoxStyle.DropDownList;
            IntegralHeight = false;
            ItemHeight = 45;
            Size = new Size(121, 51);
            #endregion


            DrawItem += new DrawItemEventHandler(HatchStyleCombo_DrawItem);
            this.ResumeLayout(false);
            }

        void HatchStyleCombo_DrawItem(object sender, DrawItemEventArgs e) {
            // A negative index means there is no list entry to draw, so there is no HatchStyle to
            // cast.
            if(e.Index < 0) {
                return;
                }

            HatchStyle hatchStyle = (HatchStyle)Items[e.Index];
            HatchBrush brush = new HatchBrush(hatchStyle, Color.Black, Color.White);
            Rectangle bounds = e.Bounds;
            // Insets the swatch by 2 pixels on every side. With the 45-pixel item height each
            // swatch is 41 pixels tall, which leaves a gap between neighbouring entries.
            Rectangle swatchRect = new Rectangle(bounds.Left + 2, bounds.Top + 2, bounds.Width - 4, bounds.Height - 4);


            e.Graphics.FillRectangle(brush, swatchRect);
            e.Graphics.DrawRectangle(Pens.Black, swatchRect);
            brush.Dispose();
            }
        }
    }
