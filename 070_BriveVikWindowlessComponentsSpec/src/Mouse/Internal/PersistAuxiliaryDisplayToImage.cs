/*
 * Turns a path given in display pixels into a fixed EMF+ image element inside a container. The
 * path bounds are mapped into container and measurement coordinates and widened by the pen width.
 * The path is then drawn, scaled up by a constant, into a metafile. The element is made and
 * inserted either by the given element factory or by the host's component factory. Its location is
 * then set again while change events are suspended and scale adaption is switched off.
 */
using System;
using BriveVik.WindowlessComponents.Special.Properties;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.WindowlessComponents.Special.Special.Skalierung;

namespace BriveVik.WindowlessComponents.Special.Mouse.Internal
{
    /// <summary>
    /// Verhindern des Editierens von AuxiliaryDisplays durch Umwandlung in Rasterbilder.
    /// </summary>
    public class PersistAuxiliaryDisplayToImage
    {
        /// <summary>
        /// Verhindern des Editierens von AuxiliaryDisplays durch Umwandlung in Rasterbilder.
        /// </summary>
        /// <param name="gpPixel"> AuxiliaryDisplay in Pixelkoordinaten des DisplayTargets. </param>
        /// <param name="container"> Einfügen in diesen Container. </param>
        /// <param name="elementFactory"> ElementFactory</param>
        /// <returns> Das neue, eingefügte Element. </returns>
        public static WindowlessComponent AddAsImage(IGraphicsPath gpPixel, WindowlessContainer container, ElementFactory elementFactory, Color penColor, MetricFloat penWidth)
        {
            IDrawingFactory df = gpPixel.DrawingFactory;
            RectangleF b = gpPixel.GetBounds();
            // A straight horizontal or vertical stroke has bounds without height or width; half a
            // pixel on each side of it gives the ratios and the transformation below a size.
            b.Inflate(b.Width == 0 ? 0.5f : 0, b.Height == 0 ? 0.5f : 0);
            // rControl is where the image goes in the container, while rMeas is the same area in
            // the measurement target, where the pen width's unit applies.
            RectangleF rControl = b.TransformRect(container.InverseCompositeTransform);
            IMeasurementComponent measurementComponent = container.Control.MeasurementTarget;
            // The measurement target must be a WindowlessContainer, otherwise this cast throws.
            RectangleF rMeas = b.TransformRect(((WindowlessContainer)measurementComponent).InverseCompositeTransform);
            RectangleF rMeasInflated = rMeas;
            float penWidthInMeas = penWidth.ToScalar(MetricUnit.Measurement);
            // A floor of 0.01 keeps the inflated rectangle larger than rMeas even for a zero pen
            // width, so the scale factors stay above 1.
            float minPenWidthInMeas = Math.Max(penWidthInMeas, 0.01f);
            rMeasInflated.Inflate(minPenWidthInMeas, minPenWidthInMeas);
            // Example: rMeas 10 x 4 with pen width 1 inflates to 12 x 6, giving factors 1.2 and
            // 1.5.
            SizeF scaleFactor = new SizeF(rMeasInflated.Width / rMeas.Width, rMeasInflated.Height / rMeas.Height);
            RectangleF rTarget = rControl;
            // The container rectangle gets the same relative margins: with factor 1.2, a width of
            // 100 grows by 10 on each side to 120.
            rTarget.Inflate(rTarget.Width * (scaleFactor.Width - 1) * 0.5f, rTarget.Height * (scaleFactor.Height - 1) * 0.5f);
            const int scaleFactorToAssureFineDrawing = 1000;
            IMetafile img = df.CreateMetafile(EmfType.EmfPlusOnly);
            using (IGraphics g = img.CreateGraphics())
            {
                g.PageUnit = GraphicsUnit.Pixel;
                RectangleF rSource = new RectangleF(0, 0, rMeasInflated.Width * scaleFactorToAssureFineDrawing, rMeasInflated.Height * scaleFactorToAssureFineDrawing);
                ResolutionInformation resolutionInfo = g.GetResolutionInformation();
                RectangleF rBase = new RectangleF(0, 0, rSource.Width, rSource.Height);
                // wir wollen ein den Rahmen komplett ausfüllendes Bild
                RectangleF rInset = new RectangleF(0, 0, rBase.Width / scaleFactor.Width, rBase.Height / scaleFactor.Height);
                // Centring the inset leaves equal margins on all sides for the stroke's half width
                // and round caps.
                rInset.X = (rBase.Width - rInset.Width) / 2;
                rInset.Y = (rBase.Height - rInset.Height) / 2;
                using (Pen transparentPen = new Pen(Color.Transparent, 0))
                {
                    // The invisible rectangle makes the drawing cover the whole rBase area,
                    // margins included, even where the path draws nothing.
                    g.DrawRectangle(transparentPen, rBase);
                }
                Matrix matrix = RectangleFExtensions.GetTransformation(b, rInset);
                g.Transform = matrix;
                // Elements[0] is the matrix's x scale, so after the transform the stroke is the
                // pen width in measurement units times 1000; the y scale is not considered.
                float penWidthAfterTransform = penWidthInMeas * scaleFactorToAssureFineDrawing / matrix.Elements[0];
                using (Pen p = new Pen(ImageElement.DefaultColorFrom, penWidthAfterTransform))
                {
                    p.SetLineCap(LineCap.Round, LineCap.Round, DashCap.Round);
                    g.DrawPath(p, gpPixel);
                }
            }
            
            // Make pic
            WindowlessComponentFactory f = container.Control.Factory;
            ImageElement ip = null;
            if (elementFactory == null)
            {
                ip = (ImageElement)f.Create(typeof (ImageElement));
            }
            else
            {
               ip= (ImageElement)elementFactory.Create(f);
            }
            ip.Img = img;
            ip.ColorTo = penColor;
            ip.Location = new ParallelogramF(rTarget);
            // Insertion takes the same route as creation, through the given element factory or
            // else the container's Items.
            if (elementFactory == null)
            {
                container.Items.Add(ip);
            }
            else
            {
                elementFactory.Insert(ip,container);
            }
            
            ip.SuspendChangedEvent();

            DefaultScaleController sc = ip.CustomSignatureScalingController as DefaultScaleController;
            if (sc != null)
            {
                // Only a DefaultScaleController is changed; any other scaling controller keeps its
                // weight.
                sc.SignatureScaleAdaptionWeight = 0;
            }
            
            // Erst jetzt die Koordinaten korrekt einstellen
            ip.Location = new ParallelogramF(rTarget);
            // Fixing the location after the final placement keeps the rendered image where rTarget
            // puts it.
            ip.LocationFixed = true;
            
            ip.ResumeChangedEvent();
            return ip;
        }
    }
}
