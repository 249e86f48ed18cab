/*
 * Asks the user for the coordinate system of an image whose coordinates are given without one. The
 * caller sets SampleCoordinates and MapGeographicCoordinates before showing the dialog. OnLoad
 * then lists the public predefined spatial references, putting first those that map the centre of
 * the sample rectangle into the map rectangle, and preselects the first entry. After the dialog
 * closes, ProjectionSettings turns the list selection back into a spatial reference.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Projection;
using RectangleF = BriveVik.Drawing.RectangleF;
using PointF = BriveVik.Drawing.PointF;

namespace BriveVik.WindowlessComponents.Special.GeoTiff.Dialogs
{
    /// <summary>
    /// Fragt das Koordinatensystem eines Bildes ab, dessen Datei keines angibt. Koordinatensysteme,
    /// in denen die Bildkoordinaten in den Kartenausschnitt fallen, stehen vorn und sind vorgewählt.
    /// </summary>
    public class DlgRequestProjection : Form
    {
        private readonly Label m_label;
        private readonly ListBox m_list;
        /// <summary>
        /// Kept in the same order as m_list's items, so list index i always names m_projections[i].
        /// </summary>
        private List<SpatialReference> m_projections = new List<SpatialReference>();
        private RectangleF m_sampleCoordinates;
        private RectangleF m_mapGeographicCoordinates;

        public DlgRequestProjection()
        {
            Text = "Koordinatensystem des Bildes";
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(420, 320);

            m_label = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 48, Padding = new Padding(4) };
            m_list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            // A double click closes the dialog with OK only when an entry is selected, so
            // ProjectionSettings is not null after that route.
            m_list.DoubleClick += (s, e) => { if (m_list.SelectedIndex >= 0) DialogResult = DialogResult.OK; };

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Padding = new Padding(4) };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);

            // m_list is added first, so it is docked last and fills whatever space the label and
            // the button panel leave.
            Controls.Add(m_list);
            Controls.Add(m_label);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>Bildkoordinaten (in dem gesuchten Koordinatensystem).</summary>
        public RectangleF SampleCoordinates
        {
            get { return m_sampleCoordinates; }
            set { m_sampleCoordinates = value; }
        }

        /// <summary>Kartenausschnitt in Länge/Breite WGS84; leer, wenn unbekannt.</summary>
        public RectangleF MapGeographicCoordinates
        {
            get { return m_mapGeographicCoordinates; }
            set { m_mapGeographicCoordinates = value; }
        }

        /// <summary>Das gewählte Koordinatensystem; null ohne Auswahl.</summary>
        public SpatialReference ProjectionSettings
        {
            // Relies on m_projections matching the list items index for index; with no selection
            // the result is null.
            get { return m_list.SelectedIndex >= 0 ? m_projections[m_list.SelectedIndex] : null; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            m_label.Text = string.Format(CultureInfo.CurrentCulture,
                "Die Datei gibt kein Koordinatensystem an. Bildkoordinaten: {0:0.###}, {1:0.###} bis {2:0.###}, {3:0.###}",
                m_sampleCoordinates.Left, m_sampleCoordinates.Top, m_sampleCoordinates.Right, m_sampleCoordinates.Bottom);

            List<SpatialReference> all = SpatialReference.PredefinedSpatialReferences.Where(p => p.IsPublic).Cast<SpatialReference>().ToList();
            List<SpatialReference> fitting = all.Where(FitsMap).ToList();
            // Except keeps the order of all but drops the fitting entries and any duplicates, so
            // every system appears once. The fitting ones stay at the top.
            m_projections = fitting.Concat(all.Except(fitting)).ToList();
            m_list.Items.Clear();
            foreach (SpatialReference sr in m_projections)
                m_list.Items.Add(string.IsNullOrEmpty(sr.Description) ? sr.ToString() : sr.Description);
            // An empty list leaves no selection, and ProjectionSettings then returns null.
            if (m_projections.Count > 0)
                m_list.SelectedIndex = 0;
        }

        /// <summary>Liegt die Bildmitte, in WGS84 umgerechnet, im Kartenausschnitt?</summary>
        private bool FitsMap(SpatialReference sr)
        {
            // Without both rectangles no system counts as fitting, and the list keeps the
            // predefined order.
            if (m_mapGeographicCoordinates.IsEmpty || m_sampleCoordinates.IsEmpty)
                return false;
            // A failing or missing transform only means the system is not moved to the front. It
            // never breaks loading the dialog.
            try
            {
                Projection.Projection proj = ProjectionCache.Instance.Get(sr, SpatialReference.LatLonWGS84);
                if (proj == null)
                    return false;
                // The rectangle's centre is used; for example, Left 10 and Width 4 give X = 12.
                PointF center = new PointF(m_sampleCoordinates.Left + m_sampleCoordinates.Width / 2, m_sampleCoordinates.Top + m_sampleCoordinates.Height / 2);
                PointF ll = proj.Transform(center);
                return m_mapGeographicCoordinates.Contains(ll);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
