/*
 * Runs a tour plan chosen in a wizard and stores its result as two linked tables in the document.
 * OnExecuteAsync shows the wizard with shared settings and a TourPlanWorker, then runs the worker
 * under a progress dialog, or under a silent progress operation when no UI is allowed. RunTourPlan
 * attaches ErrorHandler so that errors from the worker can prompt the user. Only a run that ends
 * with OK and yields both result tables leads to the visits and tours data sources being created
 * or reused inside one undo container. Their names are then written back into the settings, which
 * Settings keeps for the next run.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Interfaces;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.Commands;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.Commands;
using BriveVik.Maps.Providers;
using BriveVik.Undo;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.Scripting;
using CYRINO.Easymap.Tours.Data;
using BriveVik.Maps.Analysis;
using BriveVik.Common.Logging;
using BriveVik.Common.Controls;
using BriveVik.Maps.Providers.Geocoding;
using BriveVik.Easymap.App.DataBinding.GenericBinding;
using CYRINO.Easymap.Tours.UI;

namespace CYRINO.Easymap.Tours.Commands
{
	class CreateTourPlanCommand : EMPredefinedCommand
	{
		/// <summary>
		/// The command text comes from resources, and the document is held until Dispose clears it.
		/// </summary>
		public CreateTourPlanCommand( EMDocument doc ) : base( Properties.Resources.cmdCreateTourPlanText )
		{
			this.Document = doc;
		}

		public EMDocument Document { get; private set; }

		protected override string GetXamlImageContent()
		{
			return Properties.Resources.Tours;
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );

			this.Document  = null;
		}

		/// <summary>
		/// Holds the settings of the last successful run, which include the output table names so
		/// that a later run reuses those tables; when null, a new TourPlanSettings is used.
		/// </summary>
		public TourPlanSettings Settings { get; set; }

		protected override async Task OnExecuteAsync( CommandExecuteArgs executeArgs )
		{
			// Without a license the command returns silently, with no message.
			if (!ToursPlugin.IsLicensed())
				return;

			var wizard = new TourWizard();
			wizard.Title = Properties.Resources.cmdCreateTourPlanText;
			wizard.Document = this.Document;
			var settings = this.Settings ?? new TourPlanSettings();
			wizard.PlanSettings = settings;
			// The worker is created before the wizard opens and handed to it, so the wizard can
			// work with the same worker the plan later runs on.
			var planWorker = new TourPlanWorker( this.Document, wizard.PlanSettings );
			wizard.PlanWorker = planWorker;

			var result = wizard.ShowDialog( executeArgs.ExecutionContext.GetCallingWindow().ToWin32() );
			
			if (result == System.Windows.Forms.DialogResult.OK)
			{
				// The worker is given the wizard's PlanSettings as they stand after the dialog
				// closes.
				planWorker.Settings = wizard.PlanSettings;
				// Reset so tables are written only if the plan runs to completion (OK).
				result = System.Windows.Forms.DialogResult.None;
				if (executeArgs.AllowUI())
				{
					// The progress dialog calls RunTourPlan with its own window, so worker errors
					// can show a message box; the dialog's result decides whether tables are
					// written.
					var progress = new AsyncProgressDialog( Properties.Resources.prg, (parentWindow, op ) => RunTourPlan( parentWindow, op, planWorker ), new CancellationTokenSource() );
					result = progress.ShowDialog( executeArgs.ExecutionContext.GetParentWindow() );
					// Awaiting the dialog's task ensures the run has finished before the worker's
					// tables are read.
					await progress.Task;
				}
				else
				{
					// Without UI there is no dialog; a run that ends without error or cancellation
					// counts as OK.
					var simpleProgress = new SimpleProgress( args=>{} );
					using( SimpleProgressOperation op = (SimpleProgressOperation) simpleProgress.BeginOperation( Properties.Resources.prg, new CancellationTokenSource() ))
					{
						// With a null window, ErrorHandler answers Abort for every error without
						// asking the user.
						await this.RunTourPlan( null, op, planWorker );
						result = System.Windows.Forms.DialogResult.OK;
					}
				}

				if (result == System.Windows.Forms.DialogResult.OK)
				{
					// If either result table is missing, nothing is written and no undo container
					// is opened.
					if ( planWorker.EmployeeTable == null || planWorker.VisitTable == null)
						return;
	
					// Add tables

					Document.UndoManager?.BeginContainer( Properties.Resources.cmdCreateTourPlanText );
					// EndContainer runs in finally, so the undo container is closed even if
					// creating a table throws.
					try
					{
						// Store Datasources
						// Create new tables
						var addBinding = true;
						VisitDataSource dsVisits = null;

						// The table named in the settings is reused only if it exists and is a
						// VisitDataSource; otherwise the `as` yields null and a new table is
						// created.
						if( !String.IsNullOrEmpty( planWorker.Settings.OutputVisitsTableName ) )
							dsVisits = Document.DataManager.Items.FindLocal(planWorker.Settings.OutputVisitsTableName) as VisitDataSource;
						if ( dsVisits != null ) // reuse table
						{
							// rebind
							var caption = dsVisits.Caption;
							// The caption is saved and restored around SetInnerDataSource, so
							// rebinding to new data keeps the table's current caption.
							dsVisits.SetInnerDataSource( planWorker.VisitTable );
							dsVisits.Caption = caption;
							// refresh
							dsVisits.Reset();
						}
						else
						{
							dsVisits = new VisitDataSource( Document.DataManager );
							dsVisits.SetInnerDataSource( planWorker.VisitTable );
							dsVisits.PersistData = true;
							dsVisits.AutoGenerateColumns();
							dsVisits.ReadOnly = false;
							dsVisits.Caption = wizard.PlanSettings.Caption + " - " + Properties.Resources.tblTitleVisits;
							// The caption is built from the plan caption and a resource title,
							// then passed through GetNextCaptionLocal before the source is added
							// to the document.
							dsVisits.Caption = Document.DataManager.GetNextCaptionLocal( dsVisits.Caption );
							DocumentHelper.CreateNewDataSource( this.Document, dsVisits );
						}

						TourDataSource dsEmployees = null;
						if (!String.IsNullOrEmpty( planWorker.Settings.OutputToursTableName ))
							dsEmployees = Document.DataManager.Items.FindLocal(planWorker.Settings.OutputToursTableName) as TourDataSource;
						if ( dsEmployees != null ) // reuse table
						{
							// Reusing the tours table skips adding the binding; if only the visits
							// table is reused, a new binding is still added.
							addBinding = false;
							// rebind
							var caption = dsEmployees.Caption;
							dsEmployees.SetInnerDataSource( planWorker.EmployeeTable );
							dsEmployees.Caption = caption;
							// refresh
							dsEmployees.Reset();
							dsEmployees.TourPlanSettings = wizard.PlanSettings;
						}
						else // create table
						{
							dsEmployees = new TourDataSource( Document.DataManager );
							dsEmployees.SetInnerDataSource( planWorker.EmployeeTable );
							dsEmployees.PersistData = true;
							dsEmployees.AutoGenerateColumns();
							dsEmployees.ReadOnly = false;
							dsEmployees.Caption = wizard.PlanSettings.Caption + " - " + Properties.Resources.tblTitleTours;
							dsEmployees.Caption = Document.DataManager.GetNextCaptionLocal( dsEmployees.Caption );
							dsEmployees.TourPlanSettings = wizard.PlanSettings;
							DocumentHelper.CreateNewDataSource( this.Document, dsEmployees, true );
						}

						// Bind tables
						if (addBinding)
							Document.DataBindingManager.Items.Add( new LoeschweitergabeBinding( Document, dsEmployees, dsVisits ) );

						// Writing back the final names lets the next run find these tables, and
						// the visits table records the tours table it belongs to.
						planWorker.Settings.OutputToursTableName = dsEmployees.Name;
						planWorker.Settings.OutputVisitsTableName = dsVisits.Name;
						dsVisits.TourDataSourceName = dsEmployees.Name;
						this.Settings = planWorker.Settings;
					}
					finally
					{
						Document.UndoManager?.EndContainer();
					}
				}
			}
		}

		private Task RunTourPlan( System.Windows.Forms.IWin32Window parentWindow, IProgressOperation op, TourPlanWorker worker )
		{
			// The handler is set before each run and captures that run's window.
			worker.ErrorHandler = (error)=> ErrorHandler( parentWindow, error );
			return worker.RunAsync( op );
		}

		private System.Windows.Forms.DialogResult ErrorHandler( System.Windows.Forms.IWin32Window parentWindow, TourPlanWorker.Error error )
		{
			// Cancellation, or a run without a window, ends with Abort and shows no message.
			if (parentWindow == null || error?.Exception is OperationCanceledException)
				return System.Windows.Forms.DialogResult.Abort;
			
			var text = String.Format( Properties.Resources.ErrWorker, error.Message );
			var result = System.Windows.Forms.MessageBox.Show( parentWindow, text, System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.AbortRetryIgnore, System.Windows.Forms.MessageBoxIcon.Error );
			// Retry and Ignore also report the error to the trace; the user's choice is returned
			// to the worker.
			if ( result == System.Windows.Forms.DialogResult.Retry || result == System.Windows.Forms.DialogResult.Ignore )
				TraceHelper.TraceAndReportError( error.Message, error.Exception );
			
			return result;
		}
	}
}
