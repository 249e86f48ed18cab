using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Properties;
using System.Runtime.CompilerServices;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration.Annotation
{
    public static class AnnotationPainter
    {
        #region private static string ExtractAnnotationMacros( string s)

        /// <summary>
        /// Example: "© [YYYY] Data" becomes "© " followed by the current year and " Data". Month
        /// names for [MMM] and [MMMM] use the current culture's formatting.
        /// </summary>
        static private string ExtractAnnotationMacros(string s)
        {
            s = s.Replace("[YYYY]", DateTime.Now.Year.ToString());
            s = s.Replace("[MM]", DateTime.Now.ToString("MM"));
            s = s.Replace("[MMM]", DateTime.Now.ToString("MMM"));
            s = s.Replace("[MMMM]", DateTime.Now.ToString("MMMM")); 
            s = s.Replace("{year}", DateTime.Now.Year.ToString()); // added for Wikidata. has to be replaced here because there is no wildcards in the attribution template
            return (s);
        }

        #endregion private static string ExtractAnnotationMacros( string s)

        #region private static (string, List<string>) ExtractHtmlLink( string s)

        static private (string, List<string>) ExtractHtmlLink(string s)
        {
            List<string> links = new List<string>();

            // Group 1 captures the opening quote, and \1 requires the same quote to close the
            // href. Group 2 is the URL and group 3 is the link text. The pattern has three groups,
            // so Groups.Count is 4 and the test reduces to m.Success.
            string PATTERN = @"<a\s+href\s*=\s*(['""])(.*?)\1.*?>(.*?)<\/a>";

            bool matchFound;

            do
            {
                // Every pass searches again from the start of the rewritten string and replaces
                // the first anchor with its text. The loop ends when no anchor is left.
                Match m = Regex.Match(s, PATTERN, RegexOptions.IgnoreCase);
                matchFound = (m.Success && m.Groups.Count == 4);

                if (matchFound)
                {
                    string URI = m.Groups[2].Value;
                    string TEXT = m.Groups[3].Value;

                    // Example: 'see <a href="u">map</a>.' becomes 'see map.', and "u" is added to
                    // links.
                    string sLeftSub = s.Substring(0, m.Index);
                    string sRightSub = s.Substring(m.Index + m.Length);

                    s = sLeftSub + TEXT + sRightSub;

                    links.Add(URI);
                }

            } while (matchFound);
            
            return ((s, links));
        }

        #endregion private static (string, List<string>) ExtractHtmlLink( string s)






        public static string GetDisplayCopyrightText(string copyright)
        {
            try
            {
                string s = ExtractAnnotationMacros(copyright);
                s = ExtractHtmlLink(s).Item1;

                return (s);
            }

            catch (Exception exc)
            {
                TraceHelper.TraceAndReportError(exc, true, true);
                return (copyright);
            }
        
        }

        /// <summary>
        /// Links are taken from the raw string without macro replacement. Select is lazy, so a URL
        /// that new Uri rejects throws only when the result is enumerated.
        /// </summary>
        public static IEnumerable<Uri> GetLinks(string copyrightString)
        {
            IEnumerable<Uri> urilist = ExtractHtmlLink(copyrightString).Item2.Select(_linkUrl => new Uri(_linkUrl));

            return (urilist);
        }

        /// <summary>
        /// Returns RectangleF.Empty for empty text or when drawing fails, and otherwise returns the
        /// bounds of the outlined text in the caller's coordinates.
        /// </summary>
        public static RectangleF DrawAnnotation(
            IGraphics g,
            string copyrightString,
            ParallelogramF bounds
        )
        {
            if (string.IsNullOrEmpty(copyrightString))
                return RectangleF.Empty;




            // The shared GenericTypographic format is cloned before its alignment is changed. Far
            // and Far place the text at the bottom right of the layout rectangle.
            StringFormat sf = (StringFormat)StringFormat.GenericTypographic.Clone();
            sf.Alignment = StringAlignment.Far;
            sf.LineAlignment = StringAlignment.Far;
            sf.Trimming = StringTrimming.Word;

            // The bounds are converted to device space before ResetTransform, because drawing then
            // happens with an identity transform.
            RectangleF r = bounds.Transform(g.Transform).Bounds;

            // The em size is one tenth of DpiY. Example: 96 dpi gives 9.6, and a page-to-device
            // scale of 2 reduces it to 4.8.
            float copyrightEmSize = (float)(.1f * g.DpiY);

            float s = g.GetPageToDeviceScale();
            copyrightEmSize /= s;

            GraphicsState state = g.Save();
            g.ResetTransform();
            g.SmoothingMode = SmoothingMode.AntiAlias;

            RectangleF resultBounds = RectangleF.Empty;

            var resolution = g.GetResolutionInformation();

            g.ResetClip();

            try
            {
                // The halo pen is 40 percent of the em size wide, which makes the white border
                // around the glyphs.
                Pen p = new Pen(BriveVik.Drawing.Color.Black, copyrightEmSize * 0.4f);
                p.LineJoin = LineJoin.Round;

                string text = GetDisplayCopyrightText(copyrightString);


                RectangleF R = BriveVik.Drawing.RectangleFExtensions.Scale(r, 0.99f);

                // The text is laid out inside the device rectangle scaled by 0.99, so the
                // bottom-right aligned text does not touch the exact edge.
                IGraphicsPath gp1 = g.DrawingFactory.CreateGraphicsPath();
                FontFamily ff = new FontFamily("Segoe UI");
                gp1.AddString(
                    text,
                    ff,
                    (int)FontStyle.Regular,
                    copyrightEmSize,
                    R,
                    sf
                );

                // gp2 is cloned before Widen replaces gp1 with its outline, so the plain glyph
                // shape is still available for the black fill on top.
                IGraphicsPath gp2 = (IGraphicsPath)gp1.Clone();

                
                gp1.Widen(p);
                g.FillPath(Brushes.White, gp1);
                g.FillPath(Brushes.Black, gp2);

                // The widened path's bounds include the halo and are still in device space here.
                resultBounds = gp1.GetBounds();

                (gp1 as IDisposable)?.Dispose();
                (gp2 as IDisposable)?.Dispose();
                p.Dispose();
            }
            catch
            {
            }

            finally
            {
                // Restoring the saved state puts back the caller's transform, which the inverse
                // transform below relies on.
                g.Restore(state);
                sf.Dispose();
            }

            

            // The caller's transform is active again, so its inverse maps the device-space bounds
            // back into the caller's coordinates.
            if (!resultBounds.IsEmpty)
                resultBounds = resultBounds.TransformRect(g.Transform.Inverted());

            return resultBounds;


        }

        public static RectangleF DrawAnnotation(
            PaintArgs e,
            string copyrightString,
            WindowlessComponent wc
        )
        {
            // Printing uses the component's effective visible area, and screen drawing uses its
            // viewport. An empty area draws nothing.
            ParallelogramF visibleArea =
                e.DrawAction == DrawAction.Print
                    ? wc.GetEffectiveVisibleArea()
                    : wc.Viewport;

            if (visibleArea.IsEmpty())
                return RectangleF.Empty;

            RectangleF metersBounds = visibleArea.Bounds;

            // When the paint area is known, the area is clipped to it, so the text lands inside
            // the part actually being painted.
            RectangleF paintareaMeters = e.GetWorldPhysicalBounds().Bounds;
            if (!paintareaMeters.IsEmpty)
                metersBounds.Intersect(paintareaMeters);

            return DrawAnnotation(e.Graphics, copyrightString, new ParallelogramF(metersBounds));
        }

        /// <summary>
        /// Draws a red string with a white halo, centred on a random point inside the paint area.
        /// The font size is 0.2 inch before page scaling, and drawing errors are swallowed.
        /// </summary>
        public static void WriteDemostring(PaintArgs e, string demoString, WindowlessComponent wc)
        {
            ParallelogramF visibleArea = wc.Viewport;

            RectangleF metersBounds = visibleArea.Bounds;

            RectangleF paintareaMeters = e.GetWorldPhysicalBounds().Bounds;
            if (!paintareaMeters.IsEmpty)
                metersBounds.Intersect(paintareaMeters);

            if (string.IsNullOrEmpty(demoString))
                return;

            IGraphics g = e.Graphics;

            // The layout field comes from the paint area, which is converted to device space the
            // same way as in DrawAnnotation.
            ParallelogramF layoutField = new ParallelogramF(paintareaMeters);



            StringFormat sf = (StringFormat)StringFormat.GenericTypographic.Clone();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;

            RectangleF r = layoutField.Transform(g.Transform).Bounds;

            float copyrightEmSize = (float)(.2f * g.DpiY);

            float s = g.GetPageToDeviceScale();
            copyrightEmSize /= s;

            GraphicsState state = g.Save();
            g.ResetTransform();
            g.SmoothingMode = SmoothingMode.AntiAlias;

            var resolution = g.GetResolutionInformation();

            g.ResetClip();

            try
            {
                Pen p = new Pen(Drawing.Color.Red, copyrightEmSize * 0.4f);
                p.LineJoin = LineJoin.Round;



                IGraphicsPath gp1 = g.DrawingFactory.CreateGraphicsPath();
                // The generator is seeded with the current millisecond, so the string's position
                // changes between paints.
                Random r1 = new Random(DateTime.Now.Millisecond);
                // Each coordinate is a random fraction of the device rectangle's width or height,
                // added to its left or top edge.
                PointF demoPos = new PointF(r.Left + ((float)r1.NextDouble()) * r.Width, r.Top + ((float)r1.NextDouble()) * r.Height);
                gp1.AddString(
                    demoString,
                    new FontFamily("Arial"),
                    (int)FontStyle.Regular,
                    copyrightEmSize,
                    demoPos,
                    sf
                );

                IGraphicsPath gp2 = (IGraphicsPath)gp1.Clone();

                // As in DrawAnnotation, the widened copy is filled in white first, and the
                // unwidened clone is filled in red on top.
                gp1.Widen(p);
                g.FillPath(Brushes.White, gp1);
                g.FillPath(Brushes.Red, gp2);
            }
            catch (Exception)
            {
            }

            finally
            {
                // The caller's graphics state is restored even when drawing throws.
                g.Restore(state);
            }

            return;
        }
    }
}
