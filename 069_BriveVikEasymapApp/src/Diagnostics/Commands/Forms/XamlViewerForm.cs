using System;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Easymap.App.Diagnostics.Commands.Forms
{
    /// <summary>
    /// Diagnostic window: shows a XAML image definition as text and as the rendered image; the
    /// image follows the edits of the text.
    /// </summary>
    internal class XamlViewerForm : Form
    {
        private readonly TextBox m_text;
        private readonly PictureBox m_picture;
        private readonly SplitContainer m_split;

        public XamlViewerForm()
        {
            Text = "Xaml-Viewer";
            Size = new Size(800, 500);
            StartPosition = FormStartPosition.CenterParent;

            m_split = new SplitContainer { Dock = DockStyle.Fill };
            m_text = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = false, Font = new Font(FontFamily.GenericMonospace, 9f) };
            m_picture = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.CenterImage, BackColor = SystemColors.Window };
            m_split.Panel1.Controls.Add(m_text);
            m_split.Panel2.Controls.Add(m_picture);
            Controls.Add(m_split);

            m_text.TextChanged += (s, e) => RenderXaml();
            m_picture.SizeChanged += (s, e) => RenderXaml();
        }

        /// <summary>
        /// The XAML definition shown.
        /// </summary>
        public string XamlDef
        {
            get { return m_text.Text; }
            set { m_text.Text = value ?? string.Empty; }
        }

        private void RenderXaml()
        {
            Image old = m_picture.Image;
            m_picture.Image = null;
            old?.Dispose();
            if (string.IsNullOrWhiteSpace(m_text.Text) || m_picture.Width <= 0 || m_picture.Height <= 0)
                return;
            try
            {
                int size = Math.Max(1, Math.Min(m_picture.Width, m_picture.Height));
                using (XamlImage image = new XamlImage(m_text.Text))
                {
                    m_picture.Image = image.GetBitmap(new BriveVik.Drawing.Size(size, size), false).ToGDI();
                }
            }
            catch (Exception ex)
            {
                // Text that is not (yet) valid XAML shows no image.
                ex.TraceError(false);
            }
        }
    }
}
