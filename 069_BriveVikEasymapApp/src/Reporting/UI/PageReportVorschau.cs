/*
 * Shows one rendered page of a report generator at a time, with previous and next buttons and a
 * "Seite x von y" label. ShowPage is the only method that changes the display: it clamps the
 * index, sets the buttons and the label, renders a new bitmap and disposes the old one. It runs
 * when the generator is set, on each button click and on every resize of the picture box, so the
 * bitmap is redrawn for the current area. RenderPage borrows a page from the generator and
 * releases it on every path.
 */
using System;
using System.Windows.Forms;

using BriveVik.Common.Controls.Wizard;
using BriveVik.Drawing.Winforms;
using BriveVik.Export.ImageFormats;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;

namespace BriveVik.Easymap.App.Reporting.UI
{
    /// <summary>
    /// Preview of the pages of a report: one page at a time, drawn into the page's area, with
    /// buttons to the previous and the next page. The generator is started and ended by the
    /// caller.
    /// </summary>
    public class PageReportVorschau : WizardPage
    {
        private readonly Panel panelNavigation;
        private readonly Button btnPrevious;
        private readonly Button btnNext;
        private readonly Label lblPage;
        private readonly PictureBox pictureBoxPage;

        /// <summary>
        /// May be null; PageCount then reads 0 and no page is drawn.
        /// </summary>
        private ReportGenerator m_gen;
        private int m_pageIndex;

        public PageReportVorschau()
        {
            this.Text = "Reportvorschau";

            this.pictureBoxPage = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom, BackColor = System.Drawing.SystemColors.AppWorkspace, Name = "pictureBoxPage" };
            this.btnPrevious = new Button { Text = "<", Width = 40, Dock = DockStyle.Left, Name = "btnPrevious" };
            this.btnNext = new Button { Text = ">", Width = 40, Dock = DockStyle.Left, Name = "btnNext" };
            this.lblPage = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleLeft, Name = "lblPage" };
            this.panelNavigation = new Panel { Dock = DockStyle.Top, Height = 30, Name = "panelNavigation" };

            // WinForms docks the last added control first, so the row reads "<", ">" and then the
            // label filling the rest.
            this.panelNavigation.Controls.Add(this.lblPage);
            this.panelNavigation.Controls.Add(this.btnNext);
            this.panelNavigation.Controls.Add(this.btnPrevious);
            // For the same reason the navigation panel takes the top and the picture fills the
            // space below it.
            this.Controls.Add(this.pictureBoxPage);
            this.Controls.Add(this.panelNavigation);

            this.btnPrevious.Click += (s, e) => this.ShowPage(this.m_pageIndex - 1);
            this.btnNext.Click += (s, e) => this.ShowPage(this.m_pageIndex + 1);
            // A resize renders the page again at the new size instead of scaling the old bitmap.
            this.pictureBoxPage.SizeChanged += (s, e) => this.ShowPage(this.m_pageIndex);
        }

        /// <summary>
        /// The (started) generator of the report; setting it shows its first page.
        /// </summary>
        public ReportGenerator ReportGenerator
        {
            get { return this.m_gen; }
            set
            {
                this.m_gen = value;
                this.ShowPage(0);
            }
        }

        private int PageCount
        {
            get { return this.m_gen == null ? 0 : this.m_gen.PageCount; }
        }

        private void ShowPage(int index)
        {
            int count = this.PageCount;
            // Example: with 5 pages, index 6 becomes 4 and index -1 becomes 0. With 0 pages the
            // result is 0, and both buttons are disabled because 0 > 0 and 0 < -1 are both false.
            this.m_pageIndex = Math.Max(0, Math.Min(index, count - 1));
            this.btnPrevious.Enabled = this.m_pageIndex > 0;
            this.btnNext.Enabled = this.m_pageIndex < count - 1;
            this.lblPage.Text = count == 0 ? "" : string.Format("Seite {0} von {1}", this.m_pageIndex + 1, count);

            // The old image is disposed only after the new one has been assigned, so the picture
            // box never holds a disposed image.
            System.Drawing.Image old = this.pictureBoxPage.Image;
            this.pictureBoxPage.Image = count == 0 ? null : this.RenderPage(this.m_pageIndex);
            if (old != null)
            {
                old.Dispose();
            }
        }

        /// <summary>
        /// Draws the page into a bitmap that fits the preview area, keeping the page's aspect.
        /// </summary>
        private System.Drawing.Image RenderPage(int index)
        {
            // The minimum of 1 keeps the size positive when the picture box has no area, for
            // example while collapsed.
            int maxWidth = Math.Max(1, this.pictureBoxPage.ClientSize.Width);
            int maxHeight = Math.Max(1, this.pictureBoxPage.ClientSize.Height);

            WindowlessComponent page = this.m_gen.GetPage(index);
            try
            {
                if (page == null || page.Location == null)
                {
                    return null;
                }
                BriveVik.Drawing.RectangleF bounds = page.Location.Bounds;
                if (bounds.Width <= 0 || bounds.Height <= 0)
                {
                    return null;
                }
                // The smaller ratio lets the whole page fit while keeping its aspect. Example: a
                // 400×300 area and 200×100 page bounds give min(2, 3) = 2, which yields a 400×200
                // bitmap.
                float scale = Math.Min(maxWidth / bounds.Width, maxHeight / bounds.Height);
                using (var format = new PNGImageFormat(WinformsFactory.Default))
                {
                    format.AntiAlias = true;
                    format.Size = new BriveVik.Drawing.Size(Math.Max(1, (int)(bounds.Width * scale)), Math.Max(1, (int)(bounds.Height * scale)));
                    format.Viewport = page.Location;
                    format.Draw += (s, e) => page.Draw(new PaintArgs(e.Graphics, DrawAction.DrawNormal, e.PaintableArea));
                    BriveVik.Drawing.IImage image = format.GetAsImage();
                    System.Drawing.Image gdi = image.ToGDI();
                    // The copy in a new Bitmap is what the picture box holds and what ShowPage
                    // later disposes.
                    return gdi == null ? null : new System.Drawing.Bitmap(gdi);
                }
            }
            finally
            {
                // Runs in finally, so the page is released even when it has no usable bounds or
                // drawing throws; a null page has nothing to release.
                if (page != null)
                {
                    this.m_gen.ReleasePage(page);
                }
            }
        }
    }
}
