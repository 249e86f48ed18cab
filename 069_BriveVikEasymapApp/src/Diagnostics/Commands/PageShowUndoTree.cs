/*
 * Wizard page that shows a document's undo or redo history as a tree of undo containers and their
 * single entries, with a context menu to act on it. Setting Document moves the UndoManager.Changed
 * subscription to the new document and rebuilds the tree, and each change reported there rebuilds
 * it again. Mode picks whether the undo or redo stacks are read. The right-clicked node is kept
 * and used by the undo-to-here and properties actions, while the other menu entries search and
 * mark node text or flatten all undo containers into single entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Controls.Wizard.Special;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog;
using BriveVik.Undo;
using BriveVik.Undo.Special;

namespace BriveVik.Easymap.App.Diagnostics.Commands
{
    public partial class PageShowUndoTree : WizardPage
    {
        private EMDocument m_doc;
        private Modes m_mode;
        /// <summary>
        /// Node last right-clicked, set in treeView1_NodeMouseClick; the menu handlers that use it
        /// return when it is null.
        /// </summary>
        private TreeNode m_tnContext;

        public PageShowUndoTree()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // Assigning null detaches the handler from the current document's UndoManager.Changed,
            // so it is not called on a disposed page.
            Document = null;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public EMDocument Document
        {
            get
            {
                return m_doc;
            }
            set
            {
                // The handler is detached from the old document before the swap and attached to
                // the new one after FillTree; a null value only clears the tree.
                if (m_doc != null)
                {
                    m_doc.UndoManager.Changed -= UndoManager_Changed;
                }
                m_doc = value;
                FillTree();
                if (m_doc != null)
                {
                    m_doc.UndoManager.Changed += UndoManager_Changed;
                }
            }
        }

        public Modes Mode
        {
            get
            {
                return m_mode;
            }
            set
            {
                m_mode = value;
                FillTree();
                // Undo to here calls Undo on the manager, so it is enabled only while undo stacks
                // are shown.
                undoBisHierAusführenToolStripMenuItem.Enabled = (m_mode == Modes.ShowUndo);
                // The texts are replaced only for ShowRedo; switching back to ShowUndo leaves them
                // as they are.
                if (m_mode == Modes.ShowRedo)
                {
                    Caption = Caption.Replace("Undo", "Redo");
                    Description = Description.Replace("Undo", "Redo");
                }
            }
        }

        void UndoManager_Changed(object sender, EventArgs e)
        {
            FillTree();
        }

        private Stack<UndoContainer> GetStack(UndoManager um)
        {
            if (Mode == Modes.ShowUndo)
            {
                return um.UndoContainers;
            }
            else
            {
                return um.RedoContainers;
            }
        }

        private Stack<IUndo> GetStack(UndoContainer uc)
        {
            if (Mode == Modes.ShowUndo)
            {
                return uc.UndoStack;
            }
            else
            {
                return uc.RedoStack;
            }
        }

        private void FillTree()
        {
            treeView1.Nodes.Clear();
            if (Document == null)
            {
                return;
            }
            treeView1.BeginUpdate();
            // A Stack enumerates from top to bottom, so Reverse lists the oldest container first
            // and the most recent one last.
            foreach (UndoContainer uc in GetStack(Document.UndoManager).Reverse())
            {
                InsertUndoContainer(treeView1.Nodes, uc);
            }
            treeView1.EndUpdate();
        }

        private string GetToolTipText(IUndo u)
        {
            if (u == null)
            {
                return null;
            }
            var sb = new StringBuilder();
            // The tooltip is the type name, then one Name=value line per public property read by
            // reflection, with (null) for null values.
            sb.Append(u.GetType().Name);
            sb.Append("\n");
            foreach (var pi in u.GetType().GetProperties())
            {
                sb.Append(pi.Name);
                sb.Append("=");
                var p = pi.GetValue(u, null);
                sb.Append((p == null) ? "(null)" : p.ToString());
                sb.Append("\n");
            }

            return sb.ToString();
        }

        private string GetZusatz(IUndo u)
        {
            // Property changes show the property name and both values, AutoSyncUndo shows its
            // mode, and any other entry gets no suffix.
            PropertyChangeUndo pcu = u as PropertyChangeUndo;
            if (pcu != null)
            {
                string s = string.Format("Eigenschaft={0}, alter Wert={1}, neuer Wert={2}",
                        pcu.Property, pcu.OldValue, pcu.NewValue);
                return s;
            }
            AutoSyncUndo au = u as AutoSyncUndo;
            if (au == null)
            {
                return string.Empty;
            }
            return $" (AutoSyncMode={au.GetMode()})";
        }

        /// <summary>
        /// Nested containers become child nodes recursively and other entries become leaves; each
        /// node's Tag holds its container or entry, which tooltips and menu handlers read.
        /// </summary>
        private void InsertUndoContainer(TreeNodeCollection tnc, UndoContainer uc)
        {
            var tn = new TreeNode(uc.Name);
            tn.Tag = uc;
            foreach (var u in GetStack(uc).Reverse())
            {
                var child = u as UndoContainer;
                if (child != null)
                {
                    InsertUndoContainer(tn.Nodes, child);
                }
                else
                {
                    var tnn = new TreeNode(string.Format("Undo-Eintrag ({0}){1}",
                        u.GetType().ToString(), GetZusatz(u)));
                    tnn.Tag = u;
                    tn.Nodes.Add(tnn);
                }
            }
            tnc.Add(tn);
        }

        private void treeView1_MouseMove(object sender, MouseEventArgs e)
        {
            var thti = treeView1.HitTest(e.X, e.Y);
            if (thti.Node == null)
            {
                return;
            }
            // Tooltips are built on first hover and stored in the node, so reflection runs again
            // only for nodes that produced no text.
            if (!string.IsNullOrEmpty(thti.Node.ToolTipText))
            {
                return;
            }
            // Das muss eine einzelne Undo-Aktion sein. Mal schaun, was wir da für Informationen
            // bereitstellen können.
            thti.Node.ToolTipText = GetToolTipText(thti.Node.Tag as IUndo);
        }

        private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node == null) return;
            // Only right clicks on a node open the menu; the event's X and Y are tree coordinates,
            // matching Show(treeView1, p).
            if (e.Button != MouseButtons.Right) return;
            m_tnContext = e.Node;
            var p = new System.Drawing.Point(e.X, e.Y);
            contextMenuStrip1.Show(treeView1, p);
        }

        /// <summary>
        /// True when u is uc itself or sits anywhere in uc's UndoStack, searched depth first
        /// through nested containers.
        /// </summary>
        private bool Contains(IUndo uc, IUndo u)
        {
            if (uc == u)
            {
                return true;
            }
            var cuc = uc as UndoContainer;
            if (cuc == null)
            {
                return false;
            }

            foreach (var child in cuc.UndoStack)
            {
                if (Contains(child, u))
                {
                    return true;
                }
            }
            return false;
        }

        private void undoBisHierAusführenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_tnContext == null) return;
            IUndo uTest = m_tnContext.Tag as IUndo;
            if (uTest == null) return;
            // Undoes top containers one by one until the one holding the clicked entry has been
            // undone too. Example: with C3 on top of C2 on top of C1 and the entry inside C2, C3
            // is undone, then C2, and the loop stops.
            while (Document.UndoManager.UndoContainers.Count > 0)
            {
                var undoTop = Document.UndoManager.UndoContainers.Peek();
                // The check runs on the container at the top before Undo is called on it.
                bool b = this.Contains(undoTop, uTest);
                try
                {
                    Document.UndoManager.Undo();
                }
                catch (Exception ex)
                {
                    // On failure the failed container's node is painted red and scrolled into
                    // view, a message is shown, and the loop ends.
                    foreach (TreeNode tn in treeView1.AllNodesRecursive())
                    {
                        if (tn.Tag == undoTop)
                        {
                            tn.BackColor = System.Drawing.Color.Red;
                            tn.EnsureVisible();
                        }
                    }
                    System.Windows.Forms.
                        MessageBox.Show($"Beim Ausführen von {undoTop.Name} ist ein Fehler aufgetreten:\n{ex.Message}");
                    b = true;     // Von der Schleife ausbrechen
                }
                if (b)
                {
                    break;
                }
            }
        }

        private void undoSuchenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var s = InputBoxDialog.Prompt(this, "Suchen", "Suchen nach...", "");
            if (string.IsNullOrEmpty(s))
            {
                return;
            }
            // Zuerst alle Einträge zuklappen.
            treeView1.CollapseAll();
            // Alle vorhandenen Markierungen entfernen
            ResetHiglights();
            // Suchergebnisse markieren
            treeView1.BeginUpdate();
            // Matching is a case-sensitive substring test on node text at every level, and each
            // hit is scrolled into view.
            HighlightNodes(treeView1.Nodes, s);
            treeView1.EndUpdate();
        }

        private void HighlightNodes(TreeNodeCollection tnc, string s)
        {
            foreach (TreeNode tn in tnc)
            {
                if (tn.Text.Contains(s))
                {
                    tn.BackColor = System.Drawing.SystemColors.Highlight;
                    tn.EnsureVisible();
                }
                HighlightNodes(tn.Nodes, s);
            }
        }

        private void ResetHiglights()
        {
            foreach (TreeNode tn in treeView1.AllNodesRecursive())
            {
                // Gives every node the tree's background colour, which also clears the red mark
                // left by a failed undo.
                tn.BackColor = treeView1.BackColor;
            }
        }

        private void markierungEntfernenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ResetHiglights();
        }

        private void CollectRecursive(UndoContainer uc, List<NamedUndo> zerlegt, string currentPath)
        {
            // Path joins container names from the top level downward with slashes, for example
            // Outer/Inner for an entry in Inner nested inside Outer.
            string path = string.IsNullOrEmpty(currentPath) ? uc.Name : currentPath + "/" + uc.Name;
            // Popping empties each container, and entries are collected from the top of each stack
            // downward.
            while (uc.UndoStack.Count > 0)
            {
                var top = uc.UndoStack.Pop();
                var ucTop = top as UndoContainer;
                if (ucTop != null)
                {
                    // The child's path is built from this container's path; the child adds its own
                    // name.
                    CollectRecursive(ucTop, zerlegt, path);
                }
                else
                {
                    zerlegt.Add(new NamedUndo(top, path));
                }
            }
        }

        private void undoContainerInListenUmwandelnToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var dr = MessageBox.Show(this, "Warnung: Das Ausführen unvollständiger Undo-Container kann" +
                " zu schweren Problemen führen! Trotzdem Fortsetzen?", "Warnung", MessageBoxButtons.YesNo);
            if (dr != DialogResult.Yes)
            {
                return;
            }
            // Liste der enthaltenen individuellen Undo-Einträge bestimmen. Dafür wird die gesamte
            // Undo-Liste abgearbeitet und Alles aus den enthaltenen Undo-Containern rekursiv herausgeholt.
            List<NamedUndo> zerlegt = new List<NamedUndo>();
            // Every top-level container is popped and emptied, newest first, so the collected list
            // runs from newest to oldest.
            while (Document.UndoManager.UndoContainers.Count > 0)
            {
                var uc = Document.UndoManager.UndoContainers.Pop();
                CollectRecursive(uc, zerlegt, string.Empty);
            }
            // Listen wieder zurück sortieren
            Document.UndoManager.Clear();
            // Reversed so that entries go to AddUndo oldest first, each as its own entry named by
            // its container path.
            foreach (var nu in zerlegt.Reverse<NamedUndo>())
            {
                Document.UndoManager.AddUndo(nu.Name, nu.Undo);
            }
        }

        private void showUndoProperties_Click(object sender, EventArgs e)
        {
            // Uses the right-clicked node, which may differ from the selected one.
            if (m_tnContext == null) return;
            using (var dlg = new PropertyDialog())
            {
                // The Tag may be a whole container or a single entry; either is shown as it is.
                dlg.SelectedObject = m_tnContext.Tag;
                dlg.ShowDialog(this);
            }
        }

        /// <summary>
        /// Pairs a single undo entry with the path of the containers it was taken from, used as its
        /// name when it is re-added.
        /// </summary>
        private class NamedUndo
        {
            public IUndo Undo;
            public string Name;

            public NamedUndo(IUndo undo, string name)
            {
                Undo = undo;
                this.Name = name;
            }
        }

        public enum Modes
        {
            ShowUndo,
            ShowRedo
        }
    }
}
