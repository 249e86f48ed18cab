/*
 * Modal dialog that lists the given spatial references by their description, or by ToString when
 * the description is empty, and preselects the current one. Selected maps the list index back to
 * the reference.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using BriveVik.Projection;

namespace BriveVik.WindowlessComponents.Special.UI
{
    /// <summary>
    /// Lässt eines der angebotenen Koordinatensysteme auswählen; vorgewählt ist das aktuelle.
    /// </summary>
    public class DlgSelectProjection : Form
    {
        private readonly ListBox m_list;
        private readonly List<SpatialReference> m_projections;

        public DlgSelectProjection(IEnumerable<SpatialReference> projections, SpatialReference current)
        {
            // The sequence is copied once so that list positions and Selected keep referring to
            // the same elements in the same order.
            m_projections = new List<SpatialReference>(projections);

            Text = "Projektion auswählen";
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new System.Drawing.Size(360, 260);

            m_list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            foreach (SpatialReference sr in m_projections)
                m_list.Items.Add(string.IsNullOrEmpty(sr.Description) ? sr.ToString() : sr.Description);
            // A null or unmatched current reference selects the first entry instead, and an empty
            // list leaves nothing selected.
            int index = current == null ? -1 : m_projections.FindIndex(sr => sr.Equals(current));
            m_list.SelectedIndex = index >= 0 ? index : (m_projections.Count > 0 ? 0 : -1);
            // Setting DialogResult closes the modal dialog, but only when an entry is selected.
            m_list.DoubleClick += (s, e) => { if (m_list.SelectedIndex >= 0) DialogResult = DialogResult.OK; };

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
            Button cancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Padding = new Padding(4) };
            // With right-to-left flow, the first control added sits at the right edge, so Cancel
            // ends up to the right of OK.
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);

            // Adding the list before the panel lets the bottom-docked panel take its strip first
            // and the filled list the rest.
            Controls.Add(m_list);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>Das gewählte Koordinatensystem; null ohne Auswahl.</summary>
        public SpatialReference Selected
        {
            // Returns null when nothing is selected.
            get { return m_list.SelectedIndex >= 0 ? m_projections[m_list.SelectedIndex] : null; }
        }
    }
}
