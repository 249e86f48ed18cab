/*
 * Runs a tour-planning wizard and then writes its results into the document as tour, visit and
 * unplanned-visit tables. OnExecuteAsync resolves the plan settings, shows the wizard, runs the
 * TourPlanWorker under a progress dialog (or a silent progress operation when no UI is allowed),
 * and shows any warnings. It then creates or refills the result data sources and rewires the
 * bindings between them, all inside one undo container. RunTourPlan attaches ErrorHandler to the
 * worker so that errors during the run become warnings, aborts or user choices. Subclasses pick
 * the default plan mode and the progress title.
 */
using System;
using System.Data;
using System.Linq;
using System.Security.Permissions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.DataBinding.GenericBinding;
using BriveVik.Easymap.App.Doc;
using CYRINO.Easymap.Tours.Data;
using CYRINO.Easymap.Tours.UI;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using XS = CYRINO.XServer.Client;

namespace CYRINO.Easymap.Tours.Commands
{
    /// <summary>
    /// Base command for both planning modes; a subclass only overrides DefaultTourPlanMode and
    /// ModeTitle to change which stored settings are loaded and how the progress dialog is titled.
    /// </summary>
    internal class CreateTourBaseCommand : XamlCommand
    {
        /// <summary>
        /// The base text is the utilization text; the subclasses overwrite Text in their own
        /// constructors.
        /// </summary>
        public CreateTourBaseCommand(EMDocument doc) :
            base(Properties.Resources.cmdCreateUtilizationText)
        {
            this.Document = doc;
        }

        /// <summary>
        /// The document the results are written into; it is cleared on dispose, so the command
        /// cannot run after disposal.
        /// </summary>
        public EMDocument Document { get; private set; }

       protected override string GetXamlImageContent()
        {
            return Properties.Resources.Tours;
        }

        /// <summary>
        /// Base disposal runs first, and only then is the document reference dropped.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            this.Document = null;
        }

        /// <summary> TourPlanSettings to use. If null: take from Document or Registry or create new one. </summary>
        public TourPlanSettings Settings { get; set; }
        /// <summary> TourDataSource. If null: create new one. </summary>
        public TourDataSource TourDataSource { get; set; }

        /// <summary> Gets the Balance </summary>
        protected virtual TourPlanMode DefaultTourPlanMode { get { return TourPlanMode.Balance; } }
        /// <summary>
        /// Inserted into the progress title format; empty here, so the base class shows the format
        /// with an empty mode name.
        /// </summary>
        protected virtual string ModeTitle { get { return string.Empty; } }

        /// <summary>
        /// Nothing is written to the document unless the wizard and the run both end with OK and
        /// the worker produced both an employee table and a visit table.
        /// </summary>
        protected override async Task OnExecuteAsync(CommandExecuteArgs executeArgs)
        {

            // Unlicensed use returns silently, with no message and no wizard.
            if (!ToursPlugin.IsLicensed())
            {
                return;
            }

            var wizard = new TourWizard();
            wizard.Title = this.Text;
            wizard.Document = this.Document;

            TourPlanSettings settings = null;
            if (this.Settings == null)
            {
                // try document property
                try
                {
                    // The key combines a prefix with the mode, e.g. "Tours_Balance" for the
                    // Balance mode, so each mode keeps its own settings in the document.
                    var p = this.Document.DocumentProperties[string.Format("Tours_{0}", this.DefaultTourPlanMode)];
                    settings = p as TourPlanSettings;
                    if (settings == null)
                    {
                        // Fallback when the document holds no settings of this type: the settings
                        // stored in the registry under "Tours" with the mode name as value.
                        settings = LTXmlReaderHelper.DeserializeFromRegistry("Tours", this.DefaultTourPlanMode.ToString(), null) as TourPlanSettings;
                    }
                }
                catch (Exception ex)
                {
                    // A failure while reading stored settings is reported but does not stop the
                    // command; the default settings below are used instead.
                    ex.TraceAndReportError(true, true);
                }
                // Last fallback: fresh settings switched to this command's default mode.
                if (settings == null)
                {
                    settings = new TourPlanSettings();
                    settings.SetMode(this.DefaultTourPlanMode);
                }
            }
            else
            {
                settings = this.Settings;
            }
            // The wizard edits the result of Copy() rather than the resolved instance, whether it
            // came from the Settings property, the document or the registry.
            wizard.PlanSettings = settings.Copy();

            // Run in debug mode
            if (wizard.Debug || wizard.PlanSettings.Debug)
            {
                // Either flag turns on debug for both, so the wizard and the plan settings always
                // agree.
                wizard.PlanSettings.Debug = true;
                wizard.Debug = true;
            }

            // The worker starts with the wizard's settings; it is handed to the wizard so the
            // wizard pages can use it before the run.
            var worker = new TourPlanWorker(this.Document, wizard.PlanSettings);
            wizard.PlanWorker = worker;
            // Only the Balance mode gets its own help topic.
            if (wizard.PlanSettings.Mode == TourPlanMode.Balance) wizard.SetHelpProvider("ToursBalance");
            var res = wizard.ShowDialog(executeArgs.ExecutionContext.GetCallingWindow().ToWin32());
            if (res == DialogResult.OK)
            {
                // The wizard may have replaced its PlanSettings object, so the worker is pointed
                // at the current one before it runs; later the tour data source receives this same
                // object.
                worker.Settings = wizard.PlanSettings;
                // The result is reset so that only a progress dialog that closes with OK, or a
                // completed run without UI, lets the tables below be written.
                res = DialogResult.None;
                //run with progress
                var prgTitle = string.Format(Properties.Resources.prgTitle, this.ModeTitle);
                // With UI, the plan runs inside a cancellable progress dialog whose result decides
                // whether the tables are written.
                if (executeArgs.AllowUI)
                {
                    var prgForm = new AsyncProgressDialog(prgTitle,
                        (parentWindow, op) => RunTourPlan(parentWindow, op, worker), new CancellationTokenSource());
                    res = prgForm.ShowDialog(executeArgs.ExecutionContext.GetParentWindow());
                    // Awaiting the dialog's task after it closes makes sure the run has finished,
                    // and any exception from it surfaces, before results are read.
                    await prgForm.Task;
                }
                else
                {
                    // Without UI, the progress callback does nothing and no parent window is
                    // passed, so ErrorHandler never shows a message box.
                    var progress = new SimpleProgress(args => { });
                    using (var op = (SimpleProgressOperation)progress.BeginOperation(prgTitle, new CancellationTokenSource()))
                    {
                        // A completed silent run counts as OK; an exception here leaves the method
                        // before anything is written.
                        await RunTourPlan(null, op, worker);
                        res = DialogResult.OK;
                    }
                }
                if (res == DialogResult.OK)
                {
                    // Warnings are shown only with UI; cancelling that dialog discards the
                    // results, and with no UI the warnings are not shown at all.
                    if (worker.Warnings.Count > 0 && executeArgs.AllowUI)
                    {
                        pageWarnings warnings = new pageWarnings();
                        warnings.TourPlanWorker = worker;
                        WizardDialog wd = new WizardDialog();
                        wd.Pages.Add(warnings);
                        wd.UsePageCaptionAsTitle = true;
                        wd.ShowOkButton = true;
                        wd.FinishButtonText = wd.OkButtonText;
                        var r = wd.ShowDialog(executeArgs.ExecutionContext.GetParentWindow());

                        if (r == DialogResult.Cancel)
                        {
                            return; // cancel
                        }
                    }

                    // Ergebnisse?
                    if (worker.EmployeeTable == null || worker.VisitTable == null) return;

                    // All document changes below are grouped into one undo step; the finally block
                    // closes it even when a step throws.
                    this.Document.UndoManager?.BeginContainer(Properties.Resources.cmdCreateUtilizationText);
                    try
                    {
                        bool isNewEmployees = false, isNewVisits = false;

                        // Ergebnistabelle TourDataSource
                        TourDataSource ergebTourDs = null;
                        // An explicitly given TourDataSource wins; otherwise the table named in
                        // the settings from an earlier run is looked up. With neither, the result
                        // is null and a new table is created.
                        if (this.TourDataSource == null && !string.IsNullOrEmpty(worker.Settings.OutputToursTableName))
                        {
                            ergebTourDs = this.Document.DataManager.Items.FindLocal(worker.Settings.OutputToursTableName) as TourDataSource;
                        }
                        else
                        {
                            ergebTourDs = this.TourDataSource;
                        }
                        if (ergebTourDs != null)
                        {
                            // An existing table keeps its caption: it is saved before its data is
                            // swapped and restored after the columns and properties are updated.
                            var caption = ergebTourDs.Caption;
                            ergebTourDs.SetInnerDataSource(worker.EmployeeTable);
                            // A column the existing table lacks is added only for the travel
                            // distance, so a table created before distance output existed gains
                            // that column.
                            if (worker.EmployeeTable.Columns.Contains(EmployeeColumns.sumTravelDistance) &&
                                !ergebTourDs.Columns.Contains(EmployeeColumns.sumTravelDistance))
                            {
                                var col = worker.EmployeeTable.Columns[EmployeeColumns.sumTravelDistance];
                                var col2 = new Column(col);
                                ergebTourDs.Columns.Add(col2);
                            }

                            CopyExtendedProperties(ergebTourDs, worker.EmployeeTable);
                            ergebTourDs.Caption = caption;
                            ergebTourDs.Reset();
                            ergebTourDs.TourPlanSettings = wizard.PlanSettings;
                        }
                        else
                        {
                            // A new tour table always needs a fresh binding to its visit table,
                            // which this flag triggers further down.
                            isNewEmployees = true;
                            ergebTourDs = new TourDataSource(this.Document.DataManager);

                            ergebTourDs.SetInnerDataSource(worker.EmployeeTable);

                            ergebTourDs.PersistData = true;
                            ergebTourDs.AutoGenerateColumns();
                            CopyExtendedProperties(ergebTourDs, worker.EmployeeTable);
                            ergebTourDs.ReadOnly = false; // never readonly

                            ergebTourDs.Caption = wizard.PlanSettings.Caption + " - " + Properties.Resources.tblTitleTours;
                            // The caption is "<settings caption> - <tours title>", made unique
                            // among the document's local data sources, e.g. a second run with the
                            // same caption gets a different one.
                            ergebTourDs.Caption = this.Document.DataManager.GetNextCaptionLocal(ergebTourDs.Caption, false);
                            ergebTourDs.TourPlanSettings = wizard.PlanSettings;
                            // The tour table is registered with true as the second argument, the
                            // visit and unplanned tables below with false.
                            this.Document.CreateNewDataSource(ergebTourDs, true);

                        }
                        // Ergebnistabelle VisitDataSource
                        VisitDataSource ergebVisitDs = null;
                        // The visit table linked to the tour table is used first; only without one
                        // is the visits table named in the settings looked up by name.
                        if (ergebTourDs?.VisitDataSource == null && !string.IsNullOrEmpty(worker.Settings.OutputVisitsTableName))
                        {
                            ergebVisitDs = this.Document.DataManager.Items.FindLocal(worker.Settings.OutputVisitsTableName) as VisitDataSource;
                        }
                        else
                        {
                            ergebVisitDs = ergebTourDs?.VisitDataSource;
                        }

                        // Refilling an existing visit table mirrors the tour table: keep the
                        // caption, swap data, add a missing travel-distance column, copy column
                        // properties and reset.
                        if (ergebVisitDs != null)
                        {
                            var caption = ergebVisitDs.Caption;
                            ergebVisitDs.SetInnerDataSource(worker.VisitTable);

                            if (worker.VisitTable.Columns.Contains(VisitColumns.travelDistance) && !ergebVisitDs.Columns.Contains(VisitColumns.travelDistance))
                            {
                                var col = worker.VisitTable.Columns[VisitColumns.travelDistance];
                                var col2 = new Column(col);
                                ergebVisitDs.Columns.Add(col2);
                            }

                            CopyExtendedProperties(ergebVisitDs, worker.VisitTable);
                            ergebVisitDs.Caption = caption;
                            ergebVisitDs.Reset();
                        }
                        else
                        {
                            // Creating a new visit table sets no binding flag itself; the binding
                            // is created only when the tour table is new or an old binding to this
                            // table is removed below.
                            ergebVisitDs = new VisitDataSource(this.Document.DataManager);
                            ergebVisitDs.SetInnerDataSource(worker.VisitTable);

                            ergebVisitDs.PersistData = true;
                            ergebVisitDs.AutoGenerateColumns();
                            CopyExtendedProperties(ergebVisitDs, worker.VisitTable);
                            ergebVisitDs.ReadOnly = false; // never readonly

                            ergebVisitDs.Caption = wizard.PlanSettings.Caption + " - " + Properties.Resources.tblTitleVisits;
                            ergebVisitDs.Caption = this.Document.DataManager.GetNextCaptionLocal(ergebVisitDs.Caption, false);
                            this.Document.CreateNewDataSource(ergebVisitDs, false);

                        }

                        // Ergebnistabelle für UnplannedVisitDataSource
                        VisitDataSource ergebUnplannedVisitDs = null;
                        // Chosen like the visit table: the tour table's linked unplanned table
                        // first, then the one named in the settings.
                        if (ergebTourDs?.UnplannedVisitDataSource == null && !string.IsNullOrEmpty(worker.Settings.OutputUnplannedVisitsTableName))
                        {

                            ergebUnplannedVisitDs = this.Document.DataManager.Items.FindLocal(worker.Settings.OutputUnplannedVisitsTableName) as VisitDataSource;
                        }
                        else
                        {
                            ergebUnplannedVisitDs = ergebTourDs?.UnplannedVisitDataSource;
                        }

                        // Unplanned visits are written only when the worker produced such a table;
                        // otherwise the unplanned table found above is left untouched.
                        if (worker.UnplannedVisitTable != null)
                        {
                            if (ergebUnplannedVisitDs != null)
                            {
                                var caption = ergebUnplannedVisitDs.Caption;
                                ergebUnplannedVisitDs.SetInnerDataSource(worker.UnplannedVisitTable);

                                CopyExtendedProperties(ergebUnplannedVisitDs, worker.UnplannedVisitTable);
                                ergebUnplannedVisitDs.Caption = caption;
                                ergebUnplannedVisitDs.Reset();
                            }
                            else if (worker.Settings.Mode == TourPlanMode.Workload)
                            {
                                // A new unplanned table is created only in Workload mode; in
                                // Balance mode an unplanned table is updated only if one already
                                // exists.
                                isNewVisits = true;
                                ergebUnplannedVisitDs = new VisitDataSource(this.Document.DataManager);
                                ergebUnplannedVisitDs.SetInnerDataSource(worker.UnplannedVisitTable);

                                ergebUnplannedVisitDs.PersistData = true;
                                ergebUnplannedVisitDs.AutoGenerateColumns();
                                CopyExtendedProperties(ergebUnplannedVisitDs, worker.UnplannedVisitTable);
                                ergebUnplannedVisitDs.ReadOnly = false; // never readonly

                                ergebUnplannedVisitDs.Caption = wizard.PlanSettings.Caption + " - " + Properties.Resources.tblTitleUnplannedVisits;
                                ergebUnplannedVisitDs.Caption = this.Document.DataManager.GetNextCaptionLocal(ergebUnplannedVisitDs.Caption, false);
                                this.Document.CreateNewDataSource(ergebUnplannedVisitDs, false);

                            }

                            // Still null here when the mode is Balance and no unplanned table
                            // existed.
                            if (ergebUnplannedVisitDs != null)
                            {
                                // Each result table records the tour table's name as its parent.
                                ergebUnplannedVisitDs.TourDataSourceName = ergebTourDs.Name;
                            }
                        }

                        // ergebVisitDs is never null here, since it was either found or created
                        // above.
                        ergebVisitDs.TourDataSourceName = ergebTourDs.Name;

                        // Loeschweitergabe-Binding entfernen
                        var bindings = this.Document.FindBindings(ergebTourDs, typeof(LoeschweitergabeBinding));
                        // A LoeschweitergabeBinding from the tour table to the visit or unplanned
                        // table is marked deleted and replaced by a NodeGenericDependentBinding
                        // below, by setting the same flags used for new tables.
                        foreach (LoeschweitergabeBinding b in bindings.Cast<LoeschweitergabeBinding>())
                        {
                            // The null check on BindTo keeps a binding without a target from
                            // matching when no unplanned table exists and its name is null.
                            if (b.BindTo != null && b.BindTo == ergebVisitDs?.Name)
                            {
                                isNewEmployees = true;
                                b.Deleted = true;
                            }
                            if (b.BindTo != null && b.BindTo == ergebUnplannedVisitDs?.Name)
                            {
                                isNewVisits = true;
                                b.Deleted = true;
                            }
                        }

                        // Abhängigkeiten neu anlegen

                        if (isNewEmployees)
                        {
                            // Links the tour table's VisitDataSource property to the visit table
                            // and the visit table's TourDataSource property back to the tour
                            // table.
                            this.Document.CreateBinding(new NodeGenericDependentBinding(this.Document, ergebTourDs.Name, "VisitDataSource",
                                ergebVisitDs.Name, "TourDataSource"), ergebTourDs.Name, ergebVisitDs.Name, true, true);
                        }
                        if (isNewVisits)
                        {
                            this.Document.CreateBinding(new NodeGenericDependentBinding(this.Document, ergebTourDs.Name, "UnplannedVisitDataSource",
                                ergebUnplannedVisitDs.Name, "TourDataSource"), ergebTourDs.Name, ergebUnplannedVisitDs.Name, true, true);
                        }

                        // The settings object is the one stored on the tour table, so the next run
                        // finds these same tables by name; the unplanned name becomes null when
                        // there is no such table.
                        worker.Settings.OutputToursTableName = ergebTourDs.Name;
                        worker.Settings.OutputVisitsTableName = ergebVisitDs.Name;
                        worker.Settings.OutputUnplannedVisitsTableName = ergebUnplannedVisitDs?.Name;
                    }
                    finally
                    {
                        this.Document.UndoManager?.EndContainer();
                    }
                }
            }
        }

        /// <summary>
        /// Binds the worker's error callback to the current parent window and progress operation,
        /// then returns the run's task; parentWindow is null for a run without UI.
        /// </summary>
        private Task RunTourPlan(IWin32Window parentWindow, IProgressOperation op, TourPlanWorker worker)
        {
            worker.ErrorHandler = (t, e) => ErrorHandler(parentWindow, op, t, e);
            return worker.RunAsync(op);
        }

        /// <summary>
        /// Decides how a worker error is handled and returns that choice to the worker: Abort,
        /// Ignore, or the button the user picked.
        /// </summary>
        private DialogResult ErrorHandler(IWin32Window parentWindow, IProgressOperation op, TourPlanWorker worker, TourPlanWorker.Error error)
        {
            // Without a window, or when the run was cancelled, the error is kept as a warning and
            // the run is aborted without asking.
            if (parentWindow == null || error?.Exception is OperationCanceledException)
            {
                worker.AddWarning(op, error.Message, error.Exception);
                return DialogResult.Abort;
            }

            // XServer processing, invalid-value and parameter-conflict faults are recorded as
            // warnings and ignored without a prompt, so one bad input does not stop the whole run.
            if (error.Exception is TourPlanWorkerException tpwe)
            {
                if (tpwe.XServerError?.FaultInfo is XS.ProcessingFault ||
                    tpwe.XServerError?.FaultInfo is XS.InvalidValueFault ||
                    tpwe.XServerError?.FaultInfo is XS.ParameterConflictFault)
                {
                    worker.AddWarning(op, error.Message, error.Exception);
                    TraceHelper.TraceAndReportError(error.Message, error.Exception, true, true);
                    return DialogResult.Ignore;
                }
            }

            // The worker's message fills the placeholder of the ErrWorker resource text.
            var msgTxt = String.Format($"{Properties.Resources.ErrWorker}", error.Message);
            var res = MessageBox.Show(parentWindow,
                msgTxt, Application.ProductName,
                MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error);
            // Retry and Ignore are traced and reported; Abort is not, and only Ignore also keeps
            // the error as a warning.
            if (res == DialogResult.Retry || res == DialogResult.Ignore)
            {
                TraceHelper.TraceAndReportError(error.Message, error.Exception, true, true);
            }
            if (res == DialogResult.Ignore)
            {
                worker.AddWarning(op, error.Message, error.Exception);
            }
            return res;

        }

        /// <summary>
        /// Moves column settings from the worker's result table onto the data source columns with
        /// the same name; columns missing from the table are skipped.
        /// </summary>
        private void CopyExtendedProperties(DataSource dataSource, DataTable tbl)
        {
            foreach (Column c in dataSource.Columns)
            {
                // The DataTable name indexer gives null for a missing column, which the check
                // below relies on.
                var c2 = tbl.Columns[c.Name];
                if (c2 != null)
                {
                    // Exportieren von ExtendedProperties
                    if (c2.ExtendedProperties.TryGetValue("Visible", out var v) &&
                        string.Equals(v as string, bool.FalseString, StringComparison.OrdinalIgnoreCase))
                    {
                        c.Visible = false;
                    }

                    // After the visibility check, the table column's exported settings are
                    // imported into the data source column as text.
                    c.ExportAsText(c2.ExportAsText());
                }
            }
        }

    }
}
