/*
 * Specialises the component tree node for a WindowlessComponent shown in a windowless host.
 * Selection is shared between the node and the component. While the component is visible, the
 * component's Selected flag is used. While it is hidden, the node's own flag is used. Selecting a
 * node also moves the host's SelectionTarget to the component's parent container. The background
 * marks the selection target and the zoom target. Text is grayed when the component or any
 * ancestor is hidden. Draw copies the component's selection and visibility into the node before
 * painting.
 */
using System;
using System.Windows.Forms;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.ComponentModel;
using System.Drawing;

namespace BriveVik.Easymap.Controls.TreeNodeExplorer
{
    /// <summary>
    /// Baumknoten für eine WindowlessComponent
    /// </summary>
    public class WindowlessComponentTreeNode : LtComponentTreeNode, IDisposable
    {
        /// <summary>
        /// Die dargestellte Komponente
        /// </summary>
        protected WindowlessComponent m_wc;

        /// <summary>
        /// Erzeugt den Knoten für die Komponente
        /// </summary>
        public WindowlessComponentTreeNode(WindowlessComponent wc, NodeExplorer explorer) : base(wc, explorer)
        {
            m_wc = wc;
        }

        /// <summary>
        /// Wird vom Comp aufgerufen
        /// </summary>
        /// <param name="e"></param>
        protected override void OnChanged(LTComponentChangedEventArgs e)
        {

            // While the component is visible, Selected reads the component's own flag, so this
            // assignment matters mainly for hidden components.
            if ((e.Category & LTComponentChangedEventArgs.LTComponentChanges.Selected) != 0)
            {
                m_wc.Selected = this.Selected;
            }
   
            base.OnChanged(e);
            // Repaints even when the base returned early, for example while tree updates are
            // suspended.
            InvalidateNode();
        }

        public override bool UseReverseOrderedChilds
        {
            get
            {
                // Child nodes of windowless components are listed in reverse order.
                return true;
            }
        }

        /// <summary>
        /// Returns if the component container node is selected.
        /// </summary>
        /// <value></value>
        public override bool Selected
        {
            get
            {
                // A hidden component cannot hold a selection, so the node's own flag stands in for
                // it.
                if (!m_wc.Visible)
                    return base.Selected;
                return m_wc.Selected;
            }
            set
            {
                // Without an interactive host, setting Selected does nothing, so the node stays
                // unselected.
                if (m_wc == null || m_wc.Control == null || !(m_wc.Control is IInteractiveWindowlessHost))
                    return;
                IWindowlessHost ctrl = m_wc.Control;
                // Selecting a component whose container is not the current selection target
                // unlocks the target if needed and makes that container the target.
                if (value && ctrl.SelectionTarget != m_wc.Parent)
                {
                    if (ctrl.LockSelectionTarget)
                        ctrl.LockSelectionTarget = false;
                    ctrl.SelectionTarget = (WindowlessContainer)m_wc.Parent;
                }
                // For a hidden component only the node flag changes. For a visible one, the
                // component's flag is written only when it differs.
                if (!m_wc.Visible)
                {
                    base.Selected = value;
                    return;
                }

                base.Selected = value;
                if (m_wc.Selected == value)
                    return;
                m_wc.Selected = value;

            }
        }


        /// <summary>
        /// Backgroundbrush für ZooMMMEn
        /// </summary>
        public override Brush BackgroundBrush
        {
            get
            {
                // Nodes whose component has no interactive host are painted with a red background.
                if (m_wc == null || m_wc.Control == null || !(m_wc.Control is IInteractiveWindowlessHost))
                    return System.Drawing.Brushes.Red;

                // The current selection target, when its host control is visible, gets a dark
                // background. The zoom target gets light green when not selected and dark green
                // when selected.
                if (Enabled && ((m_wc.Control as IInteractiveWindowlessHost).SelectionTarget == m_wc) && ((Control)m_wc.Control).Visible)
                    return SystemBrushes.ControlDark;
                else if (!Selected && Enabled && (m_wc.Control as IInteractiveWindowlessHost).ZoomTarget == m_wc)
                    return Brushes.LightGreen;
                else if (Selected && Enabled && (m_wc.Control as IInteractiveWindowlessHost).ZoomTarget == m_wc)
                    return Brushes.DarkGreen;
                else
                    return base.BackgroundBrush;

            }
        }
        private bool EffectiveVisible
        {
            get
            {
                try
                {
                    // Walks up the parent chain, and any hidden component on the way makes the
                    // result false. If an error occurs it is logged and the node counts as
                    // visible.
                    WindowlessComponent wc = m_wc;
                    while (wc != null)
                    {
                        if (!wc.Visible)
                            return false;
                        wc = wc.Parent;
                    }
                }
                catch (Exception ex)
                {
                    BriveVik.Common.Logging.TraceHelper.TraceError(ex, true);
                    return true;
                }
                return true;
            }
        }
        /// <summary>
        /// Text brush of the Node
        /// </summary>
        public override Brush TextBrush
        {
            get
            {
                // A node hidden by itself or by an ancestor gets gray text, or the inactive
                // caption colour when selected.
                if (!this.EffectiveVisible)
                {
                    if (this.Selected)
                        return SystemBrushes.InactiveCaptionText;
                    return SystemBrushes.GrayText;
                }
 
                return base.TextBrush;
            }
        }
 

        /// <summary>
        /// Wird aufgerufen, wenn der Baum den Node neu zeichnen will---bzw muss
        /// </summary>
        /// <param name="e"></param>
        public override void Draw(DrawTreeNodeEventArgs e)
        {
            if (m_wc != null)
            {   // Update Flags without event trigger
                // Assigning Selected goes through the setter above, so pulling in a component's
                // selection can also change the host's SelectionTarget. The check box mirrors the
                // component's visibility.
                if (m_wc.Visible && m_wc.Selected != Selected)
                    Selected = m_wc.Selected;
                if (m_wc.Visible != this.Checked)
                    Checked = m_wc.Visible;
            }
            base.Draw(e);
        }
    }

}
