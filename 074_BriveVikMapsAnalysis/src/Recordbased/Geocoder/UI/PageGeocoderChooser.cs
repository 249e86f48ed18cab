/*
 * Wizard page that hosts a GeocoderChooser filling the whole page. It exposes the chooser to the
 * wizard through a property.
 */
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Maps.Analysis.Common.UI;

namespace BriveVik.Maps.Analysis.Recordbased.Geocoder.UI
{
    public partial class PageGeocoderChooser : WizardPage
    {
        public PageGeocoderChooser()
        {
            InitializeComponent();

            // The page's minimum size is the chooser's minimum plus the page's margin around it.
            // Both are 641x532 here, so the margin is zero and the page minimum equals the chooser
            // minimum.
            var w = this.GeocoderChooser.MinimumSize.Width + this.Width - this.GeocoderChooser.Width;
            var h = this.GeocoderChooser.MinimumSize.Height + this.Height - this.GeocoderChooser.Height;
            this.MinimumSize = new System.Drawing.Size(w, h);

            ApplyAutoScaleModeFont(typeof(PageGeocoderChooser));
        }

        protected override AutoScaleMode DefaultAutoScaleMode
        {
            get
            {
                return AutoScaleMode.Inherit;
            }
        }

        public GeocoderChooser GeocoderChooser
        {
            get { return this.geocoderChooser1; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
