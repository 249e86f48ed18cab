using System;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.Controls;
using BriveVik.WindowlessComponents.Special.Special;

namespace BriveVik.Easymap.App.Dialogs
{
    /// <summary>
    /// "Neue Karte erstellen": the map bases of the chosen folder (<see cref="LayerAuswahl"/>);
    /// OK is possible once a map is selected, and the selected map becomes the factory that
    /// inserts it.
    /// </summary>
    internal class NeueKarteDlg : Form
    {
        private readonly LayerAuswahl m_layerAuswahl;
        private readonly Button m_ok;
        private readonly Button m_cancel;
        private EMDocument m_document;
        private TreeNode m_selectedNode;

        public NeueKarteDlg()
        {
            Text = Dialogs_Resources.NeueKarteErstellen;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(520, 520);

            // The program's own layer factory, so the inserted map gets its control UI, its key columns and topos.
            m_layerAuswahl = new LayerAuswahl { Dock = DockStyle.Fill, EnableDragDrop = false, GeographiclayerFactory = new EMGeographicLayerFactory() };
            m_layerAuswahl.SelectorCtrl.AfterSelect += (s, e) =>
            {
                // Kept here: under Mono the closed dialog's tree has lost its selection when
                // InsertMapCommand asks for the factory.
                m_selectedNode = e.Node;
                m_ok.Enabled = GetFactory() != null;
            };
            m_layerAuswahl.SelectorCtrl.DoubleClick += (s, e) =>
            {
                if (GetFactory() != null)
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            };

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            m_cancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel };
            m_ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Enabled = false };
            buttons.Controls.Add(m_cancel);
            buttons.Controls.Add(m_ok);

            Controls.Add(m_layerAuswahl);
            Controls.Add(buttons);
            AcceptButton = m_ok;
            CancelButton = m_cancel;
        }

        /// <summary>
        /// The document the map is inserted into; it also serves the map browsing.
        /// </summary>
        public EMDocument Document
        {
            get { return m_document; }
            set
            {
                m_document = value;
                m_layerAuswahl.ServiceProvider = value;
            }
        }

        /// <summary>
        /// A factory for the selected map; null when no map is selected.
        /// </summary>
        public ElementFactory GetFactory()
        {
            TreeNode node = m_selectedNode;
            if (node == null)
            {
                return null;
            }
            ElementFactory factory = m_layerAuswahl.GetFactoryForNode(node);
            if (factory is IEMDocumentProperty documentProperty)
            {
                documentProperty.Document = Document;
            }
            return factory;
        }
    }
}
