/*
 * Provides three property-grid editors for TransparentImage values. TransparentImageEditor shows a
 * dialog produced by the static TransparentImageDlgCreator and builds a new TransparentImage from
 * the dialog's result. It paints its preview by rendering into an offscreen bitmap that is then
 * scaled into the cell. TransparentImageDropDownEditor hosts a TransparentImagePicker in a
 * drop-down and borrows that preview painting. TransparentImageFlexiEditor picks one of the two
 * when it is constructed, based on the recently-used count, and forwards every call to it. Both
 * editing paths update GlobalImageCache the same way: if the file exists on disk the cached entry
 * is removed, and otherwise the image is stored under its file name.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.IO;
using BriveVik.Common.Logging;
using static BriveVik.Common.Resources;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.TypeEditors
{
    public class TransparentImageEditor : UITypeEditor
    {
        /// <summary>
        /// The creator must be assigned before the editor can edit anything; GetEditStyle and
        /// EditValue both check it.
        /// </summary>
        public delegate ITransparentImageDlg TransparentImageDlgCreatorDelegate();
        /// <summary>
        /// When run inside an editor, we can not use the dialog itself.
        /// Instead, we have to create a new instance that is not for the ITypeConverterContext.
        /// </summary>
        public static TransparentImageDlgCreatorDelegate TransparentImageDlgCreator = null;

        /// <summary>
        /// This name is combined with the symbol path and handed to the dialog as
        /// NullValueFileName.
        /// </summary>
        private string NullValueFileName { get; } = "Kreis.emf";

        /// <summary>
        /// Specifies string for the LTOpen dialog to filter for graphics.
        /// </summary>
        public static string DefaultImageFormatFilter { get; set; } =
            BriveVik.Common.Controls.Properties.Resources.ImageFormats;

        public TransparentImageEditor()
        {
        }

        /// <summary>
        /// EditValue should be used style but in some situation, we need a modal dialog. In that
        /// case, we have to specify that EditStyle is modal which of course means that EditValue is
        /// run as modal.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Returning None when no creator is set keeps the grid from calling EditValue, which
            // would throw in that case.
            if (TransparentImageDlgCreator == null) return UITypeEditorEditStyle.None;

            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Show the transparent image editor.
        /// </summary>
        public override Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value)
        {
            // If the service is missing, edSvc is null and so is the owner window passed to
            // ShowDialog.
            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

            if (TransparentImageDlgCreator == null)
                throw new NotSupportedException("Missing editor dialog");

            // Show the editor dialog
            ITransparentImageDlg dlg = TransparentImageDlgCreator();

            // Any value that is not a TransparentImage, null included, takes the defaults branch
            // below.
            TransparentImage value2 = value as TransparentImage;

            {
                dlg.Filter = DefaultImageFormatFilter;

                // Choose path/file.
                if (value2 != null)
                {
                    dlg.InitialDirectory = GarlaRio.CommonPaths.SymbolPath;
                    dlg.FileName = value2.FileName;
                    if (value2.LocalizedDescription != null)
                        dlg.SetLocalizedDescription(value2.LocalizedDescription);

                    // Color 
                    dlg.Color = value2.TransparencyColor.ToGDI();
                    dlg.ColorizeMode = value2.ColorizeMode;
                    dlg.EmbedImage = value2.EmbedPicture;

                    // Included file
                    dlg.CurrentImage = ((WFImage)GlobalImageCache.GetImage(value2.FileName)).Image;
                }
                else
                {
                    dlg.InitialDirectory = GarlaRio.CommonPaths.SymbolPath;
                    dlg.Color = System.Drawing.Color.Pink;
                    dlg.ColorizeMode = ColorizeMode.Full;
                    dlg.EmbedImage = false;
                }
                dlg.NullValueFileName = Path.Combine(GarlaRio.CommonPaths.SymbolPath, NullValueFileName);
            }
            IWin32Window wnd = edSvc as IWin32Window;

            // Only Cancel returns the original value; every other dialog result goes on to build a
            // new one.
            if (dlg.ShowDialog(wnd) == DialogResult.Cancel)
                return value;

            // An empty file name clears the property.
            if (string.IsNullOrEmpty(dlg.FileName))
                return null;

            // OK was clicked, create a new value.
            value2 = new TransparentImage();
            // Only the colour, file name, colorize mode and embed flag are taken from the dialog
            // into the fresh instance.
            value2.TransparencyColor = dlg.Color.FromGDI();
            value2.FileName = dlg.FileName;
            value2.ColorizeMode = dlg.ColorizeMode;
            value2.EmbedPicture = dlg.EmbedImage;
            // If the file exists, any cached copy is dropped. Otherwise the dialog's CurrentImage
            // is cached under that name.
            if (FileHelper.Exists(value2.FileName))
                GlobalImageCache.RemoveImage(value2.FileName);
            else
                GlobalImageCache.PutImage(value2.FileName, dlg.CurrentImage.FromGDI());

            return value2;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// This colour is passed to DrawImages for the preview; subclasses may override it.
        /// </summary>
        protected virtual System.Drawing.Color GetColor()
        {
            return System.Drawing.Color.Gray;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            base.PaintValue(e);

            // imgcoll may be null here; it is passed on to DrawImages as is.
            TransparentImage imgcoll = e.Value as TransparentImage;

            BriveVik.Drawing.Rectangle bounds = e.Bounds.FromGDI();
            // The offscreen bitmap is 1.5 times the cell size, using integer arithmetic: 20x16
            // becomes 30x24. A non-positive size paints nothing.
            BriveVik.Drawing.Rectangle imageRect = bounds.ToRectangleF().Ceiling();
            imageRect.Width = imageRect.Width * 3 / 2;
            imageRect.Height = imageRect.Height * 3 / 2;
            if (imageRect.Width <= 0 || imageRect.Height <= 0)
                return;

            WFGraphics g = new WFGraphics(e.Graphics);

            BriveVik.Drawing.RectangleF dRect = e.Bounds.FromGDI().ToRectangleF();
            BriveVik.Drawing.Drawing2D.SmoothingMode oldSmoothingMode = g.SmoothingMode;
            BriveVik.Drawing.IBitmap image = WinformsFactory.Default.CreateBitmap(imageRect.Width, imageRect.Height);
            // The drawing area is 1.4 times the cell size and centred on its own centre. For 20x16
            // it is 28x22.4, centred at (14, 11.2), inside the 30x24 bitmap.
            BriveVik.Drawing.RectangleF paintRect = new BriveVik.Drawing.RectangleF(0, 0, dRect.Width * 1.4f, dRect.Height * 1.4f);
            BriveVik.Drawing.IGraphics g2 = WinformsFactory.Default.CreateGraphics(image);

            try
            {
                // Any exception during drawing is swallowed, and whatever reached the bitmap is
                // still drawn below.
                TransparentImage.DrawImages(imgcoll, new TransparentImageDrawArgs(
                    g2,
                    paintRect.Size,
                    paintRect.GetCenter(),
                    GetColor().FromGDI(),
                    false));
            }
            catch
            {
            }

            g2.Dispose();

            g.SmoothingMode = (BriveVik.Drawing.Drawing2D.SmoothingMode)System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            // The larger bitmap is scaled down into the cell with anti-aliasing, and the previous
            // mode is restored afterwards.
            g.DrawImage(image, bounds);
            g.SmoothingMode = oldSmoothingMode;
            image.Dispose();
        }
    }

    public class TransparentImageDropDownEditor : UITypeEditor
    {
        /// <summary>
        /// Kept in a field so DropDown_ImageSelected can close the drop-down; it is replaced on
        /// each EditValue call.
        /// </summary>
        private IWindowsFormsEditorService m_edSvc;

        private string NullValueFileName { get; } = "Kreis.emf";

        public TransparentImageDropDownEditor()
        {
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value)
        {
            m_edSvc = (IWindowsFormsEditorService)provider.GetService(
                typeof(IWindowsFormsEditorService));
            // Unlike the dialog editor, a missing service returns the value unchanged.
            if (m_edSvc == null)
                return value;

            TransparentImagePicker img = new TransparentImagePicker();
            img.EditServiceProvider = provider;
            TransparentImage value2 = value as TransparentImage;
            img.TransparentImage = value2;

            System.Drawing.Size ds = new System.Drawing.Size();
            // The preferred size is asked for with width 0 and height 50, and then the width is
            // replaced by the label width from the editor service.
            ds = img.GetPreferredSize(new System.Drawing.Size(ds.Width, 50));
            ds.Width = TypeEditors.Helper.EditorServiceHelper.GetLabelWidth(m_edSvc, ds.Width);
            ds.Height = ds.Height;
            img.Size = ds;

            // Picking an image closes the drop-down, which ends the blocking DropDownControl call.
            img.ImageSelected += new EventHandler(this.DropDown_ImageSelected);
            m_edSvc.DropDownControl(img);

            // Whatever the picker holds after closing becomes the result, and null clears the
            // property.
            value2 = img.TransparentImage;
            if (value2 == null)
                return value2;

            // The same cache rule as the dialog editor applies, but the picker image's GetImage is
            // cached.
            if (BriveVik.Common.IO.FileHelper.Exists(value2.FileName))
                GlobalImageCache.RemoveImage(value2.FileName);
            else
                GlobalImageCache.PutImage(value2.FileName, value2.GetImage);

            return value2;
        }

        void DropDown_ImageSelected(object sender, EventArgs e)
        {
            if (m_edSvc == null)
                return;

            m_edSvc.CloseDropDown();
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            // A new TransparentImageEditor is created for each paint so that both editors draw
            // identical previews.
            TransparentImageEditor ei = new TransparentImageEditor();
            ei.PaintValue(e);
        }
    }

    /// <summary>
    /// Editor for transparency images. Either as a tiny dropdown editor (large icons) or as a
    /// larger usercontrol. Show only if there are more than 10 recentely used icons indicating that
    /// the user creates large ones as well.
    /// </summary>
    public class TransparentImageFlexiEditor : UITypeEditor
    {
        /// <summary>
        /// Chosen once in the constructor; later changes to the recently-used list do not switch
        /// editors.
        /// </summary>
        public UITypeEditor InnerEditor { get; private set; }

        /// <summary>
        /// The constructor decides wether to use the new editor or the old one based on the
        /// recently used items list. If there are many recently used items, the new editor is
        /// probably not appropriate for the application.
        /// </summary>
        public TransparentImageFlexiEditor()
        {
            // With 11 or more recently used entries the drop-down editor is used; with 10 or
            // fewer, the dialog editor is used.
            if (TransparentImageMruList.Instance.Count > 10)
                InnerEditor = new TransparentImageDropDownEditor();
            else
                InnerEditor = new TransparentImageEditor();
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Every override forwards to InnerEditor, so edit style, editing and painting all
            // match the chosen editor.
            return InnerEditor.GetEditStyle(context);
        }

        public override Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value)
        {
            return InnerEditor.EditValue(context, provider, value);
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return InnerEditor.GetPaintValueSupported(context);
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            InnerEditor.PaintValue(e);
        }
    }
}
