/*
 * Creates a new district hierarchy from the choices made in a NewHierarchyWizard. OnUpdate enables
 * the command when a StructureCommonCreationInfoFactory reports CanCreate, and makes it visible
 * only when the plugin state exists and uses Planungsmodus. OnExecuteAsync hides the
 * Distriktverwaltung, shows the wizard, and on OK runs the creation factory inside one undo
 * container behind a PleaseWait window. After that it shows the table selection and the
 * Distriktverwaltung again. A cancelled creation is undone as a whole, and CleanUp always releases
 * the wizard and its temporary data sources.
 */
using System;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;

using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Factories;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard;

using BriveVik.Easymap.App;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc;

using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Maps.Aggregation.Physical;

using BriveVik.Maps.Analysis;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.MELRANIA;

using BriveVik.Geometry;
using BriveVik.Common.ComponentModel;

using System.Threading.Tasks;

namespace BriveVik.Easymap.Aggregation.Commands
{
	[System.ComponentModel.Category("00_Global")]
	public class CommandNeueDistrikthierarchie : XamlCommand
	{
		private EMDocument m_doc;
		/// <summary>
		/// Kept between GetStructureCommonCreationInfo and CleanUp, so the wizard outlives its
		/// dialog until the creation is finished.
		/// </summary>
		private NewHierarchyWizard _currentWizard;

		public CommandNeueDistrikthierarchie(EMDocument doc) : base(Description)
		{
			this.Name = DefaultName;
			this.SupportsMultiselect = true;

			InitializeComponent();

			m_doc = doc;

			this.Text = Command_Resources.CommandNeueDistrikthierarchieDesc;
			this.ToolTipText = this.Text;
		}

		private void InitializeComponent()
		{
		}

		static public string DefaultName
		{
			get
			{
				return "CommandNeueDistrikthierarchie";
			}
		}

		static public string Description
		{
			get
			{
				return Command_Resources.CommandNeueDistrikthierarchieDesc;
			}
		}
		#region Properties

		public EMDocument Document
		{
			get
			{
				return m_doc;
			}
		}
		#endregion

		private string SolidCaption
		{
			get
			{
				// Example: a description ending in "..." loses those three dots, and the result is
				// used as wizard title and undo caption.
				return Description.Replace("...", string.Empty);
			}
		}
		protected virtual void OnInitWizard(WizardDialog wd)
		{
			// The cast throws InvalidCastException for any WizardDialog that is not a
			// NewHierarchyWizard.
			NewHierarchyWizard nhw = (NewHierarchyWizard)wd;

			nhw.Document = Document;
			nhw.Title = SolidCaption;
			nhw.CaptionXamlImageDefinition = GetXamlImageContent();
			nhw.ApplyPageImage = false;
		}

		internal virtual StructureCommonCreationInfo GetStructureCommonCreationInfo()
		{
			_currentWizard = new NewHierarchyWizard();

			OnInitWizard(_currentWizard);

			// Any result other than OK cleans up at once and returns null, which makes
			// OnExecuteAsync return without creating anything.
			if (_currentWizard.ShowDialog(Document.MainForm) != DialogResult.OK)
			{
				CleanUp();
				return null;
			}

			return _currentWizard.CreationInfo;
		}

		/// <summary>
		/// Alle temporären Objekte werden gelöscht
		/// </summary>
		internal virtual void CleanUp()
		{
			if (_currentWizard != null)
			{
				// Temporary data sources are deleted before the wizard is disposed, and the field
				// is cleared so a second call does nothing.
				_currentWizard.DeleteTemporaryDataSources();
				_currentWizard.Dispose();
				_currentWizard = null;
			}
		}


		protected override async Task OnExecuteAsync(CommandExecuteArgs executeArgs)
		{
			if (Document == null)
				throw new InvalidOperationException();

			AggregationPluginState.ShowDistriktverwaltung(Document, false);

			StructureCommonCreationInfo sci = GetStructureCommonCreationInfo();
			if (sci == null)
				return;


			CreateFromStructureCreationInfoFactory factory = new CreateFromStructureCreationInfoFactory();
			factory.Document = Document;

			bool wasCanceled = false;

			using (System.Windows.Forms.PleaseWait w = new System.Windows.Forms.PleaseWait(Document.Form))
			{
				try
				{
					// The handler is attached here and detached in finally, so the document never
					// keeps it after this run.
					factory.ProgressChanged += Document.SomeProgressChanged;
					factory.AllowCancel = true;

					// Creating is an undo action (inside created data are no undo actions and therefor no jobs are performed)
					Document.UndoManager.BeginContainer(SolidCaption, null);

					try
					{
						factory.Create(sci);

						await Document.ShowTabellenauswahlAsync(false);

						AggregationPluginState.ShowDistriktverwaltung(Document, true);
						sci.SaveLastChoose(Document);
					}
					catch (OperationCanceledException)
					{
						// Only cancellation is absorbed here; other exceptions leave through the
						// finally block after the container is closed and the wizard cleaned up.
						wasCanceled = true;
					}
				}
				finally
				{
					factory.ProgressChanged -= Document.SomeProgressChanged;
					Document.UndoManager.EndContainer();

					CleanUp();
				}
			}

			// Runs after EndContainer, so the single Undo reverts the whole closed creation
			// container.
			if (wasCanceled)
				Rollback();
		}

		private void Rollback()
		{
			try
			{
				Document.UndoManager.Undo();

				// Erstellung einer Distrikthierarchie wird nicht von der Canceln-Aktion einbezogen
				// Redo ist unsinnig und daher weg.
				Document.UndoManager.RedoContainers.Clear();
			}
			catch (Exception ex)
			{
				TraceHelper.TraceAndReportError(ex, true, true);
			}
		}


		protected override void OnUpdate(CommandUpdateArgs updateArgs)
		{
			base.OnUpdate(updateArgs);

			bool enable = false;

			if (Document != null)
			{
				StructureCommonCreationInfoFactory f = new StructureCommonCreationInfoFactory();

				f.Document = Document;

				try
				{
					// Any exception from CanCreate leaves the command disabled instead of failing
					// the update.
					enable = f.CanCreate;
				}
				catch { }

				f.Dispose();
			}

			Enabled = enable;

			AggregationPluginState state = AggregationPluginState.GetAggregationPluginState(Document);
			// Visibility depends on the plugin state alone: a missing state or Planungsmodus
			// turned off hides the command.
			Visible = state != null && state.DocumentWideProperties.UsePlanungsmodus;
		}

		protected override string GetXamlImageContent()
		{
			return Command_Resources.GebietsstrukturNew;
		}
	}
}
