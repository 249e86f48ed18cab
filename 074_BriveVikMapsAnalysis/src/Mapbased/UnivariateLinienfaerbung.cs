/*
 * Colours map lines from a single data column by making one classification drive all three
 * classification slots. MakeUnivariat assigns slot 0 to slots 1 and 2. It runs in the constructor,
 * again before every Fill, and after ReadXml, so the slots are re-linked even if the base code or
 * loaded XML set them apart. Get3Data answers three-value requests from the one column. XML
 * reading and writing add no elements of their own.
 */
namespace BriveVik.Maps.Analysis.Mapbased
{
	using System.Xml;
	using System.ComponentModel;
	using System.Collections.Generic;
	using System.Drawing.Design;

	using BriveVik.Common.Xml;
	using static BriveVik.Common.Resources;
	using BriveVik.Common.Graphics;
	using BriveVik.Common.PropertyGrid;

	using BriveVik.Data.Common;
	using BriveVik.Data.Aggregation;

	using BriveVik.Drawing;
	using BriveVik.Drawing.Winforms;

	using BriveVik.Geometry;

	using BriveVik.Classify;

	using BriveVik.Maps;
	using BriveVik.Maps.Providers;
	using BriveVik.Maps.Analysis.Mapbased.Editors;
	using BriveVik.Maps.Analysis.Common;

	public class UnivariateLinienfaerbung
		: EinfacheLinienfaerbung
		, IIconProvider
	{
		static UnivariateLinienfaerbung()
		{
			// property grid 
			LtPropertySpecTypeDescriptionProvider.Register(typeof(UnivariateLinienfaerbung));
		}

		public
		UnivariateLinienfaerbung()
		{
			MakeUnivariat();
			// Resets the column list to one unnamed column slot and the aggregation list to two
			// default-valued entries, replacing whatever the base constructor added.
			this.DataColumnNames.Clear();
			this.DataColumnNames.AddRange(new string[1]);
			this.AgrregationModes.Clear();
			this.AgrregationModes.AddRange(new AggregationMode[2]);
			Caption = TypeDescription;
		}

		#region univariate functionality
		protected
		void
			MakeUnivariat()
		{
			m_klassifizierungen[1] = m_klassifizierungen[0];
			m_klassifizierungen[2] = m_klassifizierungen[0];
		}

		protected
		override
		Datenschnittstellen.IKeyData
			Get3Data
				(object key)
		{
			Datenschnittstellen.IKeyData	z;

			// A key with no data stays null; otherwise the single result is wrapped in
			// UniformKeyData with a count of 3 for callers asking for three values.
			z = GetData(key);
			if(z == null)return null;
			return new Datenschnittstellen.UniformKeyData(z, 3);
		}


		protected override bool Fill(BorderPaintEventArgs args)
		{
			// Re-links the slots before every paint, in case slots 1 or 2 were reassigned since
			// the last call.
			MakeUnivariat();
			return base.Fill(args);
		}
		#endregion
		#region Editor
		protected
		override
		AnalysisEditor
			InternalGetEditor()
		{
			return new Editors.UnivariateLinienfaerbungEditor(this);
		}
		#endregion
		#region XML Reading / Writing / Schema
		public override void ReadXml(XmlReader reader)
		{
			new LTXmlReaderHelper(reader).ReadElements(base.ReadXml);

			// The base reader may have loaded separate classifications for every slot, so they are
			// re-linked after loading.
			MakeUnivariat();
		}
		public override void WriteXml(XmlWriter writer)
		{
			new LTXmlWriterHelper(writer).WriteBaseClass(base.WriteXml);
		}

		public
			override
			string
			TypeDescription
		{
			get
			{
				return MapbasedAnalysis_Resources.LiniendarstellungEinfach;
			}
		}
		protected
		override
		string
		GetXamlImageContent()
		{
			return Analysenicons_Resources.LinienXaml;
		}
		#endregion
	}
}
