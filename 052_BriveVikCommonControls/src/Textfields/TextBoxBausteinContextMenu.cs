/*
 * A context menu for text boxes that offers undo, cut, copy, paste, delete and select-all, plus
 * submenus to insert or remove saved text snippets. The target box is set through the Textbox
 * property, or it is picked up from SourceControl when the menu opens. Each opening re-reads the
 * snippets from the registry section "Textbausteine" into a static list that all instances share,
 * and rebuilds both submenus from it. Delete and snippet insertion go through the clipboard, so
 * the clipboard contents are copied first and put back afterwards. AddTextbausteine uses a
 * temporary instance to add many snippets and save them once.
 */
#region using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Registry;
using BriveVik.Services;

#endregion

namespace BriveVik.Common.Controls.Textfields
{
    /// <summary>
    /// Kontextmenü für Textfelder mit Bearbeitungsfunktionen und Textbausteinen.
    /// </summary>
    public class TextBoxBausteinContextMenu : ContextMenuStrip
    {
        #region Konstruktoren

        public TextBoxBausteinContextMenu()
        {
            InitializeComponent();
        }

        #endregion

        #region Windows.Forms-Designer-Variablen

        private ToolStripMenuItem itemUndo;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem itemCut;
        private ToolStripMenuItem itemCopy;
        private ToolStripMenuItem itemInsert;
        private ToolStripMenuItem itemDelete;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem itemSaveBlock;
        private ToolStripMenuItem itemInsertBlock;
        private ToolStripSeparator toolStripSeparator3;
        /// <summary>
        /// This and itemDummyRemoveTextbaustein are placeholder entries in the two snippet
        /// submenus. The Opening handler clears both submenus before the menu is shown.
        /// </summary>
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem itemRemoveBlock;
        private ToolStripMenuItem itemDummyRemoveTextbaustein;
        private ToolStripMenuItem itemMarkAll;

        #endregion

        /// <summary>
        /// Die Textbox, die geändert werden soll..
        /// </summary>
        public TextBoxBase Textbox
        {
            get { return m_textbox; }
            // The menu is detached from the previous box before it is attached to the new one.
            // Assigning null only detaches it.
            set
            {
                if (m_textbox != null)
                    m_textbox.ContextMenuStrip = null;
                m_textbox = value;
                if (m_textbox != null)
                {
                    m_textbox.ContextMenuStrip = this;
                    // Mono's TextBox keeps a built-in ContextMenu, which a right click shows before the strip.
                    m_textbox.ContextMenu = null;
                }
            }
        }

        /// <summary>
        /// This can also be filled in by the Opening handler. Once it is set, Opening does not
        /// replace it.
        /// </summary>
        private TextBoxBase m_textbox;

        #region InitializeComponent

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextBoxBausteinContextMenu));
            this.itemUndo = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.itemCut = new System.Windows.Forms.ToolStripMenuItem();
            this.itemCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.itemInsert = new System.Windows.Forms.ToolStripMenuItem();
            this.itemDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.itemSaveBlock = new System.Windows.Forms.ToolStripMenuItem();
            this.itemInsertBlock = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.itemMarkAll = new System.Windows.Forms.ToolStripMenuItem();
            this.itemRemoveBlock = new System.Windows.Forms.ToolStripMenuItem();
            this.itemDummyRemoveTextbaustein = new System.Windows.Forms.ToolStripMenuItem();
            this.SuspendLayout();
            // 
            // itemUndo
            // 
            this.itemUndo.Name = "itemUndo";
            resources.ApplyResources(this.itemUndo, "itemUndo");
            this.itemUndo.Click += new System.EventHandler(this.itemUndo_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // itemCut
            // 
            this.itemCut.Name = "itemCut";
            resources.ApplyResources(this.itemCut, "itemCut");
            this.itemCut.Click += new System.EventHandler(this.itemCut_Click);
            // 
            // itemCopy
            // 
            this.itemCopy.Name = "itemCopy";
            resources.ApplyResources(this.itemCopy, "itemCopy");
            this.itemCopy.Click += new System.EventHandler(this.itemCopy_Click);
            // 
            // itemInsert
            // 
            this.itemInsert.Name = "itemInsert";
            resources.ApplyResources(this.itemInsert, "itemInsert");
            this.itemInsert.Click += new System.EventHandler(this.itemInsert_Click);
            // 
            // itemDelete
            // 
            this.itemDelete.Name = "itemDelete";
            resources.ApplyResources(this.itemDelete, "itemDelete");
            this.itemDelete.Click += new System.EventHandler(this.itemDelete_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // itemSaveBlock
            // 
            this.itemSaveBlock.Name = "itemSaveBlock";
            resources.ApplyResources(this.itemSaveBlock, "itemSaveBlock");
            this.itemSaveBlock.Click += new System.EventHandler(this.itemSaveBlock_Click);
            // 
            // itemInsertBlock
            // 
            this.itemInsertBlock.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1});
            this.itemInsertBlock.Name = "itemInsertBlock";
            resources.ApplyResources(this.itemInsertBlock, "itemInsertBlock");
            // 
            // toolStripMenuItem1
            // 
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // itemMarkAll
            // 
            this.itemMarkAll.Name = "itemMarkAll";
            resources.ApplyResources(this.itemMarkAll, "itemMarkAll");
            this.itemMarkAll.Click += new System.EventHandler(this.itemMarkAll_Click);
            // 
            // itemRemoveBlock
            // 
            this.itemRemoveBlock.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.itemDummyRemoveTextbaustein});
            this.itemRemoveBlock.Name = "itemRemoveBlock";
            resources.ApplyResources(this.itemRemoveBlock, "itemRemoveBlock");
            // 
            // itemDummyRemoveTextbaustein
            // 
            this.itemDummyRemoveTextbaustein.Name = "itemDummyRemoveTextbaustein";
            resources.ApplyResources(this.itemDummyRemoveTextbaustein, "itemDummyRemoveTextbaustein");
            // 
            // TextBoxBausteinContextMenu
            // 
            this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.itemUndo,
            this.toolStripSeparator1,
            this.itemCut,
            this.itemCopy,
            this.itemInsert,
            this.itemDelete,
            this.toolStripSeparator2,
            this.itemSaveBlock,
            this.itemInsertBlock,
            this.itemRemoveBlock,
            this.toolStripSeparator3,
            this.itemMarkAll});
            this.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            resources.ApplyResources(this, "$this");
            this.Opening += new System.ComponentModel.CancelEventHandler(this.TextBoxBausteinContextMenu_Opening);
            this.ResumeLayout(false);

        }

        #endregion

        #region Event-Handler

        /// <summary>
        /// This constructor registers the menu with a container and builds the same items as the
        /// parameterless constructor.
        /// </summary>
        public TextBoxBausteinContextMenu(System.ComponentModel.IContainer c)
        :base(c)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Event-Handler für die Überlegung, ob die Menüeinträge sinnvoller WEise aktiviert/deaktiviert werden müssen.
        /// </summary>
        private void TextBoxBausteinContextMenu_Opening(object sender, CancelEventArgs e)
        {
            {
                // SourceControl is used only when no box was assigned, so an explicitly set
                // Textbox takes priority.
                if (m_textbox == null)
                {
                    var oTextBox = this.SourceControl as TextBoxBase;
                    if (oTextBox != null)
                        m_textbox = oTextBox;
                }
                if (m_textbox == null)
                {
                    var oTextBox = sender as TextBox;
                    if (oTextBox != null)
                        m_textbox = oTextBox;
                }


                // Each edit command needs a target box. Select-all also needs unselected text:
                // with a text length of 5 and a selection of 5, it is disabled.
                itemUndo.Enabled = m_textbox != null && m_textbox.CanUndo;
                itemCut.Enabled = m_textbox != null && m_textbox.SelectionLength > 0;
                itemCopy.Enabled = m_textbox != null && m_textbox.SelectionLength > 0;
                itemDelete.Enabled = m_textbox != null && m_textbox.SelectionLength > 0;
                // Paste depends only on whether the clipboard holds text, not on the box's state.
                itemInsert.Enabled = m_textbox != null && Clipboard.ContainsText();
                itemSaveBlock.Enabled = m_textbox != null && m_textbox.SelectionLength > 0;
                itemMarkAll.Enabled = m_textbox != null && m_textbox.Text.Length > 0 &&
                                      m_textbox.SelectionLength < m_textbox.TextLength;

                // The registry is read on every opening, so snippets saved by other instances
                // appear here. The shared static list is overwritten.
                ReadTextbausteine();
                itemInsertBlock.DropDownItems.Clear();
                itemRemoveBlock.DropDownItems.Clear();
                // Each snippet gets two separate items, one per submenu, because a ToolStripItem
                // can belong to only one owner. Both arrays follow the order of the list.
                var mis = new ToolStripMenuItem[textbausteine.Count];
                var mysr = new ToolStripMenuItem[textbausteine.Count];
                int i;
                for (i = 0; i < textbausteine.Count; i++)
                {
                    var mi = new ToolStripMenuItem(
                        textbausteine[i], null,
                        new System.EventHandler(itemInsertBlock_Click));
                    mis[i] = mi;
                    var mir = new ToolStripMenuItem(
                        textbausteine[i], null,
                        new System.EventHandler(itemRemoveBlock_Click));
                    mysr[i] = mir;
                }
                itemInsertBlock.DropDownItems.AddRange(mis);
                // A submenu is disabled when there are no snippets.
                itemInsertBlock.Enabled = itemInsertBlock.DropDownItems.Count > 0;

                itemRemoveBlock.DropDownItems.AddRange(mysr);
                itemRemoveBlock.Enabled = itemRemoveBlock.DropDownItems.Count > 0;
            }
        }

        private void itemCopy_Click(object sender, EventArgs e)
        {
            if (m_textbox != null)
                m_textbox.Copy();
        }

        private void itemCut_Click(object sender, EventArgs e)
        {
            if (m_textbox != null)
                m_textbox.Cut();
        }

        private void itemDelete_Click(object sender, EventArgs e)
        {
            if (m_textbox == null)
                return;

            // The selection is removed with Cut, which places it on the clipboard. The previous
            // clipboard contents are copied beforehand and restored afterwards, so Delete leaves
            // the clipboard as it was.
            var oldClipboard = CopyClipboardData();
            m_textbox.Cut();
            RestoreClipboardData(oldClipboard);
        }

        private void itemInsert_Click(object sender, EventArgs e)
        {
            if (m_textbox == null)
                return;

            // The cast makes the call bind to the Paste visible on AdvRichTextBox instead of the
            // one on TextBoxBase.
            if (m_textbox is AdvRichTextBox)
                ((AdvRichTextBox) (object) m_textbox).Paste();
            else
                m_textbox.Paste();
        }

        private void itemMarkAll_Click(object sender, EventArgs e)
        {
            if (m_textbox != null)
                m_textbox.SelectAll();
        }

        private void itemUndo_Click(object sender, EventArgs e)
        {
            if (m_textbox != null)
                m_textbox.Undo();
        }

        private void itemSaveBlock_Click(object sender, EventArgs e)
        {
            // AddTextbaustein ignores an empty selection or a snippet that already exists.
            if (m_textbox != null)
                AddTextbaustein(m_textbox.SelectedText);
        }

        private void itemInsertBlock_Click(object sender, EventArgs e)
        {
            // The item's caption is the snippet text itself, so it serves as the key for inserting
            // or removing.
            var oMenuItem = (ToolStripMenuItem) sender;
            InsertTextbaustein(oMenuItem.Text);
        }

        private void itemRemoveBlock_Click(object sender, EventArgs e)
        {
            var oMenuItem = (ToolStripMenuItem) sender;
            RemoveTextbaustein(oMenuItem.Text);
        }

        #endregion

        #region Textbausteine

        /// <summary>
        /// Verwaltung von Textbausteinen, die eingefügt und rausgehohlt werden sollen.
        /// </summary>
        static List<string> textbausteine = new List<string>();

        /// <summary>
        /// The count is stored under "Count" and the entries under T0 to T(n-1). After a removal
        /// from 3 entries to 2, the key T2 stays in the registry. It is not read again, because
        /// reading stops at Count.
        /// </summary>
        private void SaveTextbausteine()
        {
            int iCount = textbausteine.Count;
            Registry.Registry.Default.WriteValue("Textbausteine", "Count", iCount);
            for (int i = 0; i < iCount; i++)
            {
                Registry.Registry.Default.WriteValue("Textbausteine", "T" + i,
                    (string) textbausteine[i]);
            }
        }

        private void ReadTextbausteine()
        {
            textbausteine.Clear();
            // A missing count reads as 0, which gives an empty list.
            int iCount = Registry.Registry.Default.ReadValue("Textbausteine", "Count", 0);
            textbausteine.Capacity = iCount;
            for (int i = 0; i < iCount; i++)
            {
                string sTB = Registry.Registry.Default.ReadValue("Textbausteine", "T" + i,
                    string.Empty);
                textbausteine.Add(sTB);
            }
        }

        private void AddTextbaustein(string s)
        {
            AddTextbaustein(s, true);
        }

        /// <summary>
        /// Duplicates are detected with ordinary string equality. The list is re-sorted after every
        /// addition, so the submenus show snippets in sorted order. Passing false defers saving to
        /// the caller.
        /// </summary>
        private void AddTextbaustein(string s, bool bImediateSave)
        {
            if (string.IsNullOrEmpty(s))
                return;

            if (textbausteine.Contains(s))
                return;

            textbausteine.Add(s);
            textbausteine.Sort();
            if (bImediateSave)
                SaveTextbausteine();
        }

        /// <summary>
        /// Fügt mehrere Textbausteine ein.
        /// </summary>
        public static void AddTextbausteine(string[] ss)
        {
            Telemetry.LogAction("TextBoxBausteinContextMenu.AddTextbausteine");
            // A temporary instance is used because the add and save helpers are instance methods.
            // Because the list is static, the additions are visible to every menu. Saving happens
            // only once, after the whole batch.
            var tbcm = new TextBoxBausteinContextMenu();
            tbcm.ReadTextbausteine();
            foreach (string t in ss)
                tbcm.AddTextbaustein(t, false);
            tbcm.SaveTextbausteine();
            tbcm.Dispose();
        }

        /// <summary>
        /// Gibt die aktuell geladenen Textbausteine zurück.
        /// </summary>
        public static string[] GetTextbausteine()
        {
            // This returns a copy of the list as last read or changed. It is empty until some
            // instance has read the snippets.
            return textbausteine.ToArray();
        }

        private void RemoveTextbaustein(string s)
        {
            Telemetry.LogAction("TextBoxBausteinContextMenu.RemoveTextbaustein");
            // The registry is rewritten only if the snippet was actually in the list.
            if (textbausteine.Remove(s))
                SaveTextbausteine();
        }

        private void InsertTextbaustein(String s)
        {
            Telemetry.LogAction("TextBoxBausteinContextMenu.InsertTextbaustein");
            if (m_textbox == null)
                return;
            // A plain TextBox can insert the string directly with Paste(string). Other TextBoxBase
            // types paste through the clipboard, and the finally block restores the clipboard even
            // if the paste throws.
            var oTextBox = m_textbox as TextBox;
            if (oTextBox != null)
                oTextBox.Paste(s);
            else
            {
                var oldClipboard = CopyClipboardData();
                try
                {
                    Clipboard.SetText(s);
                    m_textbox.Paste();
                }
                finally
                {
                    RestoreClipboardData(oldClipboard);
                }
            }
        }

        /// <summary>
        /// Every format on the current clipboard is copied into a new DataObject. Formats whose
        /// data is null are skipped.
        /// </summary>
        private static DataObject CopyClipboardData()
        {
            var oCopy = new DataObject();
            IDataObject oSource = Clipboard.GetDataObject();
            if (oSource != null)
                foreach (string sFormat in oSource.GetFormats(false))
                {
                    object oData = oSource.GetData(sFormat, false);
                    if (oData != null)
                        oCopy.SetData(sFormat, false, oData);
                }
            return oCopy;
        }

        private static void RestoreClipboardData(DataObject oData)
        {
            // If nothing was captured, the clipboard is cleared instead of being set to an empty
            // object. Otherwise the copy is placed with copy=true, so it stays on the clipboard
            // after the application exits.
            if (oData.GetFormats(false).Length == 0)
                Clipboard.Clear();
            else
                Clipboard.SetDataObject(oData, true);
        }

        #endregion
    }
}
