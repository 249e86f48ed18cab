/*
 * Creates image elements and lets the user pick a picture before the element is returned. Create
 * first builds the element through the base factory. Unless an image is already set or browsing is
 * off, it then shows a URL dialog when Shift is held, or a thumbnail browser otherwise. SetFile
 * checks the file against the size warning and test-loads it before storing the path, and any
 * refusal makes Create return null. The static s_lastFolder opens the browser and also drives
 * ShouldResetImageSize in Mixed mode.
 */
using BriveVik.Common;
using BriveVik.Common.Configuration;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Graphics;
using BriveVik.Common.IO;
using BriveVik.Common.Logging;
using BriveVik.Common.UIElements;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using Keys = System.Windows.Forms.Keys;
using GarlaRio = BriveVik.Common.GarlaRio;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents
{
    [Browsable(true)]
    public class ImageFactory : EMElementFactory<EMImageElement, ImageElementControlUI>
    {
        /// <summary>
        /// Static, so it is shared by every ImageFactory; null until the first browse, when Create
        /// seeds it with the symbol path.
        /// </summary>
        public static string s_lastFolder;

        [DefaultValue(true)]
        public bool BrowseForImage { get; set; } = true;

        /// <summary>
        /// Returns false when the user declines a large file or the file can't be made local or
        /// loaded; only on true is ImageSource set, and it gets the given filename, not the local
        /// copy's path.
        /// </summary>
        private bool SetFile(EMImageElement image, string filename)
        {

            if (!string.IsNullOrEmpty(filename))
            {
                bool warnSize = false;
                try
                {
                    // Exceptions suppress dialog
                    System.IO.FileInfo fileInfo = new System.IO.FileInfo(filename);
                    // The KB setting is multiplied by 1024L so the product is a long; e.g. 500
                    // gives 512000 bytes, and a 512001-byte file triggers the warning.
                    warnSize = fileInfo.Length > GlobalSettings.Current.WarnIfImageLargerThanKB * 1024L;
                }
                catch (Exception ex)
                {
                    // On failure warnSize stays false, and the load attempt below decides whether
                    // the file is usable.
                    TraceHelper.TraceAndReportError(ex);
                }
                if (warnSize)
                {
                    string text = string.Format(Factories_WindowlessComponents_Resources.WarnImageToLarge, GlobalSettings.Current.WarnIfImageLargerThanKB);
                    if (MessageBox.Show(Document.Form, text, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    {
                        return false;
                    }
                }
            }
            try
            {
                string localFile = FileManager.Instance.EnsureLocalFile(filename, Document?.GetService<IWindow>(), Document?.GetService<Common.Interfaces.IProgress>());
                // Creating and at once disposing the image is a test load: an undecodable file
                // throws here and never reaches the element.
                WinformsFactory.Default.CreateImage(localFile).Dispose();
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(Document.Form.ToIWindow(), ex);
                return false;
            }
            image.ImageSource = filename;
            return true;
        }

        /// <summary>
        /// Setting values other than the three handled ones give false.
        /// </summary>
        private bool ShouldResetImageSize()
        {
            if (GlobalSettings.Current.InitialImageSize == GlobalSettings.InitialImageSizeOptions.AlwaysUseEmDefinedSize)
            {
                return false;
            }
            else if (GlobalSettings.Current.InitialImageSize == GlobalSettings.InitialImageSizeOptions.AlwaysUseOptimalSize)
            {
                return true;
            }
            else if (GlobalSettings.Current.InitialImageSize == GlobalSettings.InitialImageSizeOptions.Mixed)
            {
                // Images from below the symbol path keep their defined size and all others are
                // reset; a null or empty s_lastFolder also means reset.
                bool isSymbol = !string.IsNullOrEmpty(s_lastFolder) && s_lastFolder.StartsWith(GarlaRio.CommonPaths.SymbolPath);
                return !isSymbol;
            }
            return false;
        }

        protected override void InitWithAppDefaults(WindowlessComponent wc)
        {
            base.InitWithAppDefaults(wc);

            EMImageElement image = (EMImageElement)wc;
            image.EmbedImage = GlobalSettings.Current.EmbedImages;

            if (ShouldResetImageSize())
            {
                // AssertCompleted expects the command's task to be finished already, so the sizing
                // is applied before this method returns.
                image.Commands["ResetImageSize"].ExecuteAsync(wc.Control as IWin32Window, false).AssertCompleted();
            }
        }

        public override object Create(WindowlessComponentFactory factory)
        {
            EMImageElement image = (EMImageElement)base.Create(factory);

            // If image is not set programmatically:
            if (image.Img == null && BrowseForImage)
            {

                // Provide the old "insert from file" dialog, if SHIFT is pressed:
                if (Control.ModifierKeys == Keys.Shift)
                {
                    // The Shift check is an exact match, so other held modifiers skip this dialog.
                    // OK goes straight to SetFile without updating s_lastFolder, Cancel aborts,
                    // and any other result falls through to the thumbnail browser.
                    using (UrlOpenDialog dialog = new UrlOpenDialog())
                    {
                        dialog.URL = image.ImageSource;
                        DialogResult result = dialog.ShowDialog(Document.Form);
                        if (result == DialogResult.OK)
                        {
                            if (!SetFile(image, dialog.URL))
                            {
                                return null;
                            }
                            return image;
                        }
                        else if (result == DialogResult.Cancel)
                        {
                            return null;
                        }
                    }
                }

                if (s_lastFolder == null)
                {
                    s_lastFolder = GarlaRio.CommonPaths.SymbolPath;
                }
                using (ThumbnailBrowser tb =
                    new ThumbnailBrowser())
                {

                    tb.Folder = s_lastFolder;
                    if (GlobalConfig.DebugFeatures)
                    {
                        tb.Filter = Properties.Resources.OpenImageFilterLTIntern;
                    }
                    else
                    {
                        tb.Filter = Properties.Resources.OpenImageFilter;
                    }

                    tb.Text = Factories_WindowlessComponents_Resources.GrafikEinfuegen;

                    tb.Title = tb.Text;
                    tb.UsePageCaptionAsTitle = false;

                    DialogResult result;
                    result = tb.ShowDialog(this.Document.Form);

                    if (result == DialogResult.OK)
                    {
                        string filename = tb.SelectedFile;
                        // SetFile runs EnsureLocalFile again on this already local path.
                        filename = FileManager.Instance.EnsureLocalFile(filename, this.Document.Form, this.Document.GetService<Common.Interfaces.IProgress>());
                        if (!SetFile(image, filename))
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return null;
                    }
                    // Reached only after a successful pick, so a cancelled or rejected choice
                    // keeps the old folder.
                    s_lastFolder = tb.Folder;
                }
            }
            return image;
        }

        protected override IImage InternalGetIcon(IconProviderArgs args)
        {
            return ImageElement.GetStaticIcon(args);
        }
    }
}
