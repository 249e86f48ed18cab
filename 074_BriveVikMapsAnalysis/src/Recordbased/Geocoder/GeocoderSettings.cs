using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Maps.Analysis.Recordbased.Geocoder.UI;

namespace BriveVik.Maps.Analysis.Recordbased.Geocoder {
    /// <summary>
    /// Edits the geocoder of an analysis: hosts a <see cref="GeocoderChooser"/> that fills the
    /// control and passes its geocoder and its GeocoderChanged event on.
    /// </summary>
    public class GeocoderSettings : UserControl {
        private readonly GeocoderChooser m_chooser;

        public GeocoderSettings() {
            m_chooser = new GeocoderChooser();
            m_chooser.Dock = DockStyle.Fill;
            m_chooser.Name = "geocoderChooser";
            m_chooser.GeocoderChanged += chooser_GeocoderChanged;
            Controls.Add(m_chooser);
        }

        /// <summary>
        /// The geocoder set up in the chooser; a LatLonGeocoder or MapObjectGeocoder assigned here
        /// selects the matching page.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public IGeocoder2 Geocoder {
            get { return m_chooser.Geocoder; }
            set { m_chooser.Geocoder = value; }
        }

        /// <summary>
        /// False keeps the type of the geocoder; only its settings can be changed.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public bool AllowChangeGeocoderType {
            get { return m_chooser.AllowChangeGeocoderType; }
            set { m_chooser.AllowChangeGeocoderType = value; }
        }

        /// <summary>
        /// The chooser itself: its table, map and the lists it offers (Available...Requested).
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public GeocoderChooser Chooser {
            get { return m_chooser; }
        }

        public event EventHandler GeocoderChanged;

        /// <summary>
        /// The sender becomes this control rather than the chooser.
        /// </summary>
        private void chooser_GeocoderChanged(object sender, EventArgs e) {
            GeocoderChanged?.Invoke(this, e);
        }

        /// <summary>
        /// While true the control is not scaled; derived controls decide it.
        /// </summary>
        protected virtual bool IsScalingSuspended() {
            return false;
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified) {
            if (IsScalingSuspended()) {
                return;
            }
            base.ScaleControl(factor, specified);
        }
    }
}
