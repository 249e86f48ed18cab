/*
 * Paints a TransparentImage value inside the value box and offers no edit UI. It shrinks the box
 * for a border and takes the border and background color from GetColor. A fore color other than
 * black is passed on as the line style. An image that isn't loaded yet from a non-local file shows
 * a placeholder bitmap; every other image is drawn by TransparentImage.DrawImages.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.IO;
using BriveVik.Drawing.Design;
using BriveVik.Drawing;
using System.Collections.Generic;

namespace BriveVik.Common.TypeEditors
{
    public class TransparentImageEditor : LTTypeEditor
    {
        public TransparentImageEditor() : base()
        { }

        public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return LTTypeEditorEditStyle.None;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        protected virtual Color GetColor(ITypeDescriptorContext context)
        {
            return context.FormFillColor();
        }

        /// <summary>
        /// Null unless set; painting here never reads it.
        /// </summary>
        public IEqualityComparer<Graphics.TransparentImage.TransparentImage?>? TransparentImageEqualityComparer { get; set; } = null;

        public override void PaintValue(PaintValueEventArgs e)
        {
            base.PaintValue(e);

            Graphics.TransparentImage.TransparentImage? selectedTransparentImage = e.Value as Graphics.TransparentImage.TransparentImage;
            if (selectedTransparentImage == null)
                return;

            // Raum lassen für den Rand
            Rectangle bounds = e.Bounds;
            // Shrinks each side by one pixel: a 32x16 box becomes 30x14 with the same center.
            bounds.Inflate(-1, -1);

            // Graphische Einstellungen für das Wiedergeben des Bildes

            TransparentImageDrawArgs drawArgs = new TransparentImageDrawArgs(
                e.Graphics,
                bounds.Size,
                bounds.GetCenter(),
                GetColor(context: e?.Context)); // Umrandung/Hintergrundfarbe

            // Falls back to black when there is no context or no fore color.
            Color mainColor = e?.Context?.ForeColor(Color.Black) ?? Color.Black;
            Pen? tempPen = null;
            // With black, no pen is set and DrawImages keeps its own line style.
            if (mainColor != Color.Black)
            {
                // Farbe übergeben
                tempPen = new Pen(mainColor, 0);
                drawArgs.LineStyle = tempPen;
            }


            // Malen

            if (selectedTransparentImage.GetImage == null && !UrlPath.IsLocal(selectedTransparentImage.FileName))
            {
                // Image ist noch in Arbeit!
                IBitmap sanduhr = XamlImageCache.Instance.GetBitmap(
                      "Sanduhr",
                      Graphics.Properties.Resources.downloading_image,
                      e.Bounds.Size,
                      e.Context .BackColor());

                // The placeholder fills the full e.Bounds, not the shrunk bounds.
                e.Graphics.DrawImage(sanduhr, e.Bounds);
            }
            else
            {
                Graphics.TransparentImage.TransparentImage.DrawImages(selectedTransparentImage, drawArgs);
            }

            // The pen lives only for this call, so drawArgs must not be used after it is disposed.
            tempPen?.Dispose();
            return;
        }
    }
}
