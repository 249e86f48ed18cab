/*
 * Paints a preview of an image named by a string, either a local file path or an absolute URL.
 * URLs are fetched through DownloadCache: while the download is still running, a placeholder
 * bitmap from the resources is drawn and painting ends; once it has finished, the cached file is
 * drawn like a local file. Every failure ends painting without an error.
 */
using System;
using System.ComponentModel;
using BriveVik.Drawing.Design;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Common.Web;
using System.IO;

namespace BriveVik.Common.TypeEditors
{
    public class ImageSourceEditor : LTTypeEditor
    {
        public ImageSourceEditor()
        { }

        /// <summary>
        /// Wie üblich malen wir »nur das Bild« (ohne Caption)
        /// </summary>
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Malen des Paint-Values in Designger-Einstellungen und anderen Controls
        /// </summary>
        public override void PaintValue(PaintValueEventArgs e)
        {
            base.PaintValue(e);

            // A value that isn't a string paints only what the base drew.
            string? imagePath = e.Value as string;

            if (imagePath == null)
                return;

            if (Uri.IsWellFormedUriString(imagePath, UriKind.Absolute))
            {
                // PaintValue darf nicht blockieren, also asynchron
                DownloadCacheArgs args = new DownloadCacheArgs
                {
                    ThrowOn404 = false
                };

                string url = imagePath;
                imagePath = null;

                try
                {
                    // The task is only checked, never awaited, so painting never waits; while it
                    // is pending, only the placeholder fills the bounds.
                    var task = DownloadCache.Instance.DownloadAsync(url, args);
                    if (!task.IsCompleted)
                    {
                        var sanduhr = XamlImageCache.Instance.GetBitmap("Sanduhr", Graphics.Properties.Resources.downloading_image, e.Bounds.Size, e.Context.BackColor());
                        e.Graphics.DrawImage(sanduhr, e.Bounds);
                        return;
                    }

                    imagePath = task.Result.Filename;
                }
                catch
                {
                    // Any exception from starting the download or from reading the result of a
                    // finished task skips painting.
                    return;
                }
            }


            // else: Lokales Bild
            try
            {
                // File.Exists returns false for a null or invalid path instead of throwing, so a
                // missing file paints nothing.
                if (!File.Exists(imagePath))
                    return;

                // Stream and image are disposed right after drawing; read or decode errors are
                // swallowed by the empty catch.
                using (FileStream imgStream = File.OpenRead(imagePath))
                using (IImage img = e.Graphics.DrawingFactory.CreateImage(imgStream))
                    e.Graphics.DrawImage(img, e.Bounds);
            }
            catch
            {
            }
        }
    }
}
