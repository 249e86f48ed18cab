/*
 * Edits a LiegtInColumn in a property dialog. Edit gets the document through the data source's
 * data manager and keeps only area layers that are not analysis layers. If there are none, it
 * shows a message and stops. Otherwise it hands the layer list to the column and wraps the dialog
 * in the column's optional StartEdit/EndEdit pair. The work can be wrapped in an undo container.
 * BeforeShowDialog and AfterShowDialog are hooks for subclasses; the second runs only after OK.
 */
namespace BriveVik.Easymap.App.CalculatedData.Geographic.Editors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using BriveVik.Common.ComponentModel;
    using BriveVik.Common.Controls.Wizard;
    using BriveVik.Easymap.App.DataManager;
    using BriveVik.Easymap.App.Doc;
    using BriveVik.Maps.Analysis;
    using BriveVik.Maps.Analysis.Data.CalculatedColumns;
    using BriveVik.Maps.Analysis.Layers;
    using BriveVik.Maps.Providers;
    using BriveVik.Undo;
    using BriveVik.WindowlessComponents.Special.Predefined;

    /// <summary>
    /// Assistent zum Editierenb des "Liegt in"-Spalten-Typs.
    /// </summary>
    class EMLiegtInColumnEditor : EMCalculatedColumnEditor
    {
        /// <summary>
        /// Standardkonstruktor.
        /// </summary>
        /// <param name="col"></param>
        public EMLiegtInColumnEditor(LiegtInColumn col)
            : base(col)
        {

            // Undo is on by default; setting it to false skips both the container and the undo
            // entry.
            this.UseUndo = true;
        }

        /// <summary>
        /// Liefert alle einem Dokument angehörenden Flächenebenen (außer Analyseebenen).
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        internal static IEnumerable<GeographicLayer> GetLayers(EMDocument doc)
        {
            // Excludes area layers whose logical layer is itself an analysis layer.
            return from c in LTComponentHelper.FindByType<GeographicLayer>(doc.NodeManager, false)
                   where c.LogicalLayer is ILogicalAreaLayer
                    && !(c.LogicalLayer is IAnalysisLayer)
                   select c;
        }

        /// <summary>
        /// Wird vor dem Anzeigen des Dialoges aufgerufen.
        /// </summary>
        /// <param name="dlg"></param>
        protected virtual void BeforeShowDialog(WizardDialog dlg)
        {
        }

        /// <summary>
        /// Wird nach einem erfolgreichen Abschluß des Dialoges aufgerufen.
        /// </summary>
        protected virtual void AfterShowDialog(WizardDialog dlg)
        {
        }

        bool _useUndo;

        /// <summary>
        /// Gibt an ob zum Editieren der Aktionen Undo-Elemente im EMDocument angelegt werden sollen.
        /// </summary>
        public bool UseUndo
        {
            get { return _useUndo; }
            set { _useUndo = value; }
        }

        /// <summary>
        /// Öffnet den Editior.
        /// </summary>
        /// <param name="wnd"></param>
        /// <returns></returns>
        public override bool Edit(IWin32Window wnd)
        {
            var col = this.Column as LiegtInColumn;
            if (col == null) return false;

            // The cast throws InvalidCastException if the data source does not implement
            // IDataManagerProperty.
            EMDocument doc = ((IDataManagerProperty)this.Column.DataSource).DataManager.Document;
            

            IEnumerable<GeographicLayer> assertables = GetLayers(doc);
            // With no usable layer, an information box titled with the application's product name
            // is shown and false is returned before any edit mode or undo starts.
            if (assertables.Count() == 0)
            {
                System.Windows.Forms.MessageBox.Show(
                    doc.Form,
                    CalculatedData_Geographic_Resources.LiegtInErrNoLayer,
                    System.Windows.Forms.Application.ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return false;
            }
            // The filtered layers are assigned before the dialog opens, so the column holds
            // exactly this list while it is edited.
            col.LayerEnumerator = assertables;

            // Columns without ILiegtInColumnEditMode skip both StartEdit and the matching EndEdit
            // in the finally block.
            var actCol = col as ILiegtInColumnEditMode;
            if (actCol != null) actCol.StartEdit();


            BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog dlg = new BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog();
            dlg.SelectedObject = col;
            dlg.ConstantHeader = true;
            dlg.Title = CalculatedData_Geographic_Resources.LiegtInSpalte;
            dlg.Caption = dlg.Title;
            dlg.Description = string.Empty;
            dlg.CaptionXamlImageDefinition = CalculatedData_Resources.LiegtInXaml;
            dlg.ConnectHelp(this.Column);


            // The description stays empty unless the column implements ILiegtInColumnDescription.
            var colDescr = col as ILiegtInColumnDescription;
            if (colDescr != null)
            {
                dlg.Description = colDescr.GetEditorDescription();
            }

            // The hook runs after the dialog is fully set up and before the undo container opens,
            // so subclasses can add or change pages.
            this.BeforeShowDialog(dlg);

            if (this.UseUndo)
            {
                doc.UndoManager.BeginContainer(
                    string.Format(CalculatedData_Resources.Bearbeiten, col.Caption), null);
            }

            try
            {
                // The undo entry is added before the dialog runs, so it is in the container ahead
                // of any change the dialog makes.
                if (this.UseUndo) doc.UndoManager.AddUndo("", new UndoCalculatedColumnEdit(col));
                if (dlg.ShowDialog(wnd) != DialogResult.OK)
                {
                    if (this.UseUndo) doc.UndoManager.CancelCurrentContainer();
                    return false;
                }

                // Runs only after OK, still inside the try, so an exception here still reaches
                // EndEdit and the container close.
                AfterShowDialog(dlg);
            }
            finally
            {
                // Runs on every exit path, including cancel and exceptions, closing the edit mode
                // and, when undo is on, the container.
                if (actCol != null) actCol.EndEdit();
                if (this.UseUndo) doc.UndoManager.EndContainer();
            }

            // A confirmed edit always invalidates the column, with or without undo.
            Invalidate();
            return true;
        }

    }
}
