/*
 * Turns a Panel into a toggle button that draws its own text and border. A click flips Checked,
 * which repaints the button and raises CheckedChanged, and entering or leaving with the mouse sets
 * a hover flag and repaints. The paint handler clears to BackColor and draws Text centred. It then
 * draws either a thin border or, when checked, a thick two-colour frame, and tints the border
 * toward the highlight colour while the mouse is over the button.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Drawing.Winforms;
using BriveVik.Drawing;
using BriveVik.Common.Graphics;
using Gdi = System.Drawing;
using BriveVik.Common;

namespace BriveVik.Common.Controls.TypeEditors.Controls {
    [
    ToolboxItem(false)
    ]
    public class SolidColorPickerButton:Panel {
        /// <summary>
        /// Set by OnMouseEnter, cleared by OnMouseLeave and read only while painting.
        /// </summary>
        private bool _hovered;


        public SolidColorPickerButton() {
            ForeColor = Gdi.Color.Gray;
            Margin=new System.Windows.Forms.Padding(0);

            InitializeComponent();
            }

        private void InitializeComponent() {
            this.SuspendLayout();


            Click+=new EventHandler(SolidColorPickerColorButton_Click);
            Paint+=new PaintEventHandler(SolidColorPickerColorButton_Paint);

            this.ResumeLayout(false);
            }


        protected override void OnMouseEnter(EventArgs e) {
            base.OnMouseEnter(e);
            _hovered=true;
            Invalidate();
            }

        protected override void OnMouseLeave(EventArgs e) {
            _hovered=false;
            base.OnMouseLeave(e);
            Invalidate();
            }

        public event EventHandler CheckedChanged;

        private bool m_bChecked;

        public bool Checked {
            get {
                return m_bChecked;
                }
            set {
                // Assigning the current state does nothing, so CheckedChanged fires only on a real
                // change, after Invalidate has queued the repaint.
                if(m_bChecked==value){
                    return;
                    }
                m_bChecked = value;
                Invalidate();
                if (CheckedChanged != null) CheckedChanged(this, EventArgs.Empty);                
                }
            }

        /// <summary>
        /// Kept in its own field so painting reads the last assigned text. While it is null, no
        /// string is drawn.
        /// </summary>
        private string m_text;
        public override string Text {
            get{
                return this.m_text;
                }
            set{
                this.m_text=value;
                base.Text = value;
                }
            }

        /// <summary>
        /// Virtual so a derived button can paint its own background before the text and border are
        /// drawn.
        /// </summary>
        protected virtual void PaintBackground(PaintEventArgs e){
            e.Graphics.Clear(BackColor);
            }

        void SolidColorPickerColorButton_Paint(object sender, PaintEventArgs e) {
            try{
                PaintBackground(e);

                var g = new BriveVik.Drawing.Winforms.WFGraphics(e.Graphics);

                // textRect is one pixel smaller so a 1-pixel border drawn on it keeps its right
                // and bottom edges inside the client area. For a 20x20 button it spans 0..19.
                BriveVik.Drawing.Rectangle textRect = new BriveVik.Drawing.Rectangle(0,0,Size.Width -1, Size.Height -1);
                BriveVik.Drawing.Rectangle boxRect = new BriveVik.Drawing.Rectangle(0,0,Size.Width, Size.Height);

                BriveVik.Drawing.Pen borderPen;

                BriveVik.Drawing.Color borderColor = ForeColor.FromGDI();
                BriveVik.Drawing.Color hoverColor;

                if(m_text!=null){
                    var sf = new BriveVik.Drawing.StringFormat();
                    sf.Alignment = BriveVik.Drawing.StringAlignment.Center;
                    sf.LineAlignment = BriveVik.Drawing.StringAlignment.Center;
                    g.DrawString(m_text,Font.FromGDI(),new BriveVik.Drawing.SolidBrush(ForeColor.FromGDI()),(BriveVik.Drawing.RectangleF)textRect,sf);
                    }

                borderColor = ForeColor.FromGDI();
                if(_hovered){
                    // While the mouse is over the button, the border uses a mix of the system
                    // highlight colour and BackColor, with weight 50, instead of ForeColor.
                    hoverColor = ColorExtensions.Mix(BriveVik.Drawing.SystemColors.Highlight , BackColor.FromGDI(),50f);
                    borderColor = hoverColor;
                    }

                if (Checked){
                    // A checked button gets a wide salmon frame, then a narrower frame in the
                    // border colour drawn over it on the same full-size rectangle, so part of the
                    // salmon stays visible beside the inner frame.
                    borderPen = new BriveVik.Drawing.Pen(BriveVik.Drawing.Color.Salmon, 8);
                    g.DrawRectangle(borderPen, boxRect);
                    borderPen = new BriveVik.Drawing.Pen(borderColor, 4);
                    g.DrawRectangle(borderPen, boxRect);
                    }
                else{
                    borderPen = new BriveVik.Drawing.Pen(borderColor,1);
                    g.DrawRectangle(borderPen, textRect);
                    }
            
				}
				catch (Exception) {
					// Any exception while painting fills the button red, so the button is not left
					// half drawn and the exception does not leave the paint handler.
					e.Graphics.Clear(Gdi.Color.Red);
				}
			}



        /// <summary>
        /// Virtual so a derived button can change what a click does. By default a click toggles
        /// Checked.
        /// </summary>
        virtual protected void OnClicked(){
            this.Checked = !this.Checked;
            }
        
        void SolidColorPickerColorButton_Click(object sender, EventArgs e) {
            OnClicked();
            }

        /// <summary>
        /// Created once, when the type is initialised, through
        /// TypeEditorImplementations.CreateEditorInstance.
        /// </summary>
        static BriveVik.Common.TypeEditors.BrushEditor s_brushEditor = BriveVik.Common.TypeEditors.TypeEditorImplementations.CreateEditorInstance<BriveVik.Common.TypeEditors.BrushEditor>();
        }
    }
