/*
 * Shows a legend for a Klassifizierung by handing the classification, the caption and a target
 * rectangle to an ILegendPainter, which does all the drawing. The same Draw method serves two
 * callers. One is the control's own Paint event, which passes the control's size at the origin.
 * The other is the IRectDraweable interface, which first converts the BriveVik graphics and
 * rectangle types to GDI. Resizing forces an immediate repaint so the legend follows the new size.
 */
namespace BriveVik.Classify
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing;

    using BriveVik.Common.Interfaces.ControlBehaviour;
    using BriveVik.Drawing.Winforms;
    using Color = System.Drawing.Color;

    /// <summary>
    /// Zeigt eine Legende einer Klassifizierung an.
    /// </summary>
    public class Legend : System.Windows.Forms.UserControl, IRectDraweable
    {
        private Klassifizierung m_klassifizierung;

        /// <summary>
        /// Hidden from designer serialization; the default is a ClassicLegendPainter, and replacing
        /// it does not trigger a repaint.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILegendPainter LegendPainter
        {
            get { return this.m_legendePainter; }
            set { this.m_legendePainter = value; }
        }
        private ILegendPainter m_legendePainter = new ClassicLegendPainter();
        private string m_caption = "Legende";
        private System.ComponentModel.IContainer components;

        public Legend()
        {
            //Dieser Aufruf ist für den Windows.Forms-Klassenarchitekt erforderlich.
            InitializeComponent();
        }

        public Klassifizierung Klassifizierung
        {
            get { return m_klassifizierung; }
            set
            {
                m_klassifizierung = value;
                // Schedules a repaint with the new classification instead of drawing at once.
                Invalidate();
            }
        }

        /// <summary>
        /// Bezeichnung der Legende.
        /// </summary>
        [Description ("Title text.")]
        public string Caption
        {
            get { return m_caption; }
            // A new caption only appears at the next repaint.
            set { m_caption = value; }
        }

        private void Legend_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            Draw(e.Graphics, new RectangleF(PointF.Empty, this.Bounds.Size));
        }

        #region IRectDraweable Member

        /// <summary>
        /// Zeichne diese Legende skaliert auf einem Recktangle (z.B. für das ComponentView).
        /// </summary>
        /// <param name="g"></param>
        /// <param name="rt"></param>
        public void Draw(System.Drawing.Graphics g, RectangleF rt)
        {
            // Without a painter or a classification the call draws nothing.
            if (this.m_legendePainter != null && m_klassifizierung != null)
                m_legendePainter.DrawLegend(
                    m_klassifizierung, 
                    m_caption, 
                    rt, 
                    g);
        }

        void IRectDraweable.Draw(BriveVik.Drawing.IGraphics g, BriveVik.Drawing.RectangleF rt)
        {
            Draw(g.ToGDI(), rt.ToGDI());
        }

#endregion

        private void Legend_Resize(object sender, System.EventArgs e)
        {
            this.Refresh();
        }

        #region Vom Komponenten-Designer generierter Code
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Legend
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "Legend";
            this.Size = new System.Drawing.Size(366, 321);
            this.Resize += new System.EventHandler(this.Legend_Resize);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Legend_Paint);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
