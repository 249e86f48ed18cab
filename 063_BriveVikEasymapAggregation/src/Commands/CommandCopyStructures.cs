/*
 * Copies an aggregation structure to the clipboard by name, together with the structures that
 * depend on it and, optionally, the tables its highlight commands point at. OnExecute collects the
 * layer names from the structural tree, adds view names when CopyViews is set, and passes the
 * combined list to the clipboard helper. The command is disabled for a structure that has a
 * hierarchical key length and sits on top of another aggregation structure.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.App.ClipboardFormats;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Physical;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BriveVik.Easymap.Aggregation.Commands
{
    [Category("CopyPasteDelete")]
    [CommandOrdinal(1)]
    [HideInMainMenu]
    public class CommandCopyStructures : AggregationStructureCommand
    {
        #region Construction
        public CommandCopyStructures(EMAggregationStructureComponent astSrc, EMDocument doc) :
            base(astSrc, doc, Command_Resources.CommandCopyStructuresDesc)
        {
            // Views stay out of the copy unless a caller sets CopyViews before executing.
            CopyViews = false;
        }
        #endregion

        #region Properties
        protected override string GetXamlImageContent()
        {
            return BriveVik.Common.Resources.Copy;
        }

        public bool CopyViews { get; set; }

        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            // Cancelled?
            if (CancelExecution(commandExecuteArgs))
                return;

            // Get names of the structure and its dependent structures
            IEnumerable<AggregationStructure> layers = StructuralTree.GetThisAndDependentLayersRecursive(this.Struktur, Document.AggregationStructureManager.Strukturen);
            IEnumerable<string> names = layers.Select(ast => ast.Name);
            // View names come from this structure and its base-layer chain, not from the dependent
            // layers gathered above.
            if (CopyViews)
                names = names.Concat(GetViews());
            ClipboardHelper.CopyComponents(Document, names);
        }

        private bool IsObereHierarchieEbene
        {
            get
            {
                // For example, a key length of 2 on a structure whose base layer is an aggregation
                // structure yields true, so CalcEnabled turns the command off.
                return this.Struktur != null && this.Struktur.InformationalHierarchicalKeyLen > 0 && this.Struktur.BaseLayer is AggregationStructure;
            }
        }

        protected override bool CalcEnabled
        {
            get
            {
                if (!base.CalcEnabled)
                    return false;
                return !IsObereHierarchieEbene;
            }
        }

        private IEnumerable<string> GetViews()
        {
            // Distinct drops a table name that is highlighted on more than one layer of the base
            // chain.
            return GetViewsRecursive(this.Struktur).Distinct();
        }

        private static IEnumerable<string> GetViewsRecursive(AggregationStructure ast)
        {
            Common.CommandSupport.ICommandSupport cs = ast as Common.CommandSupport.ICommandSupport;
            foreach (Command cmd in cs.Commands)
            {
                CommandTabelleHervorheben cmdTabHervo = cmd as CommandTabelleHervorheben;
                if (cmdTabHervo != null)
                    yield return cmdTabHervo.Table.Name;
            }
            // Recursion stops at the first base layer that is not an AggregationStructure,
            // including a null one.
            ast = ast.BaseLayer as AggregationStructure;
            if (ast != null)
                foreach (string viewName in GetViewsRecursive(ast))
                    yield return viewName;
        }
        #endregion
    }
}
