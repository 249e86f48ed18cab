/*
 * Registers the analysis-layer commands on a windowless component and removes them again later.
 * Attach does nothing unless both Component and Document are set. When they are, it adds the
 * commands through AddCommands, which also swaps in the undo-aware reset commands. It then
 * configures the two Inseldarstellung command managers to use submenus and attaches them, hooks
 * UpdateCommands so every command on the component is refreshed, and installs an edit-properties
 * callback when the component supports one. Detach undoes these steps, removing only the commands
 * that ShouldRemoveCommand selects. Dispose runs Detach and then disposes both sub-managers.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Logging;
using BriveVik.WindowlessComponents;
using BriveVik.Easymap.App.ControlUI.CommonCommands.GeographicLayerCommands;
using BriveVik.Easymap.App.ControlUI.InseldarstellungCommandManager;
using System;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Easymap.App.Analysen.Layer;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Undo;
using BriveVik.Easymap.App.Doc;
using System.Threading.Tasks;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen
{

    /// <summary>
    /// Verwaltet Befehle, die fuer Analyselayer benoetigt werden.
    /// </summary>
    public class AnalyseCommandsManager : IDisposable
    {
        private WindowlessComponent m_wc;
        private EMDocument m_doc;
        /// <summary>
        /// Both sub-managers are created with each instance and are only configured in Attach;
        /// Dispose is what releases them.
        /// </summary>
        private InseldarstellungLayerCommandManager m_layerCmdMgr = new InseldarstellungLayerCommandManager();
        private InseldarstellungMapCommandManager m_mapCmdMgr = new InseldarstellungMapCommandManager();

        /// <summary>
        /// With this constructor, Component and Document must be assigned through the properties
        /// before Attach, or Attach returns without doing anything.
        /// </summary>
        public AnalyseCommandsManager()
        {
        }

        public AnalyseCommandsManager(WindowlessComponent wc)
        {
            m_wc = wc;
        }

        public AnalyseCommandsManager(WindowlessComponent wc, EMDocument doc) : this(wc)
        {
            m_doc = doc;
        }

        public WindowlessComponent Component
        {
            get { return m_wc; }
            set { m_wc = value; }
        }

        public EMDocument Document
        {
            get { return m_doc; }
            set { m_doc = value; }
        }

        /// <summary>
        /// The reset replacements are appended to the collection, so they land after
        /// CommandIgnoreFilter and before CommandUnivariatSetzen. An override that adds further
        /// commands also needs ShouldRemoveCommand extended, or Detach leaves those commands
        /// behind.
        /// </summary>
        protected virtual void AddCommands()
        {
            Component.Commands.Add(new CommandShowResultTable(Document, Component));
            Component.Commands.Add(new CommandCloseResultTable(Document, Component));
            Component.Commands.Add(new CommandRebuildResultTable(Document, Component));
            Component.Commands.Add(new CommandShowDatengrundlage(Document, Component));
            Component.Commands.Add(new CommandIgnoreFilter(Document, Component));
            BaseDefinedCommandReplacement.ReplaceBaseDefinedCommands(Component, Document);
            Component.Commands.Add(new CommandUnivariatSetzen(Document, Component));
            Component.Commands.Add(new CommandNeueAnalyselegendeInInhaltsansicht(Document, Component));
            Component.Commands.Add(new CommandNeueAnalyselegendeBlatt(Document, Component));
        }

        public void Attach()
        {
            // If this guard returns, no commands are added, neither sub-manager is attached and no
            // event is subscribed.
            if (Component == null! || Document == null!)
                return;
            AddCommands();
            m_layerCmdMgr.Document = Document;
            m_layerCmdMgr.Component = Component;
            m_layerCmdMgr.UseSubMenu = true;
            m_layerCmdMgr.Attach();

            m_mapCmdMgr.Document = Document;
            m_mapCmdMgr.Component = Component;
            // The static setting is read once here, so a later change takes effect only on the
            // next Attach.
            m_mapCmdMgr.Enabled = InseldarstellungMapCommandManager.ShowInseldarstellungMapCommandsAsLayerCommands;
            m_mapCmdMgr.UseSubMenu = true;
            m_mapCmdMgr.Attach();
            if (Component.Commands != null!)
            {
                // Detach removes this same handler, which keeps a detached manager from refreshing
                // the component's commands.
                Component.Commands.UpdateCommands += OnUpdateCommands;
            }


            var editSupports = Component as ISupportsEditPropertiesFunc;
            if (editSupports != null!)
            {
                // The component calls back into OnAnalyseEditierenAsync when its properties are
                // edited, until Detach clears the callback.
                editSupports.EditPropertiesFunc = OnAnalyseEditierenAsync;
            }

        }

        /// <summary>
        /// The table, filter, data-source, univariate and legend commands are removed on Detach; the
        /// replaced reset commands stay on the component.
        /// </summary>
        protected virtual bool ShouldRemoveCommand(Command c)
        {
            if (c is CommandShowResultTable) return true;
            if (c is CommandRebuildResultTable) return true;
            if (c is CommandIgnoreFilter) return true;
            if (c is CommandShowDatengrundlage) return true;
            if (c is CommandCloseResultTable) return true;
            if (c is CommandUnivariatSetzen) return true;
            if (c is CommandNeueAnalyselegendeInInhaltsansicht) return true;
            if (c is CommandNeueAnalyselegendeBlatt) return true;
            return false;
        }

        public void Detach()
        {
            // The sub-managers are detached before the null guard, so they are released even when
            // Component or Document has been cleared since Attach.
            m_layerCmdMgr.Detach();
            m_mapCmdMgr.Detach();

            if (Component == null! || Document == null!)
                return;
            if (Component.Commands != null)
            {
                // The removal loop works over an array copy, because removing from
                // Component.Commands while enumerating it directly would invalidate the
                // enumerator.
                var commands = Component.Commands.ToArray();
                foreach (var cmd in commands)
                {
                    if (ShouldRemoveCommand(cmd))
                    {
                        m_wc.Commands.Remove(cmd);
                    }
                }
                if (m_wc != null! && m_wc.Commands != null!)
                {
                    m_wc.Commands.UpdateCommands -= OnUpdateCommands;
                }
            }

            var editSupports = Component as ISupportsEditPropertiesFunc;
            if (editSupports != null!)
            {
                editSupports.EditPropertiesFunc = null;
            }

        }

        /// <summary>
        /// Each command is updated with the component as its window context; if the component is
        /// not an IWin32Window, the cast passes null.
        /// </summary>
        private void OnUpdateCommands(object sender, EventArgs e)
        {
            if (Component == null! || Component.Commands == null!) return;
            foreach (var cmd in Component.Commands)
            {
                cmd.Update(Component as global::System.Windows.Forms.IWin32Window);
            }
        }

        public void Dispose()
        {
            Detach();
            m_layerCmdMgr.Dispose();
            m_mapCmdMgr.Dispose();
        }

        /// <summary>
        /// This only acts when the component is an analysis layer. It raises a failing trace
        /// assertion and then still opens CommandEditAnalysis with the document's main form as
        /// owner.
        /// </summary>
        private async Task OnAnalyseEditierenAsync()
        {
            var layer = Component as Maps.Analysis.Layers.IAnalysisLayer;
            if (layer == null!) return;
            TraceHelper.Assert("Sollte in EM 11 hier nicht mehr hinkommen!", false);
            var cmd = new CommandEditAnalysis(Document, Component);
            await cmd.ExecuteAsync(Document.MainForm, false);
        }

    }

}
