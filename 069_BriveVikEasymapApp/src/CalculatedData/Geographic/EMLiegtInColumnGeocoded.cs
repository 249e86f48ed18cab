/*
 * Defines a calculated column, derived from LiegtInColumnGeocoded, that plugs into the app's
 * column-editor mechanism by returning an EMLiegtInColumnGeocodedEditor. It finds its owning
 * EMDocument through the data source's data manager. It can also export and restore the geocoder's
 * property bindings as a hashtable. GetGeocoderBoundProperties reads the bindings from the
 * geocoder's binding descriptors. SetGeocoderBoundProperties resolves each stored name in the
 * document and assigns the object back by reflection.
 */
using System.Collections;
using System.Drawing.Drawing2D;
using System.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Help;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Data.CalculatedColumns;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;

using BriveVik.Maps.Providers;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.CalculatedData.Geographic.Editors;
using Microsoft.Win32;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common.Columns.Editor;
using BriveVik.Easymap.App.CalculatedData.Geographic.Bindings;

namespace BriveVik.Easymap.App.CalculatedData.Geographic
{
	[LTHelp("LiegtInSpalte")]
	class EMLiegtInColumnGeocoded:LiegtInColumnGeocoded, ICalculatedColumnEditor
	{
		public EMLiegtInColumnGeocoded()
        {
		}
		/// <summary>
		/// The parameterless base constructor runs first; the cast throws InvalidCastException if
		/// ds is an IDataSource that does not derive from DataSourceBase.
		/// </summary>
		public EMLiegtInColumnGeocoded(IDataSource ds):base()
		{
			DataSource = (DataSourceBase ) ds;
		}

		public bool CanGetCalculatedColumnEditor()
		{
			return true;
		}
		public object GetCalculatedColumnEditor() 
		{
			return new EMLiegtInColumnGeocodedEditor(this);
		}

		public override void WriteXml(XmlWriter writer)
		{
			base.WriteXml (writer);
		}

		/// <summary>
		/// Resolves the document as data source, then its data manager, then the document; returns
		/// null when the data source does not implement IDataManagerProperty.
		/// </summary>
		EMDocument Document {
			get {
				var du = DataSource as IDataManagerProperty;
				if (du != null)
					return du.DataManager.Document;

				return null;
			}
		}

		/// <summary>
		/// Keys are geocoder property names and values are names of document objects. Names that
		/// FindNamedObject cannot resolve are skipped, so those properties keep their current
		/// value. Nothing happens without a geocoder.
		/// </summary>
		void SetGeocoderBoundProperties (Hashtable ht)
		{
			if (Geocoder == null)
				return;
			foreach (var k in ht.Keys) {
				ILTComponent c = (ILTComponent)Document.FindNamedObject (ht [k].ToString ());
				if (c != null) {
					Geocoder.GetType ().GetProperty (k.ToString ()).SetValue (Geocoder, c, null);
				}
			}
		}

		/// <summary>
		/// Builds the table that SetGeocoderBoundProperties consumes, mapping each descriptor's
		/// FromProp to its ToName. If two descriptors share a FromProp, the later one wins. Without
		/// a geocoder the table is empty.
		/// </summary>
		Hashtable GetGeocoderBoundProperties ()
		{
			var ht = new Hashtable ();

			if (Geocoder == null)
				return ht;
			var bd = Geocoder.GetBindingDesriptors ();
			foreach (var d in bd) 
				ht [d.FromProp] = d.ToName;
			return ht;
		}

	}
}
