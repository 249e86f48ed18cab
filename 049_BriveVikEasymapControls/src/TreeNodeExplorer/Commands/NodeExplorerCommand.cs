/*
 * Base class for node explorer commands. Subclasses override CalcVisible, CalcEnabled and
 * CalcChecked, and the sealed OnUpdate combines these into the command's state. The sealed
 * OnExecute forwards to the typed OnExecute(NodeExplorer) overload only when an explorer with a
 * grid is attached. The explorer is either assigned directly or picked up from NodeExplorerControl
 * during an update. Errors passed to HandleError go through this command's own
 * TimeSpanErrorReporting instance.
 */
using System;
using System.ComponentModel;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Easymap.Controls.TreeNodeExplorer.Commands;

namespace BriveVik.Easymap.Controls.TreeNodeExplorer.Commands
{
    public class NodeExplorerCommand : XamlCommand
    {
        /// <summary>
        /// Ein NodeExplorer wird als Parameter in die Methode "OnExecute()" gesetzt.
        /// </summary>
        private NodeExplorer m_nodeExplorer;

        private TimeSpanErrorReporting _tser = new TimeSpanErrorReporting(1000);

        public NodeExplorerCommand(System.ComponentModel.IContainer c, string text) : base(c, text)
        {
            Init();
        }

        private void Init()
        {
            // The assembly-qualified type name gives each command class its own Name, which all
            // instances of that class share.
            Name = GetType().AssemblyQualifiedName;
        }

        protected virtual string GetCaption()
        {
            return string.Empty;
        }

        protected override void Dispose(bool disposing)
        {
            // Clearing the explorer reference on dispose stops the command from holding on to the
            // control.
            NodeExplorer = null;
            base.Dispose(disposing);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NodeExplorer NodeExplorer
        {
            get { return m_nodeExplorer; }
            set { m_nodeExplorer = value; }
        }

        public LTComponentUserControl NodeExplorerControl { get; set; }

        /// <summary>
        /// Sealed so that subclasses cannot override state directly; they have to use CalcEnabled
        /// and CalcVisible, which OnUpdate applies.
        /// </summary>
        public sealed override bool Enabled { get { return base.Enabled; } set { base.Enabled = value; } }

        protected virtual bool CalcEnabled()
        {
            // This is the same condition that gates the typed OnExecute, so a disabled command
            // would also do nothing when executed.
            return NodeExplorer?.Grid != null;
        }

        public sealed override bool Visible { get { return base.Visible; } set { base.Visible = value; } }

        protected virtual bool CalcVisible()
        {
            return true;
        }

        protected virtual bool CalcChecked()
        {
            return false;
        }

        /// <summary>
        /// ToolStrip.UpdateButtonsVisiblity() -> NodeExplorerCommand.Update() -> OnUpdate().
        /// Wenn der NodeExplorer noch nicht gesetzt ist, dann soll der NodeExplorer gesetzt werden.
        /// </summary>
        /// <param name="commandUpdateArgs"></param>
        protected sealed override void OnUpdate(CommandUpdateArgs commandUpdateArgs)
        {
            // The explorer is taken over only when none is set yet. If the control is not a
            // NodeExplorer, the as cast gives null and CalcEnabled stays false.
            if (NodeExplorerControl != null && NodeExplorer == null)
            {
                NodeExplorer = NodeExplorerControl as NodeExplorer;
            }
            Visible = CalcVisible();
            // Visible is computed first, so a hidden command is never enabled.
            Enabled = Visible && CalcEnabled();
            Checked = CalcChecked();
        }

        protected sealed override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {            
            // The base execution always runs first. The typed overload is skipped without an
            // explorer or grid, which matches CalcEnabled.
            base.OnExecute(commandExecuteArgs);
            if (m_nodeExplorer == null || m_nodeExplorer.Grid == null)
                return;
            OnExecute(m_nodeExplorer);
        }

        protected virtual void OnExecute(NodeExplorer nodeExplorer)
        {

        }

        protected void HandleError(string msg, Exception ex)
        {
            TraceHelper.TraceAndReportError(msg, ex, _tser, true, true);
        }
    }

}
