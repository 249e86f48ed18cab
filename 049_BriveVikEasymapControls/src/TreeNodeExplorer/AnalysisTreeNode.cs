using System;
using System.Windows.Forms;
using BriveVik.Maps.Analysis;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Easymap.Controls.TreeNodeExplorer
{
    /// <summary>
    /// Baumknoten für eine Analyse
    /// </summary>
    public class AnalysisTreeNode : LtComponentTreeNode, IDisposable
    {
        /// <summary>
        /// Erzeugt den Knoten für eine Analyse
        /// </summary>
        /// <param name="analyse"></param>
        /// <param name="explorer"></param>
        public AnalysisTreeNode(Analysis analyse, NodeExplorer explorer) : base(analyse, explorer)
        {
            // The analysis is stored again with its own type so its Visible flag can be read.
            m_analyse = analyse;
        }
        /// <summary>
        /// Wird vom Comp aufgerufen
        /// </summary>
        /// <param name="e"></param>
        protected override void OnChanged(LTComponentChangedEventArgs e)
        {
            // Changes that arrive while the node is not in a tree are ignored.
            if (TreeView == null)
                return;
            base.OnChanged(e);
            InvalidateNode();
        }
        /// <summary>
        /// NodeIsVisible
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // For an analysis, enabled means the analysis is visible, so the checkbox and the
                // gray text follow it.
                return m_analyse.Visible;
            }
            set
            {
                m_analyse.Visible = value;
            }
        }
        private Analysis m_analyse = null;

        /// <summary>
        /// Zeichnet den Node
        /// </summary>
        /// <param name="e"></param>
        public override void Draw(DrawTreeNodeEventArgs e)
        {
            // The checkbox is synced with the analysis visibility just before drawing, not when
            // the change event arrives.
            if (m_analyse != null && m_analyse.Visible != Checked)
                Checked = m_analyse.Visible;
            base.Draw(e);
        }
    }
}
