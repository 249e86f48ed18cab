/*
 * Serializable snapshot of one grid column's settings. SetColumnState pushes the fields onto a
 * C1FlexGrid column, the GetColumnState overloads fill them from a grid column or a DataColumn,
 * and ReadXml and WriteXml store them as XML attributes. MinValue, MaxValue, FormatSettingsType
 * and FormatSettings take part in none of these transfers.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Data;
using BriveVik.Common.Xml;

namespace BriveVik.Easymap.Controls.GridControl
{
	public class ColumnState : IXmlSerializable, IDisposable
	{
		public string Name = "";
		public string caption = "";
		public bool Visible = true;
		public int Width = 50;
		public int WidthDisplay = 50;
		public Type DataType = typeof(string);
		public bool AllowSorting = true;
		public bool Selected;
		public C1.Win.C1FlexGrid.SortFlags Sort;
		public bool UseComboBox;
		public string Format; 
		public ColumnDisplayType DisplayType;
		public double MinValue;
		public double MaxValue;
		public string FormatSettingsType;
		public string FormatSettings;

		#region Zusätzliche Properties

		public string Caption
		{
			get { return caption; }
			set { caption = value; }
		}

		#endregion

		#region ColumnState

		internal void SetColumnState(C1.Win.C1FlexGrid.Column c)
		{
			c.Caption = Caption;
			c.Name = Name;
			c.Width = Width;
			c.WidthDisplay = WidthDisplay;
			c.DataType = DataType;
			c.AllowSorting = AllowSorting;
			c.Selected = Selected;
			c.Sort = Sort;
			c.Format = Format;
			// A single "|" stands for a combo box; a colour display type overrides it with "|...",
			// which adds an ellipsis button.
			c.ComboList = UseComboBox ? "|" : "";

			if (DisplayType == ColumnDisplayType.Farbe)
				c.ComboList = "|...";

			c.Visible = Visible;
		}

		internal void GetColumnState(C1.Win.C1FlexGrid.Column c)
		{
			Caption = c.Caption;
			Name = c.Name;
			Visible = c.Visible;
			Width = c.Width;
			WidthDisplay = c.WidthDisplay;
			DataType = c.DataType;
			AllowSorting = c.AllowSorting;
			Selected = c.Selected;
			Sort = c.Sort;
			Format = c.Format;
			// Any non-empty ComboList, including "|...", reads back as UseComboBox true;
			// DisplayType is not read from the column.
			UseComboBox = c.ComboList != "";
		}

		public void GetColumnState(DataColumn c)
		{
			Caption = c.Caption;
			Name = c.ColumnName;
			// Format is null when the column has no "Format" extended property, and Visible is
			// always reset to true.
			Format = (string)c.ExtendedProperties["Format"];
			Visible = true;
			DataType = c.DataType;
		}

		#endregion

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper h = new LTXmlReaderHelper(reader);
			Name = h.GetAttribute("Name");
			Caption = h.GetAttribute("Caption");
			// Each attribute with a default falls back to the field's current value when it is
			// missing; Name and Caption take whatever the helper returns.
			Visible = h.GetAttribute("Visible", Visible);
			Width = h.GetAttribute("Width", Width);
			WidthDisplay = h.GetAttribute("WidthDisplay", WidthDisplay);
			DataType = h.GetAttribute("DataType", DataType);
			AllowSorting = h.GetAttribute("AllowSorting", AllowSorting);
			Selected = h.GetAttribute("Selected", Selected);
			// Sort is parsed by enum name, matching the Sort.ToString() text written in WriteXml,
			// so flag combinations round-trip.
			Sort = (C1.Win.C1FlexGrid.SortFlags)Enum.Parse(typeof(C1.Win.C1FlexGrid.SortFlags), h.GetAttribute("Sort", Sort.ToString()));
			Format = h.GetAttribute("Format", Format);
			UseComboBox = h.GetAttribute("UseComboBox", UseComboBox);
			DisplayType = (ColumnDisplayType)(object)h.GetAttribute("DisplayType", DisplayType);

			h.ReadElements();
		}

		public void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper h = new LTXmlWriterHelper(writer);
			h.WriteAttributeString("Name", Name);
			h.WriteAttributeString("Caption", Caption);
			h.WriteAttributeString("Visible", Visible);
			h.WriteAttributeString("Width", Width);
			h.WriteAttributeString("WidthDisplay", WidthDisplay);
			h.WriteAttributeString("DataType", DataType);
			h.WriteAttributeString("AllowSorting", AllowSorting);
			h.WriteAttributeString("Sort", Sort.ToString());
			h.WriteAttributeString("Selected", Selected);
			h.WriteAttributeString("Format", Format);
			h.WriteAttributeString("UseComboBox", UseComboBox);
			h.WriteAttributeString("DisplayType", DisplayType);
		}

		public void Dispose()
		{ }
	}
}
