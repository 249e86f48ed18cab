/*
 * Draws each combo box entry itself, putting the image stored at the same index in Images before
 * the entry's text, or only the text when there is no image for it. Every entry is measured 36
 * pixels tall and as wide as the drop-down.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.PrintDialogs {
    public class ImageComboBox : Boxes.ComboBoxPlus {
        public ImageComboBox() {
            m_images = new List<Image>();
            m_imageSize = new Size(15, 15);

            InitializeComponent();
        }

        private void InitializeComponent() {

            // this
            SuspendLayout();
            DrawMode = DrawMode.OwnerDrawVariable;
            DrawItem += ImageComboBox_DrawItem;
            MeasureItem += ImageComboBox_MeasureItem;
            ResumeLayout(false);
        }

        public Size ImageSize { get => m_imageSize; set => m_imageSize = value; }

        public List<Image> Images { get => m_images; }


        private void ImageComboBox_DrawItem(object sender, DrawItemEventArgs e) {
            e.DrawBackground();
            e.DrawFocusRectangle();

            int itemIndex = e.Index;
            Graphics g = e.Graphics;
            Rectangle bounds = e.Bounds;

            // Rows taller than the control lose their top 2 pixels, so the bottom edge stays in
            // place.
            if(bounds.Height > Height) {
                bounds.Height = bounds.Height - 2;
                bounds.Y = bounds.Y + 2;
            }

            // The brush is disposed once the following try block finishes.
            using (SolidBrush brush = new SolidBrush(e.ForeColor))

            try {
                if(itemIndex >= m_images.Count || m_images[itemIndex] == null) {
                    g.DrawString(Items[itemIndex].ToString(), e.Font, brush, bounds.Left, bounds.Top);
                } else {
                    // The image is scaled to the row height and keeps its aspect ratio, with
                    // integer division: a 30x20 image in a 34-pixel row is drawn 51 pixels wide.
                    int imageWidth = bounds.Height * m_images[itemIndex].Width / m_images[itemIndex].Height;

                    // Image
                    g.DrawImage(m_images[itemIndex], bounds.Left, bounds.Top, imageWidth, bounds.Height);

                    // Text
                    g.DrawString(Items[itemIndex].ToString(), e.Font, brush, bounds.Left + imageWidth, bounds.Top + (int)((bounds.Height - e.Font.Size - 1) / 2));
                }
            }
            catch { }
        }


        private void ImageComboBox_MeasureItem(object sender, MeasureItemEventArgs e) {
            e.ItemHeight = 36;
            e.ItemWidth = DropDownWidth;
        }
    }
}
