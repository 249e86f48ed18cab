/*
 * Tree node that shows an ILTComponent and keeps it in sync. The constructor subscribes to the
 * component's Changed event. Each change goes through OnChanged, which updates visibility, text
 * and icon as the change category flags ask, repaints the node's row and forwards the change to
 * InformComponentChange. Drawing is done by hand in Draw, which uses the overridable TextBrush and
 * BackgroundBrush and a cached icon from GetIcon. Dispose must be called to detach the node from
 * the component's event. Selection and enabled state are kept in fields of the node itself.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.UIElements;
using BriveVik.Common.Controls.TreeViews;
using BriveVik.Common.Graphics.BitmapHelper;
using BriveVik.Common.Logging;
using BriveVik.Drawing.Winforms;
namespace BriveVik.Easymap.Controls.TreeNodeExplorer
{
    /// <summary>
    /// LTComponentTreeNode
    /// </summary>
    public class LtComponentTreeNode : BaseMultiSelTreeNode, IDisposable
    {
        /// <summary>
        /// LTComponentTreeNode
        /// </summary>
        /// <param name="comp"></param>
        /// <param name="nodeExplorer"></param>
        public LtComponentTreeNode(ILTComponent comp, NodeExplorer nodeExplorer)
        {
            this.m_comp = comp;
            m_nodeExplorer = nodeExplorer;
            Text = GetText();
            Tag = this.m_comp;
            Name = this.m_comp.Name;

            // The deleted check runs after Text, Tag and Name are set, but before the
            // subscription. A node that throws here never holds an event handler.
            if (m_comp.Deleted)
                throw new Exception("Cannot Insert deleted Object");
            m_comp.Changed += new LTComponentChangedEventHandler(this.m_wc_Changed);
        }
        /// <summary>
        /// LTComponentTreeNode
        /// </summary>
        public virtual ILTComponent Component
        {
            get { return this.m_comp; }
        }
        /// <summary>
        /// NodeExplorer
        /// </summary>
        public NodeExplorer NodeExplorer
        {
            get { return m_nodeExplorer; }
        }
        /// <summary>
        /// Dispose
        /// </summary>
        public virtual void Dispose()
        {
            // A new delegate instance removes the handler because delegates compare equal by
            // target and method. After Dispose, GetText and GetIcon return null because m_comp is
            // null.
            if (this.m_comp != null)
            {
                this.m_comp.Changed -= new LTComponentChangedEventHandler(this.m_wc_Changed);
            }
            this.m_comp = null;
            m_onChangedDelegate = null;
            m_cachedIcon = null;
            m_nodeExplorer = null;
        }
        /// <summary>
        /// OnTreeViewChanged
        /// </summary>
        protected internal override void OnTreeViewChanged()
        {
            base.OnTreeViewChanged();
            // Runs when the node is attached to or moved between trees, since the icon depends on
            // the tree's ImageList and back color.
            InitIcon();
        }
        /// <summary>
        /// Wird von der Komponente bei Änderungen aufgerufen
        /// </summary>
        private void m_wc_Changed(object sender, LTComponentChangedEventArgs e)
        {
            OnChanged(e);
        }
        /// <summary>
        /// OnChanged delegate no also fired if comp is changed
        /// </summary>
        public delegate void OnChangedDelegate(LtComponentTreeNode tn, LTComponentChangedEventArgs e);

        /// <summary>
        /// Optional callback called at the end of OnChanged. It is not called when OnChanged
        /// returns early.
        /// </summary>
        private LtComponentTreeNode.OnChangedDelegate m_onChangedDelegate = null;

        /// <summary>
        /// Inform the changes of the Component change
        /// </summary>
        public LtComponentTreeNode.OnChangedDelegate InformComponentChange
        {
            get { return m_onChangedDelegate; }
            set { m_onChangedDelegate = value; }
        }
        /// <summary>
        /// Invalidate the node in the treeview
        /// </summary>
        protected void InvalidateNode()
        {
            // Nothing is invalidated before the tree has a window handle.
            if (TreeView == null || !TreeView.IsHandleCreated)
                return;

            // Widens the node bounds to the full tree width starting at x 0, so the background
            // painted left and right of the text is redrawn as well. For example, bounds of (40,
            // 18, 60, 16) invalidate (0, 18, TreeView.Width, 16).
            Rectangle r = this.Bounds;
            r.X = 0;
            r.Width = TreeView.Width;
            TreeView.Invalidate(r);
        }
        protected virtual void OnChanged(LTComponentChangedEventArgs e)
        {
            // While a MultiSelTreeView suspends updates, a change is dropped entirely: no
            // visibility, text or icon update, no repaint and no callback.
            if (TreeView is MultiSelTreeView)
            {
                if ((TreeView as MultiSelTreeView).UpdateSuspended)
                    return;
            }
            if ((e.Category & LTComponentChangedEventArgs.LTComponentChanges.Visible) != 0)
            {
                try
                {
                    // A visibility change shows the node unless the component is deleted. The
                    // error message lists the caption, the type name, the deleted flag and the
                    // inner message. After the error, the method returns without repainting or
                    // calling the callback.
                    Visible = !this.m_comp.Deleted;
                }
                catch (InvalidOperationException oEx)
                {
                    string msg = string.Format("Fehler bei der Aktualisierung der Inhaltsansicht: " +
                        "Element: \"{0}\" ({2}), Gelöscht={1},\nInnere Meldung={3} ",
                        this.m_comp.Caption, this.m_comp.Deleted, this.m_comp.GetType().Name, oEx.Message);
                    TraceHelper.TraceAndReportError(msg, oEx);
                    TraceHelper.TraceCallStack();
                    return;
                }
            }
            // Text and icon are refreshed only while the tree has a handle. Other changes still
            // lead to a repaint and the callback below.
            if (TreeView != null && TreeView.IsHandleCreated)
            {
                // Caption and Icon are handled independently: if an event carries both, text and
                // icon are updated.
                if ((e.Category & LTComponentChangedEventArgs.LTComponentChanges.Caption) != 0)
                {
                    Text = GetText();
                }
                if ((e.Category & LTComponentChangedEventArgs.LTComponentChanges.Icon) != 0)
                {
                    this.InitIcon();
                    // Clearing the cache makes the next GetIcon call build the icon again from the
                    // component.
                    this.m_cachedIcon = null;
                }
            } 
            InvalidateNode();
            if (InformComponentChange != null)
                InformComponentChange(this, e);
        }
        private ILTComponent m_comp;
        private NodeExplorer m_nodeExplorer;
        private Image m_cachedIcon;
        /// <summary>
        /// LabelEditingAllowed
        /// </summary>
        /// <returns></returns>
        public override bool AllowLabelEdit
        {
            get
            {
                // The attribute is looked up on the component's runtime type only, not inherited,
                // and blocks label editing whatever the base allows.
                if (this.m_comp.GetType().IsDefined(typeof(BriveVik.WindowlessComponents.Special.Predefined.DisallowUIChangeCaption), false))
                    return false;
                return base.AllowLabelEdit;
            }
        }
        /// <summary>
        /// Soll eine umgedrehte sortiert Childrenliste verwendet werdern
        /// </summary>
        public virtual bool UseReverseOrderedChilds
        {
            get { return false; }
        }

        /// <summary>
        /// Event Handler für das LabelEdit Ereignis
        /// </summary>
        /// <param name="newText"></param>
        protected internal override void OnTextEdited(string newText)
        {
            base.OnTextEdited(newText);
            // The edited label is written back to the component's Caption after the base handling.
            m_comp.Caption = newText;
        }
        /// <summary>
        /// Text brush of the Node
        /// </summary>
        public virtual Brush TextBrush
        {
            get
            {
                // Disabled wins over selected, so a selected disabled node still uses gray text.
                if (!Enabled)
                    return SystemBrushes.GrayText;
                else if (Selected)
                    return SystemBrushes.HighlightText;
                return SystemBrushes.WindowText;
            }
        }
        /// <summary>
        /// Background brush f the node
        /// </summary>
        public virtual Brush BackgroundBrush
        {
            get
            {
                // A selected node gets the highlight whether it is enabled or not. The focus
                // colour is used only for an enabled node that is not selected.
                if (Selected && !Enabled)
                    return SystemBrushes.Highlight;
                else if (!Selected && !Enabled)
                    return SystemBrushes.Window;
                else if (Selected && Enabled)
                    return SystemBrushes.Highlight;
                else if (Focused && Enabled)
                    return SystemBrushes.InactiveCaptionText;
                else
                    return SystemBrushes.Window;
            }
        }
        /// <summary>
        /// Rufft an den LTComponent die Text-Eigenschaft ab
        /// </summary>
        protected virtual string GetText()
        {
            if (m_comp == null)
                return null;

            // Text comes from the caption of the UI type description, asked for with an empty
            // size. The result is null when no description exists.
            TypeDescription td = UITypeDescriptor.Default.GetTypeDescription(m_comp,
                typeof(ILTComponent), new BriveVik.Drawing.Size(), false);
            if (td == null)
                return null;
            else
                return td.Caption;
        }
        /// <summary>
        /// Rufft an den LTComponent die Icon-Eigenschaft ab
        /// </summary>
        protected virtual Image GetIcon()
        {
            // An icon can only be built once the node is in a tree that has an ImageList, because
            // its size comes from that list.
            if (this.TreeView == null || this.TreeView.ImageList == null || m_comp == null)
                return null;
            if (m_cachedIcon != null)
                return m_cachedIcon;
            // The shared BitmapHelper colours are set to the tree background only for the
            // GetTypeDescription call. The finally block restores them even if that call throws,
            // so other users of BitmapHelper see their own colours again.
            BriveVik.Drawing.Color save1, save2;
            save1 = BitmapHelper.EnlargedBitmapColor1;
            save2 = BitmapHelper.EnlargedBitmapColor2;
            BitmapHelper.EnlargedBitmapColor1 = this.TreeView.BackColor.FromGDI();
            BitmapHelper.EnlargedBitmapColor2 = this.TreeView.BackColor.FromGDI();
            TypeDescription td = null;
            try
            {
                td = UITypeDescriptor.Default.GetTypeDescription(this.m_comp,
                    typeof(ILTComponent), new BriveVik.Drawing.Size(), false);
            }
            finally
            {
                BitmapHelper.EnlargedBitmapColor1 = save1;
                BitmapHelper.EnlargedBitmapColor2 = save2;
            }
            if (td == null)
                return null;
            else
                m_cachedIcon = td.GetIcon(new BriveVik.Common.Graphics.IconProviderArgs(this.TreeView.ImageList.ImageSize.FromGDI(), this.TreeView.BackColor.FromGDI(), WinformsFactory.Default))?.ToGDI();
            return m_cachedIcon;
        }
        /// <summary>
        /// Draw the node
        /// </summary>
        /// <param name="e"></param>
        public override void Draw(DrawTreeNodeEventArgs e)
        {
            try
            {
                /* sollte für eigenzeichnung gar nicht aufgerufen werden aber zur Sicherheit*/
                if (TreeView == null)
                    return;
                // select/deselect beachten
                BackColor = (BackgroundBrush as SolidBrush).Color;
                ForeColor = (TextBrush as SolidBrush).Color;

                // zu veränderne Rectangle-Objekt
                Rectangle r = e.Bounds;
                // lässt ein Kästchen im Backgrund, finde keine Eigenschaft für
                // Aktuelle Breite der Gesamten Node
                r.Width += 1;
                //damit ein ganz schmaler Rand übrigbleibt
                // Rechteck löschen
                using (SolidBrush backBrush = new SolidBrush(TreeView.BackColor))
                    e.Graphics.FillRectangle(backBrush, r);
                // Icon zeichnen
                Image icon = GetIcon();
                if (icon != null && TreeView.ImageList != null)
                {
                    // Centres the icon in the row and draws it in the slot left of the text
                    // bounds. For example, a row height of 20 and a 16 pixel image give an offset
                    // of 2.
                    int top = (r.Height - TreeView.ImageList.ImageSize.Height) / 2;
                    Rectangle ri = new Rectangle(r.Left - TreeView.ImageList.ImageSize.Width, r.Top + top, TreeView.ImageList.ImageSize.Width, TreeView.ImageList.ImageSize.Height);
                    e.Graphics.DrawImage(icon, ri);
                }
                else if (TreeView.ImageList != null)
                {
                    // Without an icon, the background box is moved into the empty icon slot,
                    // keeping its width.
                    r.X = r.Left - TreeView.ImageList.ImageSize.Width;
                }

                // Box für Hintergrund
                e.Graphics.FillRectangle(BackgroundBrush, r);

                ////zeichne einen fokusrahmen falls fokussiert
                if (this.Selected)
                {
                    // The selected node gets a focus rectangle around its background box.
                    ControlPaint.DrawFocusRectangle(e.Graphics, r);
                }

                // Text an deg Graphics-Text-Ausgabe anpassen
                e.Graphics.DrawString(Text, TreeView.Font,
                    TextBrush, r.Left, r.Top);
            }
            catch (Exception exc)
            {
                // Paint errors are reported and swallowed, so one bad node does not stop the tree
                // from painting.
                TraceHelper.TraceAndReportError(exc);
            }
        }
        /// <summary>
        /// m_cachedIcon
        /// </summary>
        protected void InitIcon()
        {
        }

        #region STORE_VALUES
        /// <summary>
        /// NodeIsVisible
        /// </summary>
        public override bool Enabled
        {
            get { return m_bEnabled; }
            set { m_bEnabled = value; }
        }
        /// <summary>
        /// The enabled and selected state live in these fields, not in the base node.
        /// </summary>
        private bool m_bEnabled = true;
        private bool m_bSelected = false;
        /// <summary>
        /// Node Is Selected
        /// </summary>
        public override bool Selected
        {
            get { return m_bSelected; }
            set
            {
                // Repaints only on a real change of the selection.
                if (m_bSelected == value)
                    return;
                m_bSelected = value;
                InvalidateNode();
            }
        }
        public override bool Visible
        {
            set { base.Visible = value;
                // Showing the node clears the selection field directly, without the repaint that
                // the Selected setter does.
                if (value)
                    m_bSelected = false;
            }
        }
        #endregion
    }
}
