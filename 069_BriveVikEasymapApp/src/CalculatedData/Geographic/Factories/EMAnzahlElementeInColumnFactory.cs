/*
 * Provides factories that create and initialise calculated columns: a count-in column, a generic
 * liegt-in column with its geocoded variant, and a latitude and longitude pair of
 * representative-point columns. Create builds the columns, attaches the data source and sets a
 * default caption. Init presets values, runs the first column's editor on the document form, and
 * only after OK registers data bindings with the document's binding manager. Init returns false
 * without adding bindings when a column has the wrong type, the data source has too few columns,
 * no editor is available, or the editor returns false.
 */
using System;
using System.Design;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns.Editor;
using BriveVik.Easymap.App.CalculatedData.Geographic.Bindings;
using BriveVik.Easymap.App.CalculatedData.Geographic.Editors;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Data.CalculatedColumns;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Easymap.App.CalculatedData.Geographic;

namespace BriveVik.Easymap.App.CalculatedData.Geographic.Factories
{
    public class EMAnzahlElementeInColumnFactory : EMCalculatedColumnFactory
	{
		public EMAnzahlElementeInColumnFactory()
			: base()
		{
			Caption = CalculatedData_Geographic_Resources.AnzahlElementeInColumnDefCaption;
		}

		protected override String GetXamlImageContent ()
		{
            return CalculatedData_Resources.AnzahlElementeInXaml;
		}

		public override bool IsAvailable
		{
			get
			{
				return base.IsAvailable;
			}
		}

		public override Column[] Create(DataSourceBase dataSource)
		{
			EMAnzahlElementeInColumn s = new EMAnzahlElementeInColumn();
			s.Caption = CalculatedData_Geographic_Resources.AnzahlElementeInColumnDefCaption;
			s.SetDataSourceCore(dataSource);
			return new Column[] {s};

		}

		/// <summary>
		/// Uses the first register entry that the RowStateManager holds for this data source. If
		/// one exists and a compatible layer is found for its layer key, that entry presets the key
		/// column and layer, and the method returns true. Otherwise it returns false and leaves col
		/// untouched. A compatible layer that is not a GeographicLayer sets Layer to null.
		/// </summary>
		bool InitWithKopplung (IDataSource dataSource, EMAnzahlElementeInColumn col)
		{
			var d = Document.RowStateManager.Register.FindByDataSource (dataSource).FirstOrDefault();
			if (d == null)
				return false;
			var l = Document.RowStateManager.FindCompatibleLayer (d.LayerKey);
			if (l == null)
				return false;

			col.KeyColumnName = d.ColumnName;
			col.Layer = l as GeographicLayer;
			return true;
		}

		public override bool Init(IDataSource dataSource, Column[] columns)
		{
			// Only the first column is initialised.
			EMAnzahlElementeInColumn sc = columns[0] as EMAnzahlElementeInColumn;
			if (sc == null)
				return false;

			// Check if Source contains other columns;
			if (dataSource.Columns.Count <= 1)
				return false;

			// Get the Column Editor
			ICalculatedColumnEditor cce = columns[0] as ICalculatedColumnEditor;
			EMCalculatedColumnEditor ce = cce.GetCalculatedColumnEditor() as EMCalculatedColumnEditor;
			if (ce == null)
				return false;

            // Presets the first analysis layer from the editor's list, or null when there is none.
            sc.AnalyseLayer = EMAnzahlElementeInColumnEditor.GetAnalyseLayers(Document).FirstOrDefault();

            // Without a coupling entry, the first layer and the best-matching key column are
            // preset instead.
            if (!InitWithKopplung(dataSource,sc)) {
				// Vorbelegen ...
				sc.Layer = EMAnzahlElementeInColumnEditor.GetLayers(Document).FirstOrDefault();
				sc.KeyColumnName = EMAnzahlElementeInColumnEditor.GetBestKeyColumn(sc);
				EMAnzahlElementeInColumnEditor.GetBestKeyColumn(sc);
			}


			// ... und Editor aufrufen
			if (!ce.Edit (Document.Form))
				return false;

			// Zum Schluß noch die Bindung zwischen der Area Column und der Spalte
			// einstellen
			AnzahlElementeInColumnLayerBinding ab = new AnzahlElementeInColumnLayerBinding(columns[0] as EMAnzahlElementeInColumn);
			// Two bindings are registered, one tied to the layer and one to the analysis layer.
			ab.Document = Document;
			Document.DataBindingManager.DataBindings.Add(ab);

            AnzahlElementeInColumnAnalyseBinding ab1 = new AnzahlElementeInColumnAnalyseBinding(columns[0] as EMAnzahlElementeInColumn);
            ab1.Document = Document;
            Document.DataBindingManager.DataBindings.Add(ab1);

			return true;
		}
	}
}

namespace BriveVik.Easymap.App.CalculatedData.Geographic.Factories
{
	public abstract class EMGenericLiegtInColumnFactory : EMCalculatedColumnFactory
	{
		/// <summary>
		/// Init requires the created column to be a LiegtInColumn that also implements
		/// ICalculatedColumnEditor.
		/// </summary>
		protected abstract Column CreateColumn ();

		public EMGenericLiegtInColumnFactory()
			:base()
		{
			Caption = CalculatedData_Geographic_Resources.LiegtInGebietColumnDefCaption;
		}

		protected override String GetXamlImageContent ()
		{
			return CalculatedData_Resources.LiegtInXaml;
		}

		public override bool IsAvailable
		{
			get { return base.IsAvailable; }
		}

		public override Column[] Create(DataSourceBase dataSource)
		{
			Column s = CreateColumn ();
			s.Caption = CalculatedData_Geographic_Resources.LiegtInGebietColumnDefCaption; ;
			s.SetDataSourceCore(dataSource);
			return new Column[] {s};
		}

		/// <summary>
		/// Matches case-insensitively only when s is lowercase, because the caption is lowercased
		/// but s is not. It returns the column's Name, not its caption. For example, s = "ort" with
		/// captions "Id" and "Wohnort" returns the name of the "Wohnort" column. Without a match it
		/// falls back to the first column.
		/// </summary>
		protected String GetFirstColumnOrColumnWithName (IDataSource ds, String s)
		{
			foreach (Column c in ds.Columns) {
				if (c.Caption.ToLower ().Contains (s))
					return c.Name;
			}
			return ds.Columns[0].Name;

		}
		/// <summary>
		/// Initialisierung der LiegtIn Spalte geokodiert
		/// </summary>
		public override bool Init(IDataSource dataSource, Column[] columns)
		{	
			Maps.Analysis.Data.CalculatedColumns.LiegtInColumn sc = columns[0] as Maps.Analysis.Data.CalculatedColumns.LiegtInColumn;
			if (sc == null)
				return false;

			// Check if Source contains other columns;
			if (dataSource.Columns.Count <= 1)
				return false;

			// Get the Column Editor
			ICalculatedColumnEditor cce = columns[0] as ICalculatedColumnEditor;
			EMCalculatedColumnEditor ce = cce.GetCalculatedColumnEditor() as EMCalculatedColumnEditor;
			if (ce == null)
				return false;
			
			// Vorbelegen ...
			sc.Layer = EMLiegtInColumnEditor.GetLayers (this.Document).FirstOrDefault ();
			
			// ... und Editor aufrufen
			if (!ce.Edit (Document.Form))
				return false;
			
			// Zum Schluß noch die Bindung zwischen der Area Column und der Spalte
			// einstellen
			LiegtInColumnLayerBinding ab = new LiegtInColumnLayerBinding(columns[0] as Maps.Analysis.Data.CalculatedColumns.LiegtInColumn);
			ab.Document = Document;
			Document.DataBindingManager.DataBindings.Add(ab);
			// The type converter is set only after the editor succeeds.
			columns[0].TypeConverter = new TypeConverters.LiegtInColumnTypeConverter ();
			
			return true;
		}
	}
}

namespace BriveVik.Easymap.App.CalculatedData.Geographic.Factories
{
	

	public class EMLiegtInColumnGeocodedFactory : EMGenericLiegtInColumnFactory
	{
		/// <summary>
		/// Supplies the geocoded column, so this factory inherits all of its Create and Init
		/// behaviour from the generic factory.
		/// </summary>
		protected override Column CreateColumn ()
		{
			EMLiegtInColumnGeocoded s = new EMLiegtInColumnGeocoded();
			return s;
		}
	}
}

namespace BriveVik.Easymap.App.CalculatedData.Geographic.Factories
{
	/// <summary>
	/// Factory zur Berechnung einer Koordinate
	/// </summary>
	public class EMRepresentativePointColumnFactory : EMCalculatedColumnFactory
	{
		public EMRepresentativePointColumnFactory()
			: base()
		{
			Caption = "Nummer geokodieren";
		}

		
		protected override String GetXamlImageContent ()
		{
			// No image content.
			return null;
		}

		/// <summary>
		/// The first column is Lat and the second Lon, both on the same data source; Init depends
		/// on this order.
		/// </summary>
		protected Column[] CreateColumns(DataSourceBase dataSource)
		{
            EMRepresentativePointColumn s = new EMRepresentativePointColumn();
			s.LatLonMode = RepresentativePointColumn.LatLonModes.Lat;

            EMRepresentativePointColumn s2 = new EMRepresentativePointColumn();
			s2.LatLonMode = RepresentativePointColumn.LatLonModes.Lon;
			
			s.SetDataSourceCore(dataSource);
			s2.SetDataSourceCore(dataSource);
			return new Column[] {s,s2};
		}

		/// <summary>
		/// Builds the source list from the document and presets the first valid source, or null
		/// when there is none.
		/// </summary>
		protected void InitDefaults (EMRepresentativePointColumn rpc, IDataSource dataSource)
		{
			rpc.InitAvailableSources (this.Document);
			rpc.Source = rpc._SourcePropWraps.FirstOrDefault ();

		}
		
		public override Column[] Create(DataSourceBase dataSource)
		{
			Column[] cols = CreateColumns(dataSource);
			foreach (Column c in cols)
				c.Caption = "Nummer geokodieren";
			return cols;
		}

		protected String GetFirstColumnOrColumnWithName (IDataSource ds, String s)
		{
			foreach (Column c in ds.Columns) {
				if (c.Caption.ToLower ().Contains (s))
					return c.Name;
			}
			return ds.Columns[0].Name;

		}

        public override bool Init(IDataSource dataSource, Column[] columns)
		{	
			// Works only on the two-column pair produced by Create.
			if (columns.Length != 2)
				return false;
            EMRepresentativePointColumn latCol = columns[0] as EMRepresentativePointColumn;
			if (latCol == null)
				return false;
			
			// Check if Source contains other columns;
			if (dataSource.Columns.Count < 1)
				return false;
			
			// Get the Column Editor
			ICalculatedColumnEditor cce = columns[0] as ICalculatedColumnEditor;
			EMCalculatedColumnEditor ce = cce.GetCalculatedColumnEditor() as EMCalculatedColumnEditor;
			if (ce == null)
				return false;
			
			// Vorbelegen ...
			
			InitDefaults(latCol, dataSource);

			// ... und Editor aufrufen
			if (!ce.Edit (Document.Form))
				return false;
			
            // Copies Source and key column from the edited first column and gives the second
            // column the opposite mode. If the dialog switched the first column to Lon, the second
            // becomes Lat, so the pair always has one of each.
            EMRepresentativePointColumn lonCol = columns[1] as EMRepresentativePointColumn;
			if (lonCol != null) {
				lonCol.Source = latCol.Source;
				lonCol.KeyColumnName = latCol.KeyColumnName;
				lonCol.LatLonMode = latCol.LatLonMode == RepresentativePointColumn.LatLonModes.Lon ? RepresentativePointColumn.LatLonModes.Lat : RepresentativePointColumn.LatLonModes.Lon;
			}
            // Each column gets a caption from its mode and source, for example "<Breitengrad
            // resource> (Kreise)", and its own source binding.
            foreach (EMRepresentativePointColumn rpc in columns)
			{
				rpc.SetAutoCaption ();
				// Zum Schluß noch die Bindung zwischen der Area Column und der Spalte
				// einstellen
				RepresentativePointColumnSourceBinding ab = new RepresentativePointColumnSourceBinding(rpc);
				ab.Document = Document;
				Document.DataBindingManager.DataBindings.Add(ab);
			}
			
			return true;
		}
	}
}
