/*
 * Keeps the chosen inner column names in a set that the base class checks, through ContainsColumn,
 * to decide which inner columns it exposes. It also saves and restores that set as numbered XML
 * attributes.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.TypeEditors;

namespace BriveVik.Data.Common.Views
{
  public class SelectColumnsViewItem : SelectColumnsViewItemBase
  {
    public HashSet<string> m_columnSelection = new HashSet<string>();

    public SelectColumnsViewItem()
    {
    }
    public SelectColumnsViewItem(IViewItem innerItem)
      : base(innerItem)
    {
      InnerItem = innerItem;
    }

    public ISet<string> ColumnSelection
    {
      get
      {
        return m_columnSelection;
      }
    }

    protected override bool ContainsColumn(string innerColumnName)
    {
      return ColumnSelection.Contains(innerColumnName);
    }

    public override void ReadXml(XmlReader reader)
    {
      LTXmlReaderHelper xml = new LTXmlReaderHelper(reader);
      m_columnSelection.Clear();
      // Reads the count first and then the attributes VisibleInnerColumns0 to
      // VisibleInnerColumns(n-1). With the count at its default of 0, no names are read and the
      // set stays empty. Repeated names collapse into one entry.
      int nCount = xml.GetAttribute("VisibleInnerColumnsCount", 0);
      for (int nI = 0; nI < nCount; ++nI)
      {
        m_columnSelection.Add(xml.GetAttribute("VisibleInnerColumns" + nI.ToString(), string.Empty));
      }
      xml.ReadElements(base.ReadXml);
    }

    public override void WriteXml(XmlWriter writer)
    {
      LTXmlWriterHelper xml = new LTXmlWriterHelper(writer);
      // The count is written first so ReadXml knows how many numbered attributes to read. The
      // numbering follows the HashSet's enumeration order, which is not guaranteed to be insertion
      // order.
      xml.WriteAttributeString("VisibleInnerColumnsCount", this.ColumnSelection.Count);
      int nI = 0;
      foreach (string colname in ColumnSelection)
      {
        xml.WriteAttributeString("VisibleInnerColumns" + nI++.ToString(), colname);
      }
      xml.WriteBaseClass(base.WriteXml);
    }
  }
}
