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
        private TreeNode m_closedWithNode;

        public NeueKarteDlg()
        {
            Text = Dialogs_Resources.NeueKarteErstellen;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(520, 520);

            m_layerAuswahl = new LayerAuswahl { Dock = DockStyle.Fill, EnableDragDrop = false };
            m_layerAuswahl.SelectorCtrl.AfterSelect += (s, e) => m_ok.Enabled = GetFactory() != null;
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

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            m_closedWithNode = m_layerAuswahl.SelectorCtrl.SelectedNode;
            base.OnFormClosing(e);
        }

        /// <summary>
        /// A factory for the selected map; null when no map is selected.
        /// </summary>
        public ElementFactory GetFactory()
        {
            // After closing the tree has no window, and Mono's tree then reports no selected node:
            // the node selected when the dialog was closed.
            TreeNode node = m_layerAuswahl.SelectorCtrl.IsHandleCreated ? m_layerAuswahl.SelectorCtrl.SelectedNode : m_closedWithNode;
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
