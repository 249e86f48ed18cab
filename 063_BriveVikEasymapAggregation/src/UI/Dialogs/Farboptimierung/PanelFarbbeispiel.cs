/*
 * Draws a 4×4 grid of sample colors for the colour-optimization page that contains it, using that
 * page's options. In plain mode the cells step around the hue circle at the chosen luminance and
 * saturation. In hierarchical mode each column takes the fill of one parent-structure element,
 * varied slightly per cell.
 */
using System;
using System.Windows.Forms;
using BriveVik.Easymap.Controls.Dialogs;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Drawing.Winforms;
using BriveVik.Drawing;
using BriveVik.Maps.Aggregation.Algorithms;

namespace BriveVik.Easymap.Aggregation.UI.Dialogs.Farboptimierung
{
	public class PanelFarbbeispiel: Panel
	{
		public PanelFarbbeispiel()
		{
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		}

        /// <summary>
        /// Clamps to the range 0 to 1 after narrowing to float; for example, 1.07 becomes 1.
        /// </summary>
        static float Force0_1(double f)
        {
            return Math.Max(0, Math.Min(1, (float)f));
        }

        static Color GetHierarchicalColor(PageFarboptimierung pf, int n)
        {
            // n runs from 0 to 15, so columns map to elements 1 to 4 and element 0 is never used.
            // A missing element gives a transparent cell.
            uint ebene = ((uint)n / 4) + 1;

            if(pf.UeberStruktur == null ||  pf.UeberStruktur.Elements.Count <= ebene)
                return Color.Transparent;
            Maps.Aggregation.Elements.AggregationStructureElement se = pf.UeberStruktur.Elements[ebene] as Maps.Aggregation.Elements.AggregationStructureElement;
            
            if(se == null)
                return Color.Transparent;

            Color hsl = Common.Graphics.CommonBrush.GetRepresentativeColor( se.PropFill );

            // Brightness and saturation shift by at most 0.1 before clamping. For example, n = 5
            // lowers brightness by about 0.096 (sin 5) and raises saturation by about 0.041 (sin
            // 9).
            return Color.FromHLS(hsl.GetHue(),
				Force0_1( hsl.GetBrightness() + Math.Sin( n ) / 10 ),
				Force0_1( hsl.GetSaturation() + Math.Sin( n + 4 ) / 10) );
        }

		protected override void OnPaint(PaintEventArgs e)
		{
			Control c = this;
			// Walks the parent chain, so the panel may be nested at any depth inside the page;
			// outside such a page it paints nothing.
			while(c != null && !(c is PageFarboptimierung))
				c = c.Parent;

			PageFarboptimierung pf = c as PageFarboptimierung;

			if(pf == null)
				return;

			try
			{
				System.Drawing.Rectangle r = new System.Drawing.Rectangle(0, 0, Width / 4, Height / 4);
				SolidBrush	b = new SolidBrush( Color.White );

				FarboptimierungOptionen optionen = pf.Options;

                bool hierarchisch = pf.Options.Typ == FarboptimierungOptionen.Optimierungstyp.Hierarchisch;

				float hue = 0;

				for(int i = 0; i < 4; ++i)
				{
					r.X = i * (Width / 4);
					for(int j = 0; j < 4; ++j)
					{
						r.Y = j * (Height / 4);

                        if(!hierarchisch)
                        {
                            b.Color = Color.FromHLS(hue, optionen.Luminance, optionen.Saturation);
                        }
                        else
                        {
                            b.Color = GetHierarchicalColor(pf, 4 * i + j);
                        }

						e.Graphics.FillRectangle(b.ToGDI(true), r);
                        // Sixteen steps of 22.5 degrees give hues from 0 to 337.5, one full turn,
                        // filled column by column.
                        hue += 22.5f;
					}
				}
			}
			catch(Exception) { }
		}

		/// <summary>
		/// Left empty together with AllPaintingInWmPaint, so no background is drawn; OnPaint alone
		/// fills the cells.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// do nothing
		}
	}
}
