/*
 * Holds the persisted settings of a coordinate-transformation column: the names of the X and Y
 * source columns, the source and target spatial references, which dimension to produce, and a
 * second column name. It computes nothing itself, because its descriptor is the null-returning
 * one, so its values always read as null. ReadXml and WriteXml use the same attribute names, so a
 * saved column loads back unchanged. LegacyColumnConversion reads these properties to build an
 * equivalent transform expression column.
 */
using System;
using System.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns.Substring;
using BriveVik.Common;
using BriveVik.Projection;
using BriveVik.Data.Common.Columns;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Analysis.Data.CalculatedColumns;
using static BriveVik.Data.Common.Columns.CalculatedColumn;
using System.CodeDom;
using System.IO.Compression;
using Microsoft.SqlServer.Server;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.CalculatedData.TransformExpression;
using BriveVik.Easymap.App.CalculatedData.SubstringExpression;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.DataManager.FormatSettings;
using BriveVik.Easymap.App.CalculatedData.Factories;
using BriveVik.Easymap.App.CalculatedData.LookupExpression;
using BriveVik.Easymap.App.CalculatedData.LiegtInExpression;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Properties;
using System.Xml;
using BriveVik.Easymap.App.CalculatedData.AnzahlInExpression;

namespace BriveVik.Easymap.App.CalculatedData.LegacyColumns
{
	internal class FormerProjectionColumn : CalculatedColumn
	{
		public FormerProjectionColumn() 
			: base(CalculatedData_Resources.KoordinatentransformationCaption, typeof(double))
		{
#pragma warning disable CS0618 // Type or member is obsolete
			// The base constructor fixes the data type as double, and this sets the numeric format
			// setting used to display the values.
			TypeConverter = new EMZahlFormatSetting(4);
#pragma warning restore CS0618 // Type or member is obsolete
		}

		public string XColumn
		{
			get;
			set;
		}
		public string YColumn
		{
			get;
			set;
		}

		public SpatialReference ProjSrc
		{
			get;
			set;
		}

		public SpatialReference ProjDst
		{
			get;
			set;
		}

		public ProjDim ProjDim
		{
			get;
			set;
		}

		public string SecondColumnName
		{
			get;
			set;
		}

		protected override CalculatedColumnPropertyDescriptor CreateCalculatedColumnPropertyDescriptor()
		{
			// Values come from the dummy descriptor, so every row reads as null.
			return new DummyCalculatedColumnDescriptor(this, DataSource.RowType);
		}

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper galtaTix = new LTXmlReaderHelper(reader);
			// A missing SecondColumnName becomes null, while missing XColumn or YColumn attributes
			// keep their current values as defaults.
			SecondColumnName = galtaTix.GetAttribute("SecondColumnName", null);
			XColumn = galtaTix.GetAttribute("XColumn", XColumn);
			YColumn = galtaTix.GetAttribute("YColumn", YColumn);
			ProjDim = galtaTix.GetEnumValue<ProjDim>("ProjDim");
			ProjSrc = galtaTix.ReadSpatialReference("ProjSrc");
			ProjDst = galtaTix.ReadSpatialReference("ProjDst");
			// Own attributes are read first, and then child elements go to the base class. This
			// mirrors WriteXml, which writes the attributes before the base content.
			galtaTix.ReadElements(base.ReadXml);
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper galtaTix = new LTXmlWriterHelper(writer);
			galtaTix.WriteAttributeString("SecondColumnName", SecondColumnName);
			galtaTix.WriteAttributeString("XColumn", XColumn);
			galtaTix.WriteAttributeString("YColumn", YColumn);
			galtaTix.WriteEnumValue<ProjDim>("ProjDim", ProjDim);
			galtaTix.WriteSpatialReference("ProjSrc", ProjSrc);
			galtaTix.WriteSpatialReference("ProjDst", ProjDst);
			// Base-class content is written after all attributes, matching the order ReadXml
			// expects.
			galtaTix.WriteBaseClass(base.WriteXml);
		}
	}
}
