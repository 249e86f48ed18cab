using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Easymap.Controls.Printing
{
    public static class PrinterGraphicsUnitHelper
    {
        /// <summary>
        /// Ermittelt den Faktor, der zur Umrechnung der aktuell verwendeten Einheit anzuwenden ist.
        /// </summary>
        /// <returns>Ein SizeF-Objekt, das die horizontal bzw. vertikal einzusetzenden Faktoren kapselt</returns>
        private static SizeF GetPageUnitFactor(IGraphics g)
        {
            if (g == null)
            {
                throw new ArgumentNullException("g");
            }

            // wenn wir uns in GraphicsUnit.Pixel befinden, müssen wir nichts berechnen
            if (g.PageUnit == GraphicsUnit.Pixel)
            {
                return new SizeF(1, 1);
            }

            // Versuch, den Faktor mithilfe einer Transformation zu bestimmen
            var points = new PointF[3];
            points[0].X = 0;
            points[0].Y = 0;
            points[1].X = 100;
            points[1].Y = 0;
            points[2].X = 0;
            points[2].Y = 100;

            // Two 100-unit vectors are mapped from page to device space and measured, which gives
            // device pixels per page unit on each axis.
            g.TransformPoints(CoordinateSpace.Page, CoordinateSpace.Device, points);

            float horPixels = points[1].X - points[0].X;
            float vertPixels = points[2].Y - points[0].Y;
            // libgdiplus (Mono) converts only between world and page space and leaves the points
            // as they were; the span then follows from the size of the unit and the resolution.
            if (horPixels == 100 && vertPixels == 100)
            {
                float unitsPerInch = GetUnitsPerInch(g.PageUnit);
                horPixels = 100 * unitsPerInch / (g.DpiX * g.PageScale);
                vertPixels = 100 * unitsPerInch / (g.DpiY * g.PageScale);
            }
            // Dividing the measured span by 100, for example 300 pixels over 100 units, gives a
            // factor of 3.
            float horFactor = horPixels / 100;
            float vertFactor = vertPixels / 100;
            return new SizeF(horFactor, vertFactor);
        }

        /// <summary>
        /// Page units per inch on a printer (Display is a hundredth of an inch there).
        /// </summary>
        private static float GetUnitsPerInch(GraphicsUnit unit)
        {
            switch (unit)
            {
                case GraphicsUnit.Inch:
                    return 1;
                case GraphicsUnit.Point:
                    return 72;
                case GraphicsUnit.Document:
                    return 300;
                case GraphicsUnit.Millimeter:
                    return 25.4f;
                default:
                    return 100;
            }
        }

        ///<summary>
		/// Ändert die aktuell verwendete Einheit
		///</summary>
		/// <param name="g">Grafikobjekt</param>
		/// <param name="pageUnit">Die neue Zieleinheit</param>
		/// <remarks>
		/// 	<para>Im Gegensatz zu der PageUnit-Eigenschaft von IGraphics 
		/// 	werden die Vordimensionen, die in einer Transformation gestapelt sind, bei der 
		/// 	Einheitenkonversion ebenfalls angepasst.</para>	
		/// </remarks>
        /// <example>
        /// Folgendes Beispiel verdeutlicht die Anwendung einer Transformation zur 
        /// zu druckenden DIN A4-Seite. Die angestapelte Transformation zur Skalierung 
        /// des Druckbilds wird an die neue Einheit angepasst.
        /// <code language="cs"> 
        /// IGraphics g = e.Graphics;
        /// 
        /// g.ScaleTransform(2, 2, MatrixOrder.Append);
        /// 
        /// PrinterGraphicsUnitHelper.ChangePageUnitWithTransformAdjustment(g, GraphicsUnit.Inch);
        /// 
        /// int r = 50;
        /// 
        /// g.DrawEllipse(Pens.LightBlue, new Rectangle(0, 0, r, r));
        /// g.FillEllipse(Brushes.Yellow, new Rectangle(0, 0, r, r));
        /// </code>
        /// </example>
		public static void ChangePageUnitWithTransformAdjustment(IGraphics g, GraphicsUnit pageUnit)
        {
            if (g == null)
            {
                throw new ArgumentNullException("g");
            }

            // World is not accepted as a target page unit.
            if (pageUnit == GraphicsUnit.World)
            {
                throw new ArgumentOutOfRangeException("pageUnit");
            }

            if (g.PageUnit == pageUnit)
            {
                return; // nichts tun
            }

            // The factor has to be read before PageUnit changes, because the measurement depends
            // on the current unit.
            SizeF oldFactor = GetPageUnitFactor(g);

            g.PageUnit = pageUnit;

            SizeF newFactor = GetPageUnitFactor(g);
            // Example: moving from 3 to 6 pixels per unit gives a scale of 2 for the stacked
            // transform.
            float transHor = newFactor.Width / oldFactor.Width;
            float transVert = newFactor.Height / oldFactor.Height;

            // The offset is removed, the matrix is scaled, and the offset is put back scaled, so
            // existing translations keep the same device position.
            float dx = g.Transform.OffsetX;
            float dy = g.Transform.OffsetY;
            g.TranslateTransform(-dx, -dy, MatrixOrder.Append);
            g.ScaleTransform(transHor, transVert);
            g.TranslateTransform(transHor * dx, transVert * dy, MatrixOrder.Append);
        }
    }
}
