using System;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Easymap.App.Analysen.Factory;
using BriveVik.Easymap.App.Analysen.PropertyPages;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis;

namespace BriveVik.Easymap.App.Analysen
{
	/// <summary>
	/// Inserts a new analysis of a base type into a document: the wizard chooses the derivat and the data
	/// basis, then the analysis is created, initialized and added (<see cref="AnalyseFactory"/>).
	/// </summary>
	public class AnalysisInitializationProcess
	{
		public AnalysisInitializationProcess(EMDocument doc)
		{
			if (doc == null)
				throw new ArgumentNullException(nameof(doc));
			Document = doc;
		}

		public EMDocument Document { get; private set; }

		/// <summary>
		/// The analysis definitions; <see cref="Analyseninformation.Default"/> when not set.
		/// </summary>
		public Analyseninformation Analyseninformation { get; set; }

		/// <summary>
		/// Name of the base type to insert.
		/// </summary>
		public string AnalyseGrundtyp { get; set; }

		/// <summary>
		/// The analysis inserted by the last run (null if cancelled).
		/// </summary>
		public Analysis Result { get; private set; }

		/// <summary>
		/// Shows the wizard and inserts the analysis when it is finished with OK, then opens its property pages.
		/// </summary>
		public void StartProcess(IWin32Window owner)
		{
			Result = null;
			var info = Analyseninformation ?? Analyseninformation.Default;
			var grundtyp = info[AnalyseGrundtyp];
			if (grundtyp == null)
				throw new InvalidOperationException(Analysen_Resources.AnalysisNotFound + ": " + AnalyseGrundtyp);

			var available = grundtyp.Derivate.Where(_d => _d.CanInsertDerivat(Document) == DerivatAvailabilities.Default).ToArray();
			if (available.Length == 0)
				return;
			var initial = available.FirstOrDefault(_d => _d.IsDefault) ?? available[0];
			// The subtype page is shown only when there is a choice of dimension.
			bool mustChooseSubtype = available.Select(_d => _d.Dimension?.Name).Distinct().Count() > 1;

			using (var wizard = new InsertNewAnalysisWizard())
			{
				wizard.Document = Document;
				wizard.Analyseninformation = info;
				wizard.Grundtyp = grundtyp;
				wizard.AddPages(initial, mustChooseSubtype);
				if (wizard.ShowDialog(owner) != DialogResult.OK)
					return;

				var derivat = wizard.Derivat;
				var settings = wizard.Settings;
				if (derivat == null || settings == null)
					return;

				var factory = new AnalyseFactory(Document);
				factory.AnalysisType = derivat.ImplementingType;
				factory.ImmediateAnalysisInitialize = derivat.InitAnalysis;
				var a = factory.Create();
				factory.InitializeAnalysis(a, settings);
				factory.Insert(a);
				if (settings.DataSource != null)
					Document.DocumentProperties.PropertyBag["LastSelTableForAnalysis"] = settings.DataSource.Name;
				Result = a;
				// Data column and classes are chosen on the analysis's property pages, opened as after a dropped table.
				Factories.Dialogs.PageSelectDropTableModeInternals.PropertyPageHelper.ShowPropertyWindowAsync(Document, a, owner).AssertCompleted();
			}
		}

		/// <summary>
		/// Creates a new instance of the analysis type (an error is shown and null returned when it
		/// fails). With a chart type the analysis is created with a chart of that type (e.g. a
		/// Diagrammanalyse with SimplePie or SimpleBar).
		/// </summary>
		public static Analysis CreateNewAnalysisInstance(Type analysisType, Type chartType)
		{
			var factory = new AnalyseFactory();
			factory.AnalysisType = analysisType;
			if (chartType != null)
				factory.CustomCreateAnalysisInstanceHandler = (t) => (Analysis)Activator.CreateInstance(t, chartType);
			try
			{
				return factory.Create();
			}
			catch (InvalidOperationException)
			{
				return null;
			}
		}

		/// <summary>
		/// Applies the application defaults (fonts) to an analysis created in code.
		/// </summary>
		public static void InitWithAppDefaults(Analysis a)
		{
			AnalyseFactory.InitWithAppDefaults(a);
		}

		/// <summary>
		/// Adds an analysis created in code to the document (with bindings, legend and undo).
		/// </summary>
		public static void AddAnalysisToDoc(Analysis a, EMDocument doc)
		{
			new AnalyseFactory(doc).Insert(a);
		}
	}
}
