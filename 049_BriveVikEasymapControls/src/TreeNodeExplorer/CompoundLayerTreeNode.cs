using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using BriveVik.WindowlessComponents;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special;
using BriveVik.Maps.Providers;
using BriveVik.Common;

namespace BriveVik.Easymap.Controls.TreeNodeExplorer
{
    /// <summary>
    /// Baumknoten für einen CompoundLayer
    /// </summary>
    public class CompoundLayerTreeNode : WindowlessComponentTreeNode
    {
        private CompoundLayer m_cl;

        /// <summary>
        /// Erzeugt den Knoten für einen CompoundLayer
        /// </summary>
        public CompoundLayerTreeNode(CompoundLayer cl, NodeExplorer explorer) : base(cl, explorer)
        {
            m_cl = cl;
        }

        /// <summary>
        /// replacement for child search
        /// </summary>
        private List<WindowlessComponent> m_controlledComponents;
        /// <summary>
        /// Wird vom Comp aufgerufen
        /// </summary>
        /// <param name="e"></param>
        private void m_cl_Changed(object sender, LTComponentChangedEventArgs e)
        {
            if ((e.Category & LTComponentChangedEventArgs.LTComponentChanges.Icon) != 0)
                InitIcon();
            InvalidateNode();
        }

        /// <summary>
        /// Liefert den ersten GeographicLayer mit einem logischen Randtext-Layer oder null
        /// </summary>
        /// <returns></returns>
        public static WindowlessComponent GetControlledComponent(CompoundLayer cl)
        {
            // The foreach casts every child to GeographicLayer, so any other type of child throws
            // InvalidCastException.
            foreach (GeographicLayer gl in cl.Childs)
            {
                if (gl.LogicalLayer is ILogicalBordertextLayer)
                {
                    return gl;
                }
            }
            return null;
        }
        /// <summary>
        /// Effectivegrundfarbe
        /// </summary>
        public override Brush BackgroundBrush
        {
            get
            {
                // A compound layer gets the dark background when the selection target is one of
                // its direct children; this assumes the target is a WindowlessComponent.
                if (Enabled && m_wc != null && m_wc.Control != null && m_wc.Control.SelectionTarget != null && ((WindowlessComponent)m_wc.Control.SelectionTarget).Parent == m_wc)
                    return SystemBrushes.ControlDark;
                else
                    return base.BackgroundBrush;

            }
        }

        /// <summary>
        /// Tut was wenn der Node verändert wir
        /// </summary>
        /// <param name="e"></param>
        protected override void OnChanged(LTComponentChangedEventArgs e)
        {
            base.OnChanged(e);
        }
    }
}
