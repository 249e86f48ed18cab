using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.Commands.GeographicLayerCommands.BegrenzungFestlegen;
using BriveVik.Easymap.Aggregation.Components.PointStructures;
using BriveVik.Easymap.Aggregation.Components.PropertyPages;
using BriveVik.Easymap.Aggregation.UI.PointStructures;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Maps.Providers;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Aggregation.Factories.PointStructures
{
	/// <summary>
	/// Erzeugt eine Punktebene (<see cref="EMPointStructure"/>) aus einer Tabelle: fragt die Einstellungen
	/// im Assistenten ab, legt die Struktur im Dokument an und fügt ihre Layer in die gewählten Karten ein.
	/// </summary>
	public class EMPointStructureFactory
	{
		/// <summary>
		/// Einstellungen, mit denen die Punktebene erzeugt wird.
		/// </summary>
		public class InitProperties
		{
			public enum DataAccessModes
			{
				UseTable,
				CopyTable
			}

			public enum UpdateModes
			{
				None,
				NewTable,
				MergeLeaveOld,
				PropertiesOnly
			}

			private readonly List<string> m_insertIntoMaps = new List<string>();

			/// <summary>
			/// Objekt (Tabelle), aus dem die Punkte stammen
			/// </summary>
			public object DataSourceProvider { get; set; }

			/// <summary>
			/// Die Tabelle hinter <see cref="DataSourceProvider"/>, oder null
			/// </summary>
			public IDataSource DataSource
			{
				get { return DataSourceProvider == null ? null : DataSourceProvider.ToDataSource(); }
			}

			public string KeyColumnName { get; set; }
			public string NameColumnName { get; set; }
			public string SingularEntityName { get; set; }
			public string PluralEntityName { get; set; }
			/// <summary>
			/// Bezeichnung der Punktebene, oder null für <see cref="PluralEntityName"/>
			/// </summary>
			public string Caption { get; set; }
			public IGeocoderComponent Geocoder { get; set; }
			public GeographicArea CompatibleMap { get; set; }
			internal BegrenzungDefinition BegrenzungDefinition { get; set; }
			public DataAccessModes DataAccessMode { get; set; }
			public UpdateModes UpdateMode { get; set; }

			/// <summary>
			/// Namen der Karten bzw. Blätter, in die die Layer eingefügt werden
			/// </summary>
			public List<string> InsertIntoMaps
			{
				get { return m_insertIntoMaps; }
			}
		}

		public enum ShowAskPropertiesUIModes
		{
			FullWizard,
			OhneEbenen
		}

		public class WizardDialogDisplayedArgs : EventArgs
		{
			public WizardDialogDisplayedArgs(WizardDialog wizardDialog)
			{
				WizardDialog = wizardDialog;
			}

			public WizardDialog WizardDialog { get; private set; }
		}

		public EMPointStructureFactory()
		{
			Properties = new InitProperties();
		}

		public EMDocument Document { get; set; }

		public InitProperties Properties { get; set; }

		/// <summary>
		/// Wird ausgelöst, bevor der Assistent angezeigt wird.
		/// </summary>
		public event EventHandler<WizardDialogDisplayedArgs> WizardDialogDisplayed;

		/// <summary>
		/// Die Tabellen des Dokuments, aus denen eine Punktebene erzeugt werden kann.
		/// </summary>
		public static IEnumerable<object> GetAvailableDataSources(EMDocument doc)
		{
			if (doc == null)
				return Enumerable.Empty<object>();
			return doc.DataSources.Where(ds => ds.ToDataSource() != null).Cast<object>().ToArray();
		}

		/// <summary>
		/// Zeigt den Assistenten; true, wenn er mit OK beendet wurde.
		/// </summary>
		public bool ShowAskPropertiesUI(IWin32Window parentWindow, ShowAskPropertiesUIModes mode)
		{
			if (Document == null) throw new InvalidOperationException("Kein Document gesetzt.");
			if (Properties == null) Properties = new InitProperties();

			using (DlgPointStructureSettings dlg = new DlgPointStructureSettings())
			{
				PagePointStructure[] pages = new PagePointStructure[] {
					dlg.PagePointStructureSettings,
					dlg.PagePointStructureBasisdaten,
					dlg.PagePointStructurePlatzierung,
					dlg.PagePointStructureAskInsertLayers
				};
				foreach (PagePointStructure page in pages)
				{
					page.Document = Document;
					page.Properties = Properties;
				}

				if (mode == ShowAskPropertiesUIModes.OhneEbenen)
					dlg.Pages.Remove(dlg.PagePointStructureAskInsertLayers);

				WizardDialogDisplayed?.Invoke(this, new WizardDialogDisplayedArgs(dlg));

				return dlg.ShowDialog(parentWindow) == DialogResult.OK;
			}
		}

		/// <summary>
		/// Legt die Punktebene nach <see cref="Properties"/> an und fügt sie dem Dokument hinzu.
		/// </summary>
		public IGeographicStructure Create()
		{
			if (Document == null) throw new InvalidOperationException("Kein Document gesetzt.");
			if (Properties == null) throw new InvalidOperationException("Keine Eigenschaften gesetzt.");

			IDataSource ds = Properties.DataSource;
			if (ds == null) throw new InvalidOperationException("***Keine Tabelle gewählt.");
			if (String.IsNullOrEmpty(Properties.KeyColumnName)) throw new InvalidOperationException("Keine Schlüsselspalte gewählt.");

			EMPointStructure st = new EMPointStructure();
			st.Document = Document;
			st.Name = Properties.PluralEntityName;
			st.Caption = Properties.Caption ?? Properties.PluralEntityName;
			st.SetEntityName(EntityNameArgs.Singular, Properties.SingularEntityName);
			st.SetEntityName(EntityNameArgs.Plural, Properties.PluralEntityName);
			st.KeyColumnName = Properties.KeyColumnName;
			// Only a linked table stays connected; with CopyTable the points below are the copy.
			if (Properties.DataAccessMode == InitProperties.DataAccessModes.UseTable)
				st.DataSourceProvider = Properties.DataSourceProvider;
			if (Properties.BegrenzungDefinition != null)
				st.Begrenzung = Helper.GetProjectedShape(Properties.BegrenzungDefinition, st.ProjectionSettings);
			st.InformationalPointStructureInitializationData = new PointStructureInformationalImportData(Document, Properties);

			FillElements(st, ds);

			Document.AggregationStructureManager.Items.Add(st);
			// Its commands (Kopieren, Basisdaten laden, ...), as EMAggregationStructureFactory.CreateControlUI gives a district level its own.
			var ui = new UI.ControlUI.PointStructures.PointStructureControlUI();
			ui.Document = Document;
			ui.ControlName = st.Name;
			Document.ControlUIManager.ControlUIs.Add(ui);
			ui.Bind();
			return st;
		}

		/// <summary>
		/// Ein Punkt je Zeile mit Schlüssel; die Lage liefert der Geocoder (ohne Geocoder oder
		/// ungültige Lage: Punkt ohne Platzierung).
		/// </summary>
		internal void FillElements(EMPointStructure st, IDataSource ds)
		{
			Column keyColumn = ds.Columns[Properties.KeyColumnName];
			Column nameColumn = String.IsNullOrEmpty(Properties.NameColumnName) ? null : ds.Columns[Properties.NameColumnName];
			var writer = st.GetDataWriter();

			foreach (object row in ds)
			{
				object key = keyColumn[row];
				if (key == null || key is DBNull)
					continue;
				if (!writer.AddElement(key))
					continue;

				if (nameColumn != null)
				{
					object name = nameColumn[row];
					if (name != null && !(name is DBNull))
						writer.SetElementName(key, Convert.ToString(name));
				}

				if (Properties.Geocoder != null)
				{
					IGeoCoordinate pos = Properties.Geocoder.GetPosition(ds, row);
					if (pos != null && pos.IsValid())
						writer.SetElementLatLonParentPlacement(key, pos.ToPoint(SpatialReference.LatLonWGS84));
				}
			}
		}

		/// <summary>
		/// Fügt die Layer der Struktur in die Karten bzw. Blätter aus <see cref="InitProperties.InsertIntoMaps"/> ein.
		/// </summary>
		public void InsertLayers(EMPointStructure st)
		{
			if (Document == null) throw new InvalidOperationException("Kein Document gesetzt.");
			if (st == null) throw new ArgumentNullException(nameof(st));

			foreach (string name in Properties.InsertIntoMaps)
			{
				WindowlessContainer container =
					(WindowlessContainer)LTComponentHelper.FindByType<GeographicArea>(Document.NodeManager, false).FirstOrDefault(ga => ga.Name == name)
					?? LTComponentHelper.FindByType<Paper>(Document.NodeManager, false).FirstOrDefault(p => p.Name == name);
				if (container == null)
					continue;

				EMPointStructureLogicalLayerFactory factory = new EMPointStructureLogicalLayerFactory(st);
				factory.Document = Document;
				factory.CreateAndInsert(container);
			}
		}
	}
}
