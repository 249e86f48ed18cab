/*
 * Builds a preview icon showing the letters A, B and C in shrinking sizes, colored with the last,
 * middle and first classes of the color classification. Drawing runs inside a try block; on any
 * exception the graphics and bitmap are disposed and null is returned.
 */
namespace BriveVik.Maps.Analysis.Common
{
    using BriveVik.Classify;
    using BriveVik.Common.Graphics;
    using BriveVik.Drawing;
    using BriveVik.Drawing.Drawing2D;
    using BriveVik.Drawing.Text;

    public partial class TextuelleSymbolanalyseImplementation
    {
        #region Icons
        public override IImage GetIcon(IconProviderArgs args)
        {
            IBitmap retval = null;
            IGraphics graphics = null;
            try
            {
                Klassifizierung klsColor = this.GetKlassifizierungByEditedFeature(EditedFeature.Color, EditedFeatureMatchMode.Contained);
                Klassifizierung klsFont = this.GetKlassifizierungByEditedFeature(EditedFeature.FontList, EditedFeatureMatchMode.Contained);
                Klassifizierung klsHeight = this.GetKlassifizierungByEditedFeature(EditedFeature.SymbolHeight, EditedFeatureMatchMode.Contained);

                retval = args.DrawingFactory.CreateBitmap(args.Size.Width, args.Size.Height);
                graphics = args.DrawingFactory.CreateGraphics(retval);

                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                graphics.Clear(Color.Transparent);

                // The class count picks the colors: with 5 classes, A, B and C use indexes 4, 2
                // and 0.
                int cls = klsColor.GetAnzahlKlassen();
                int clsFont = klsFont.GetAnzahlKlassen();

                SizeF[] ausd = new SizeF[3];
                PointF[] pos = new PointF[3];

                // Font heights are 66, 50 and 33 percent of the icon height; for 32 pixels that is
                // about 21.1, 16 and 10.6.
                ausd[0] = new SizeF(args.Size.Width * 0.66f, args.Size.Height * 0.66f);
                ausd[1] = new SizeF(args.Size.Width * 0.50f, args.Size.Height * 0.50f);
                ausd[2] = new SizeF(args.Size.Width * 0.33f, args.Size.Height * 0.33f);

                // For a 32 by 32 icon the centers are A (21.1, 10.9), B (12.8, 8.5) and C (5.1,
                // 5.9), stepping left and up.
                pos[0] = new PointF(args.Size.Width * 0.66f, (0.33f) + (args.Size.Height * 0.33f));
                pos[1] = new PointF(args.Size.Width * 0.40f, (0.50f) + (args.Size.Height * 0.25f));
                pos[2] = new PointF(args.Size.Width * 0.16f, (0.75f) + (args.Size.Height * 0.16f));

                Font font = new Font("Times new Roman", ausd[0].Height);
                StringFormat fmt = (StringFormat)StringFormat.GenericTypographic.Clone();

                fmt.Alignment = StringAlignment.Center;
                // Center alignment makes each position the middle of its letter.
                fmt.LineAlignment = StringAlignment.Center;

                graphics.DrawString("A", font, klsColor.GetKlasse(cls - 1).farbe, pos[0], fmt);
                font.Dispose();
                font = new Font("Times new Roman", ausd[1].Height);
                graphics.DrawString("B", font, klsColor.GetKlasse(cls / 2).farbe, pos[1], fmt);
                font.Dispose();
                font = new Font("Times new Roman", ausd[2].Height);
                graphics.DrawString("C", font, klsColor.GetKlasse(0).farbe, pos[2], fmt);
                font.Dispose();
                fmt.Dispose();

                // On success the graphics is released here, while the bitmap goes to the caller.
                graphics.Dispose();
                graphics = null;
            }
            catch
            {
                // On failure both objects are released and the caller gets null rather than a
                // partly drawn bitmap.
                graphics?.Dispose();
                retval?.Dispose();
                retval = null;
            }
            return retval;
        }
        #endregion
    }
}
