using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Graphics.TransparentImage;

namespace BriveVik.Common.Controls.Dialogs
{
    /// <summary>
    /// A <see cref="TransparentImage"/> choose dialog.
    /// </summary>
    public interface ITransparentImageDlg
    {
        /// <summary>
        /// Folder the file chooser starts in.
        /// </summary>
        string InitialDirectory { get; set; }
        /// <summary>
        /// The chosen file.
        /// </summary>
        string FileName { get; set; }

        /// <summary>
        /// A localized descpription explaining what kind of icon this is (or doesn't allow).
        /// Will be shown above the image box in the form.
        /// </summary>
        void SetLocalizedDescription(string value);

        /// <summary>
        /// The color that should be used (depending on <see cref="ColorizeMode"/>).
        /// </summary>
        Color Color { get; set; }

        /// <summary>
        /// What kind of predefined colorization should be used for the image.
        /// </summary>
        ColorizeMode ColorizeMode { get; set; }

        /// <summary>
        /// If false, this form deals with <see cref="TransparentImage"/>s that are embedded.
        /// </summary>
        bool EmbedImage { get; set; }

        /// <summary>
        /// Image currently shown and edited in the dialog.
        /// </summary>
        Image CurrentImage { get; set; }

        /// <summary>
        /// Set this value to show this value if the stored value is an empty string, and possibly stored back into the image.
        /// </summary>
        /// <remarks>
        /// Using this strregy can give you the chance to share a file name under different conditions.
        /// - Imagine a list of images, that should have a default image when the user does not specify a name for an interesting image.
        /// - The property editor form (like <see cref="TransparentImageForm"/>) uses its own instance for these images, not the default one.
        /// - The form allows you to use the same image name, but with a "transparent" file name for this case. The form then uses a filled image
        ///   instead. If this prestored "transparent" file name is set in the <see cref="FileName"/>, a colorized version will be created by the form.
        /// </remarks>
        string NullValueFileName { get; set; }

        /// <summary>
        /// File type filter passed to the file chooser.
        /// </summary>
        string Filter { get; set; }

        /// <summary>
        /// Shows the dialog modally over the given window and returns how it was closed.
        /// </summary>
        DialogResult ShowDialog(IWin32Window wnd);

        /// <summary>
        /// Decides whether two transparent images count as the same choice.
        /// </summary>
        IEqualityComparer<TransparentImage> TransparentImageEqualityComparer { get; set; }
    }
}
