/*
 * Reloads the points of a point structure from a table chosen in a wizard. OnExecute seeds the
 * factory's InitProperties from the structure's current provider, key column and entity names,
 * then shows the wizard, whose pages all edit that same object. After OK it runs Laden inside one
 * undo container. Laden either renames existing points, or removes all points first (NewTable) or
 * keeps them, and then lets EMPointStructureFactory fill the structure from the table. GetKeys
 * supplies the existing keys both for removal and for matching names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Data.Common;
using BriveVik.Easymap.Aggregation.Components.PointStructures;
using BriveVik.Easymap.Aggregation.Factories.PointStructures;
using BriveVik.Easymap.Aggregation.UI.PointStructures;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Commands.PointStructures
{
    /// <summary>
    /// Lädt die Basisdaten einer Punktebene neu: der Assistent fragt die Art der Aktualisierung
    /// (neue Tabelle, Ergänzen unter Beibehaltung der alten Punkte, nur Bezeichnungen), die
    /// Tabelle und die Platzierung ab.
    /// </summary>
    [Category("04a_Bearbeiten_Distrikte")]
    [CommandOrdinal(10)]
    public class CommandKundenebeneBasisdatenLaden : PointStructureCommand
    {
        public CommandKundenebeneBasisdatenLaden(EMDocument doc, PointStructure ps)
            : base(ps, doc, PointStructureCommand_Resources.CommandKundenebenenBasisdatenLadenCaption)
        {
        }

        /// <summary>
        /// Enabled only for an EMPointStructure that is not read-only and only when the base
        /// conditions also hold; any other structure type keeps the command disabled.
        /// </summary>
        protected override bool CalcEnabled
        {
            get
            {
                var st = Struktur as EMPointStructure;
                return st != null && !st.ReadOnly && base.CalcEnabled;
            }
        }

        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
                return;

            // Checked again here, so running the command does nothing for a structure that
            // CalcEnabled would reject.
            var st = Struktur as EMPointStructure;
            if (st == null || st.ReadOnly)
                return;

            var props = new EMPointStructureFactory.InitProperties();
            props.DataSourceProvider = st.DataSourceProvider;
            props.KeyColumnName = st.KeyColumnName;
            props.SingularEntityName = st.GetEntityName(EntityNameArgs.Singular);
            props.PluralEntityName = st.GetEntityName(EntityNameArgs.Plural);
            // Example: a structure with a provider opens the wizard in UseTable mode and one
            // without opens in CopyTable. The wizard may change this, and Laden reads it back to
            // decide whether the provider is stored.
            props.DataAccessMode = st.DataSourceProvider != null
                ? EMPointStructureFactory.InitProperties.DataAccessModes.UseTable
                : EMPointStructureFactory.InitProperties.DataAccessModes.CopyTable;

            // The pages write their choices into props; cancelling leaves the structure untouched.
            if (!ShowWizard(commandExecuteArgs.GetParentWindow(), props))
                return;

            IDataSource ds = props.DataSource;
            // Without a chosen table or key column nothing is loaded and no undo step is opened.
            if (ds == null || String.IsNullOrEmpty(props.KeyColumnName))
                return;

            // Loading is one undo step, and EndContainer runs even when loading throws.
            Document.UndoManager.BeginContainer(SolidCaption);
            try
            {
                Laden(st, props, ds);
            }
            finally
            {
                Document.UndoManager.EndContainer();
            }
        }

        /// <summary>
        /// Returns true only when the dialog closes with OK; every page gets the document and the
        /// one shared props object, so all pages read and write the same settings.
        /// </summary>
        private bool ShowWizard(IWin32Window parentWindow, EMPointStructureFactory.InitProperties props)
        {
            using (WizardDialog dlg = new WizardDialog())
            {
                dlg.ApplyPageCaption = true;
                dlg.ApplyPageDescription = true;
                dlg.ApplyPageImage = false;

                // The structure already has points, so the partial update modes are offered.
                var pUpdate = new PagePointStructureUpdateMode();
                pUpdate.AllowPartialUpdates = true;
                PagePointStructure[] pages = new PagePointStructure[] {
                    pUpdate,
                    new PagePointStructureBasisdaten(),
                    new PagePointStructurePlatzierung()
                };
                foreach (PagePointStructure page in pages)
                {
                    page.Document = Document;
                    page.Properties = props;
                    dlg.Pages.Add(page);
                }
                dlg.WizardMode = WizardModes.Stateful;
                dlg.Size = new System.Drawing.Size(800, 600);
                dlg.Text = SolidCaption;

                return dlg.ShowDialog(parentWindow) == DialogResult.OK;
            }
        }

        private void Laden(EMPointStructure st, EMPointStructureFactory.InitProperties props, IDataSource ds)
        {
            var writer = st.GetDataWriter();
            // A structure without a data writer is left unchanged.
            if (writer == null)
                return;

            // Any mode other than PropertiesOnly and NewTable skips both cases and takes the merge
            // path without removing points.
            switch (props.UpdateMode)
            {
                case EMPointStructureFactory.InitProperties.UpdateModes.PropertiesOnly:
                    // Only the names of points that already exist are taken from the table; no
                    // point is added, removed or moved.
                    UpdateNames(st, writer, props, ds);
                    return;
                case EMPointStructureFactory.InitProperties.UpdateModes.NewTable:
                    // A new table replaces all points.
                    foreach (object key in GetKeys(st))
                        writer.RemoveElement(key);
                    break;
            }

            // NewTable and MergeLeaveOld: points whose key exists are kept as they are, the others
            // are added from the table.
            st.KeyColumnName = props.KeyColumnName;
            // In CopyTable mode the provider is cleared, so the structure stores no provider.
            st.DataSourceProvider = props.DataAccessMode == EMPointStructureFactory.InitProperties.DataAccessModes.UseTable
                ? props.DataSourceProvider
                : null;

            var factory = new EMPointStructureFactory();
            factory.Document = Document;
            factory.Properties = props;
            // FillElements reads the rows of ds using the key column and placement settings that
            // the wizard wrote into props.
            factory.FillElements(st, ds);
        }

        /// <summary>
        /// Walks the indices 0 to count-1 and skips any index whose element data is null; the
        /// result is empty for a structure without points.
        /// </summary>
        private static List<object> GetKeys(PointStructureBase st)
        {
            var keys = new List<object>();
            uint n = st.GetElementCount();
            for (uint i = 0; i < n; i++)
            {
                var ed = st.GetElementData(i);
                if (ed != null)
                    keys.Add(ed.Key);
            }
            return keys;
        }

        private static void UpdateNames(EMPointStructure st, PointStructureBase.IElementDataWriter writer,
            EMPointStructureFactory.InitProperties props, IDataSource ds)
        {
            // Without a name column, or when either column name is not found in the table, the
            // method returns without any change.
            if (String.IsNullOrEmpty(props.NameColumnName))
                return;
            Column keyColumn = ds.Columns[props.KeyColumnName];
            Column nameColumn = ds.Columns[props.NameColumnName];
            if (keyColumn == null || nameColumn == null)
                return;

            // The HashSet makes each row's lookup constant time. Keys match by Equals, so a table
            // key of another type than the stored key, such as int against string, finds no point.
            var keys = new HashSet<object>(GetKeys(st));
            foreach (object row in ds)
            {
                object key = keyColumn[row];
                // Example: the structure holds keys A and B and the table has rows A and C. Only A
                // is renamed; C is ignored because it is no point yet, and rows with a null or
                // DBNull key are skipped.
                if (key == null || key is DBNull || !keys.Contains(key))
                    continue;
                object name = nameColumn[row];
                if (name != null && !(name is DBNull))
                    writer.SetElementName(key, Convert.ToString(name));
            }
        }
    }
}
