/*
 * Shows the actions recorded by a PerformanceMonitor as a tree, with each action's duration in
 * milliseconds. Setting PerformanceMonitor rebuilds the tree at once. FillTree starts from the
 * infos without a parent, and FillRecursive descends through each info's Childs. Nodes of 1000 ms
 * or more get image 0 and faster ones get image 1. Below every node whose children took time, a
 * grey Rest entry shows the parent's time minus the sum of its children.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;

namespace BriveVik.Easymap.App.Diagnostics.Commands
{
    public partial class PageShowPerformanceResults : WizardPage
    {
        private PerformanceMonitor m_pm;

        public PageShowPerformanceResults()
        {
            InitializeComponent();
        }

        public PerformanceMonitor PerformanceMonitor
        {
            get
            {
                return m_pm;
            }
            set
            {
                m_pm = value;
                // The tree is rebuilt on each assignment; assigning null leaves the previous tree
                // in place, because FillTree returns before clearing.
                FillTree();
            }
        }

        public void FillTree()
        {
            if (PerformanceMonitor == null)
            {
                return;
            }

            treeView1.Nodes.Clear();
            // The top level passes 0 as its total, so no Rest node is added among the roots.
            FillRecursive(treeView1.Nodes, RootInfos, 0);
        }

        private IEnumerable<PerformanceMonitor.ActionInfos> RootInfos
        {
            get
            {
                // Root-Infos sind die einzigen, deren Parent null ist
                return PerformanceMonitor.Infos.Where(_ai => _ai.Parent == null);
            }
        }

        private void FillRecursive(TreeNodeCollection nodes, IEnumerable<PerformanceMonitor.ActionInfos> infos,
                                                                                                int totalMillis)
        {
            int childsMillis = 0;
            foreach (PerformanceMonitor.ActionInfos info in infos)
            {
                string name = string.Format("{0}: {1}ms", info.Name, info.Milliseconds);
                TreeNode tn = new TreeNode(name);
                if (info.Milliseconds >= 1000)
                {
                    tn.ImageIndex = 0;
                }
                else
                {
                    tn.ImageIndex = 1;
                }
                nodes.Add(tn);
                childsMillis += info.Milliseconds;
                FillRecursive(tn.Nodes, info.Childs, info.Milliseconds);
            }

            // Falls es Child-Informationen gab, bietet sich eine Zeiterfassung der Zeit an,
            // die in diesem Objekt selbst verbracht wurde.

            if (childsMillis > 0 && totalMillis > 0)
            {
                // Example: a parent of 1500 ms with children of 400 and 700 ms gets a Rest node of
                // 400 ms, drawn with image 1 because that is under 1000.
                int restTime = totalMillis - childsMillis;
                TraceHelper.Assert(totalMillis >= childsMillis);
                string name = string.Format("(Rest: {0}ms)", restTime);
                TreeNode tn = new TreeNode(name);
                if (restTime >= 1000)
                {
                    tn.ImageIndex = 0;
                }
                else
                {
                    tn.ImageIndex = 1;
                }
                tn.ForeColor = System.Drawing.SystemColors.GrayText;
                nodes.Add(tn);
            }
        }
    }
}
