/*
 * Provides a read-only numeric result column for graph analyses that shows the beeline distance,
 * the road distance or the travel time of each row's line. The column's Type decides which one,
 * and setting it re-runs CheckTypeConverter to keep the caption and the display format (distance
 * or time) in step with that type. Values come from the paired property descriptor, which asks the
 * column's Graphanalyse for the row's line endpoints and its implementation for the measure. Type
 * is written to XML ahead of the base column data.
 */
using System;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Data;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns;
using BriveVik.Data.FormatSettings;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Projection;
using BriveVik.Classify;
using IPoint = BriveVik.Maps.Providers.IGeoCoordinate;

namespace BriveVik.Maps.Analysis.Data.ResultTables.Columns
{
	internal class GraphanalyseDistanzColumn : CalculatedColumn
	{
		GraphanalyseImplementation.SpokeInfoTypes _type;

		public GraphanalyseDistanzColumn()
			: base(null, RecordbasedAnalysis_Resources.Entfernung_Luftlinie, typeof(Double))
		{
			HasSettings = true;
			HasIdentity = true;
			ReadOnly = true;
			CheckTypeConverter();
		} // GraphanalyseDistanzColumn

		public Graphanalyse Analyse
		{get; set;} // Analyse

		public GraphanalyseImplementation.SpokeInfoTypes Type
		{
			get { return _type; }
			set
			{
				// Assigning the current type does nothing, so the caption and format are not
				// touched again.
				if (Type == value)
					return;
				_type = value;
				OnTypeChanged();
			} // set
		} // Type

		protected override CalculatedColumnPropertyDescriptor CreateCalculatedColumnPropertyDescriptor()
		{
			return new GraphanalyseDistanzColumnPropertyDescriptor(this);
		} // CreateCalculatedColumnPropertyDescriptor

		private string GetDefaultCaption()
		{
			switch (Type)
			{
				case GraphanalyseImplementation.SpokeInfoTypes.Luftlinie:
					return RecordbasedAnalysis_Resources.Entfernung_Luftlinie;
				case GraphanalyseImplementation.SpokeInfoTypes.Entfernung:
					return RecordbasedAnalysis_Resources.Entfernung_Strasse;
				case GraphanalyseImplementation.SpokeInfoTypes.Fahrzeit:
					return RecordbasedAnalysis_Resources.Fahrzeit;
				default:
					// Any type outside the three handled values has no caption and throws.
					throw new InvalidOperationException();
			}
		} // GetDefaultCaption

		internal bool HasDefaultName(string columnName)
		{
			return columnName == GetDefaultCaption() ||
				//for backward compatibility
				columnName == RecordbasedAnalysis_Resources.EntfernungInKm;
		} // HasDefaultName

		private void OnTypeChanged()
		{
			CheckTypeConverter();
		} // OnTypeChanged

		/// <summary>
		/// Returns true when the format converter or the caption had to be replaced. Fahrzeit gets
		/// the time format, and both distance types get the distance format.
		/// </summary>
		internal bool CheckTypeConverter()
		{
			SonderformatType wunschTypeConverterAnzeigeart = SonderformatType.Distanz;
			string cap = GetDefaultCaption();
			if (Type == GraphanalyseImplementation.SpokeInfoTypes.Fahrzeit)
				wunschTypeConverterAnzeigeart = SonderformatType.Zeit;

			var distanzColumnTC = TypeConverter as FliesskommazahllFormatSetting;
			var istTypeConverterAnzeigeart = distanzColumnTC?.SonderformatType ?? (SonderformatType)(-1);

			bool changed = false;
			if (istTypeConverterAnzeigeart != wunschTypeConverterAnzeigeart)
			{
				TypeConverter = ResultTableColumnsHelper.GetSonderformatConverter(wunschTypeConverterAnzeigeart);
				changed = true;
			}
			if (Caption != cap)
			{
				Caption = cap;
				changed = true;
			}
			return changed;
		} // CheckTypeConverter

		public override void WriteXml(System.Xml.XmlWriter writer)
		{
			LTXmlWriterHelper xh = new LTXmlWriterHelper(writer);
			xh.WriteEnumValue("GraphanalyseDistanzColumnType", Type);
			xh.WriteBaseClass(base.WriteXml);
		} // WriteXml

		public override void ReadXml(System.Xml.XmlReader reader)
		{
			LTXmlReaderHelper xh = new LTXmlReaderHelper(reader);
			// Assigning through the property, with Luftlinie as the default, refreshes the caption
			// and format to match the stored type.
			Type = xh.GetEnumValue("GraphanalyseDistanzColumnType", GraphanalyseImplementation.SpokeInfoTypes.Luftlinie);
			xh.ReadElements(base.ReadXml);
		} // ReadXml
	} // class GraphanalyseDistanzColumn

	internal class GraphanalyseDistanzColumnPropertyDescriptor : CalculatedColumn.CalculatedColumnPropertyDescriptor
	{
		public GraphanalyseDistanzColumnPropertyDescriptor(CalculatedColumn c)
			: base(c, typeof(double))
		{} // GraphanalyseDistanzColumnPropertyDescriptor

		GraphanalyseDistanzColumn GraphanalyseDistanzColumn
		{
			get { return this.Column as GraphanalyseDistanzColumn; }
		} // GraphanalyseDistanzColumn

		protected override object GetCalculatedValue(object row)
		{
			// The error is set first and cleared only on success, so every early DBNull return
			// leaves ValueNotAvailable as the row's error.
			SetCurrentError(ResultTables_Resources.ValueNotAvailable);
			Graphanalyse analyseObject = GraphanalyseDistanzColumn.Analyse;
			if (analyseObject == null || analyseObject.GraphanalyseImplementation == null)
				return DBNull.Value;
		    var lmd = analyseObject.GraphanalyseImplementation?.Properties?.LineDisplayMode ?? LineDisplayModes.None;
            // Without displayed lines only the beeline distance is available; road distance and
            // travel time give DBNull.
            if (lmd == LineDisplayModes.None &&
				GraphanalyseDistanzColumn.Type != GraphanalyseImplementation.SpokeInfoTypes.Luftlinie)
				return DBNull.Value;
			var r = row as BriveVik.Data.Common.DataSourceRow;
			if (r == null)
				return DBNull.Value;
			// The row index identifies the line, and rows without a line give DBNull.
			if (!analyseObject.GetLine(r.RowIndex, out IPoint fromPoint, out IPoint toPoint))
				return DBNull.Value;
			var sr = fromPoint.GetNativeSpatialReference();
			object entf = DBNull.Value;
			// With a native spatial reference the typed distance is computed in that reference;
			// otherwise the plain line length is measured with the map's coordinates per meter,
			// whatever Type is set.
			if (sr != null)
				entf = analyseObject.GraphanalyseImplementation.GetDistanceValue(GraphanalyseDistanzColumn.Type,
					fromPoint.ToPoint(sr), toPoint.ToPoint(sr), sr);
			else
				entf = analyseObject.GraphanalyseImplementation.
					GetLineLength(fromPoint.ToPoint((SpatialReference)null),
						toPoint.ToPoint((SpatialReference)null),
						analyseObject.Map.CoordinatesPerMeter);
			if (entf is double)
			{
				double de = (double)entf;
				if (double.IsNaN(de))
					return DBNull.Value;
			} // if
			// Both distance types are scaled by 0.001, so 2500 becomes 2.5; travel time is
			// returned unscaled.
			if (GraphanalyseDistanzColumn.Type != GraphanalyseImplementation.SpokeInfoTypes.Fahrzeit && entf is double)
			{
				double _d = (double)entf;
				entf = (_d) * 0.001;
			} // if distanz or beeline-distance
			SetCurrentError(null);
			return entf;
		} // GetCalculatedValue

		protected override void SetCalculatedValue(object row, object value)
		{
			throw new NotSupportedException();
		} // SetCalculatedValue
	} // class GraphanalyseDistanzColumnPropertyDescriptor
} // namespace BriveVik.Maps.Analysis.Data.ResultTables.Columns
