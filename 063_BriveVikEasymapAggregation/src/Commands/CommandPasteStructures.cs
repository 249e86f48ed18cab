/*
 * Pastes aggregation structures from the clipboard into an EMDocument. Update sets the command
 * enabled when the clipboard holds a structure name, or when its components are checked against
 * the aggregation and point structure types; the command is visible only when the document's
 * aggregation plugin state has UsePlanungsmodus set. Execution records the existing structure
 * components, pastes inside an undo container and a multi-assign bracket, then works out which
 * structures are new. Each new structure gets its table set up, its coupling set, and its tables
 * auto-associated. Document must be set before executing.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.App.ClipboardFormats;
using BriveVik.Easymap.App.Doc;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BriveVik.Easymap.Aggregation.Commands
{
    [Category("CopyPasteDelete"), CommandOrdinal(2), HideInMainMenu]
    public class CommandPasteStructures : XamlCommand
    {

        EMDocument m_doc;
        protected string m_cmdDescriptionOrg;

        public CommandPasteStructures()
            : base(Command_Resources.CommandPasteStructuresDesc)
        {
        }

        public CommandPasteStructures(EMDocument doc) 
            : this()
        {
            // Update runs at once so Enabled and Visible match the clipboard and plugin state; doc
            // must not be null, since doc.Form is read.
            m_doc = doc;
            ((ICommand)this).Update(doc.Form);
        }


        protected override string GetXamlImageContent()
        {
            return Resources.Paste;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public EMDocument Document
        {
            get { return m_doc; }
            set { m_doc = value; }
        }

        /// <summary>
        /// Overridable. Any exception from clipboard access is turned into null, which OnUpdate
        /// treats as disabled.
        /// </summary>
        public virtual IDataObject SourceData
        {
            get
            {
                try
                {
                    return Clipboard.GetDataObject();
                }
                catch
                {
                    return null;
                }
            }
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {

            IDataObject sourceData = SourceData;
            Enabled = sourceData != null && sourceData.GetDataPresent("AggregationStructureName");
            // The component type check only runs when the name format is absent and the clipboard
            // could be read.
            if (!Enabled && sourceData != null)
                Enabled = ClipboardHelper.ClipboardComponentsAreOfType(sourceData, new Type[]
                    {
                        typeof (Maps.Aggregation.Physical.AggregationStructure), 
                        typeof (Maps.Aggregation.Physical.PointStructures.PointStructure)
                    });

            AggregationPluginState pluginState = AggregationPluginState.GetAggregationPluginState(Document);
            // A missing plugin state hides the command.
            Visible = pluginState != null && pluginState.DocumentWideProperties.UsePlanungsmodus;
        }

        async Task InitPastedStructuresAsync(IEnumerable<EMAggregationStructureComponent> pastedStructures)
        {
            foreach (EMAggregationStructureComponent pastedStructure in pastedStructures)
            {
                // Views are matched by caption. When no view matches, a new table is created, and
                // it is awaited so each structure is finished before the next one starts.
                var tableView = Document.ViewManager.Views.FindByCaption(pastedStructure.Caption);
                if (tableView == null)
                {
                    // no table for this structure
                    var createBasisdatentabelle = new CommandCreateBasisdatentabelle(pastedStructure, Document);
                    await createBasisdatentabelle.ExecuteAsync(null);
                }
                else
                {
                    DocumentHelper.CreateTableView(Document, tableView);
                }
                // The coupling and table association run after the table step for this structure.
                Factories.EMAggregationStructureFactory.SetKopplung(pastedStructure, Document);

                CommandTabelleHervorheben.AutoAssociateTables(Document, pastedStructure);
            }

        }
        
        protected async Task OnDoCommandAsync()
        {
            if (Document == null)
                throw new InvalidOperationException();

            // The paste and the initialization of the new structures are grouped into one undo
            // step. EndContainer runs in the finally block, even on failure.
            Document.UndoManager.BeginContainer(
                Command_Resources.UndoTextStrukturPaste, null);
            try
            {
                // This snapshot is taken before the paste. For example, A,B before and A,B,C after
                // gives Except = C, so only the new structures are initialized.
                var prevStructureList = Document.FindTypedObject<EMAggregationStructureComponent>(false);

                var assignmentHelper = new Assignment.ComplexActionWrapper(Document, UndoString);
                assignmentHelper.UseBeginEndInit = false;
                assignmentHelper.BeforeMultiAssign();
                try
                {
                    ClipboardHelper.PasteComponent(Document, SourceData);
                } finally
                {
                    // AfterMultiAssign runs even if PasteComponent throws, so the bracket opened
                    // by BeforeMultiAssign is always closed.
                    assignmentHelper.AfterMultiAssign();
                }

                await InitPastedStructuresAsync(Document.FindTypedObject<EMAggregationStructureComponent>(false).Except(prevStructureList));
            }
            finally
            {
                Document.UndoManager.EndContainer();
            }
        }

        protected override async Task OnExecuteAsync(CommandExecuteArgs executeArgs)
        {
            await OnDoCommandAsync();
        }

        string UndoString
        {
            get
            {
                // Without a caption on the clipboard, a fixed undo text is used instead of the
                // formatted one.
                var caption = GetPastedObjectCaption();
                if (caption == null)
                    return Command_Resources.DistriktebeneEinfuegen;
                else
                {
                    return string.Format(Command_Resources.FmtEinfuegen, caption);
                }
            }
        }

        string GetPastedObjectCaption()
        {
            try
            {
                // This reads the clipboard directly rather than SourceData. Any exception,
                // including a null data object, gives null.
                if (!Clipboard.GetDataObject().GetDataPresent("AggregationStructureCaption"))
                    return null;
                var caption = Clipboard.GetDataObject().GetData("AggregationStructureCaption") as string;
                return caption;
            }
            catch
            {
                return null;
            }
        }
    }
}
