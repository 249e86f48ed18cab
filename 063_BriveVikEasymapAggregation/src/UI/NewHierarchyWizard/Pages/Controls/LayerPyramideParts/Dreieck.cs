/*
 * A panel that fills a triangle in its ForeColor across its whole client area, with the shape read
 * from DreieckTyp on each paint and defaulting to an apex at top centre. Of the three enum values,
 * RechtwinkligRechtsUnten and RechtwinkligLinksUnten give right triangles whose right angle sits
 * in the bottom-right and bottom-left corner, and SpitzeOben gives an isosceles triangle on the
 * bottom edge.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Controls.LayerPyramideParts
{
    public class Dreieck : Panel
    {
        private  DreieckTypen m_dreickTyp = DreieckTypen.SpitzeOben;
        
        public Dreieck()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Dreieck));
            this.SuspendLayout();
            // 
            // Dreieck
            // 
            resources.ApplyResources(this, "$this");
            this.Paint += new PaintEventHandler(this.Dreieck_Paint);
            this.ResumeLayout(false);

        }

        public DreieckTypen DreieckTyp
        {
            get { return m_dreickTyp; }
            // The setter does not invalidate the panel, so a new shape appears only when the
            // control is next repainted.
            set { m_dreickTyp = value; }
        }
        private void Dreieck_Paint(object sender, PaintEventArgs e)
        {
            Point[] points = null;
            // Built at the origin because paint coordinates are client-relative, so Right and
            // Bottom equal Width and Height; for a 40 by 20 panel, the apex of SpitzeOben lands at
            // (20, 0).
            Rectangle r = new Rectangle(Point.Empty, this.Size);
            if (DreieckTyp == DreieckTypen.RechtwinkligRechtsUnten) // 45° Liniensegment von l/u nach r/o
                points = new Point[3] { new Point(r.Left, r.Bottom), 
                                        new Point(r.Right, r.Top), 
                                        new Point(r.Right, r.Bottom)};
            else if (DreieckTyp == DreieckTypen.RechtwinkligLinksUnten) //45° Liniensegment von l/o nach r/u
                points = new Point[3] { new Point(r.Left, r.Bottom), 
                                        new Point(r.Left, r.Top), 
                                        new Point(r.Right, r.Bottom)};
            else // Spitze oben
                points = new Point[3] { new Point(r.Left, r.Bottom), 
                                        new Point((r.Left + r.Right) / 2, r.Top), 
                                        new Point(r.Right, r.Bottom) };
            // The brush is disposed right after the fill, so each paint creates a fresh one from
            // the current ForeColor.
            using (SolidBrush brush = new SolidBrush(this.ForeColor))
                e.Graphics.FillPolygon(brush, points);
        }

        public enum DreieckTypen { RechtwinkligRechtsUnten, RechtwinkligLinksUnten,   SpitzeOben  }

    }
}
