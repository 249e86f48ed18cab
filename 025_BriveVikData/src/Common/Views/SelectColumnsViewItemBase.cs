/*
 * Wraps an inner view item and exposes a DataSource of its own. Its columns are the subset of the
 * inner source's typed-list properties that pass a filter. Subclasses supply the membership test
 * (ContainsColumn). ColumnSelectionType decides whether a match keeps or drops a column, and
 * CheckInnerColumnNames lets a match anywhere along a column's InnerColumn chain count.
 * GetDataSource creates the wrapped source once, rebuilds its columns, binds it to the inner
 * source and returns the cached instance until Reset unbinds it. The same DataSource object is
 * kept across Reset, so Column objects can be reused when it is rebound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.TypeEditors;
using BriveVik.Data.List;

namespace BriveVik.Data.Common.Views
{
  public abstract class SelectColumnsViewItemBase : ViewItem
  {
    public SelectColumnsViewItemBase()
    {
    }
    public SelectColumnsViewItemBase(IViewItem innerItem)
    {
      InnerItem = innerItem;
    }

    public IViewItem InnerItem
    {
      get;
      set;
    }

    public override IEnumerable<IViewItem> Children
    {
      get
      {
        yield return InnerItem;
      }
    }

    /// <summary>
    /// Created on the first GetDataSource call and never replaced there. Reset only unbinds it,
    /// which keeps existing Column instances available to GetForInnerColumn.
    /// </summary>
    private DataSource m_dsCreated;

    protected abstract bool ContainsColumn(string innerColumnName);

    protected virtual DataSource CreateDataSourceInstance()
    {
      return new DataSource();
    }

    public override void Reset()
    {
      base.Reset();
      if (m_dsCreated != null)
      {
        m_dsCreated.SetDataSource(null);
      }
    }

    public bool CheckInnerColumnNames { get; set; }

    public enum ColumnSelectionTypes
    {
      ListContainsSelection,
      ListContainsDeselection,
    }

    public ColumnSelectionTypes ColumnSelectionType { get; set; }

    /// <summary>
    /// A direct name match wins first. Otherwise, when CheckInnerColumnNames is set, the inner
    /// item's column of that name and each InnerColumn beneath it are tested. For example, if
    /// "Total" wraps "Sum" and the selection holds "Sum", then "Total" counts as selected.
    /// </summary>
    private bool InternalContainsColumn(string innerColumnName)
    {
      if (ContainsColumn(innerColumnName))
      {
        return true;
      }

      if (CheckInnerColumnNames)
      {
        for (Column col = ((IColumnCollection)InnerItem.GetIDataSource()).Columns[innerColumnName];
          col != null; col = col.InnerColumn)
        {
          if (ContainsColumn(col.Name))
          {
            return true;
          }
        }
      }
      return false;
    }

    protected virtual IEnumerable<Column> GetSorted(IEnumerable<Column> cols)
    {
      return cols;
    }

    protected virtual void BeforeAddColumn(Column c)
    {
    }

    protected virtual void AfterAddColumn(Column c)
    {
    }

    /// <summary>
    /// Under ListContainsDeselection the list names the columns to drop. For example, the selection
    /// {"Id"} keeps every column except Id. Under ListContainsSelection, only Id would be kept.
    /// </summary>
    private bool AddColumn(string colname)
    {
      if (ColumnSelectionType == ColumnSelectionTypes.ListContainsDeselection)
      {
        return !InternalContainsColumn(colname);
      }
      return InternalContainsColumn(colname);
    }

    private Column GetForInnerColumn(PropertyDescriptor pd)
    {
      // Matches on InnerColumnName so a Column built on an earlier rebuild is reused rather than
      // duplicated. When several columns match, the first one is returned.
      return (from _c in m_dsCreated.Columns where _c.InnerColumnName == pd.Name select _c).FirstOrDefault();
    }

    protected virtual Column CreateColumn(PropertyDescriptor pd)
    {
      Column col = new Column(pd);
      col.DataSource = m_dsCreated;
      return col;
    }

    /// <summary>
    /// Walks the inner item tree recursively. A missing source, a DataSource without an inner
    /// source, or any exception anywhere in the walk makes the whole tree count as invalid.
    /// </summary>
    private static bool IsValidViewItem(IViewItem vw)
    {
      try
      {
        if (vw.GetIDataSource() == null)
        {
          return false;
        }
        if ((vw.GetIDataSource() is DataSource) && ((DataSource)vw.GetIDataSource()).InnerDataSource == null)
        {
          return false;
        }
        foreach (IViewItem child in vw.Children)
        {
          if (!IsValidViewItem(child))
          {
            return false;
          }
        }
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    private void UpdateColumns()
    {
      // If the inner source provides no typed list, the current columns are left as they are.
      ITypedList tl = ListHelper.GetTypedList(InnerItem.GetDataSource());
      if (tl == null)
      {
        return;
      }

      List<Column> columns = new List<Column>();
      foreach (PropertyDescriptor pd in tl.GetItemProperties(null))
      {
        if (!AddColumn(pd.Name))
        {
          continue;
        }
        Column col = GetForInnerColumn(pd);
        if (col == null)
        {
          col = CreateColumn(pd);
        }

        columns.Add(col);
      }

      // Compares the new, sorted list with the current columns by reference and position. For
      // example, if the current columns are [A,B] and the new list is [A,B], nothing is cleared or
      // re-added. A count mismatch or any reordering forces a rebuild.
      bool same = (m_dsCreated.Columns.Count == columns.Count);
      int nI = 0;
      foreach (Column col in GetSorted(columns))
      {
        same = same && (m_dsCreated.Columns[nI++] == col);
      }

      if (same)
      {
        return;
      }

      // Verweisfehler finden:
      if (!IsValidViewItem(InnerItem))
      {
        // When the inner tree is broken, the existing columns are kept rather than cleared.
        TraceHelper.Assert(false, "SelectColumnsViewItemBase.UpdateColumns: IsValidViewItem liefert 'false'");
        return;
      }

      // BeforeAddColumn runs for each column just before it is added. AfterAddColumn runs later in
      // GetDataSource, once the source is bound.
      m_dsCreated.Columns.Clear();

      foreach (Column col in GetSorted(columns))
      {
        BeforeAddColumn(col);
        m_dsCreated.Columns.Add(col);
      }
    }

    private int m_nInGetDataSource = 0;

    public override object GetDataSource()
    {
      // The counter detects re-entry. If the inner chain leads back to this item, the nested call
      // throws instead of recursing without end. The finally block always decrements the counter.
      if (m_nInGetDataSource > 0) throw new InvalidOperationException("Zirkelbezug vorhanden.");
      m_nInGetDataSource++;
      try
      {
        if (m_dsCreated == null)
        {
          m_dsCreated = CreateDataSourceInstance();
        }

        // Once bound, the cached source is returned without filtering the columns again. Only
        // Reset leads to a rebuild.
        if (m_dsCreated.InnerDataSource != null)
        {
          return m_dsCreated;
        }
        object innerds = InnerItem.GetDataSource();
        // Columns are settled before SetDataSource, so the binding sees the final column list.
        UpdateColumns();
        m_dsCreated.SetDataSource(innerds);
        // AfterAddColumn runs for every column on each rebind, including columns that were kept
        // unchanged.
        foreach (Column col in m_dsCreated.Columns)
        {
          AfterAddColumn(col);
        }
        return m_dsCreated;
      }
      finally
      {
        m_nInGetDataSource--;
      }
    }

    public override SourceItem FindSourceItemForColumn(string columnName)
    {
      // Delegates to the inner item, so lookup does not depend on whether this item selects the
      // column.
      return InnerItem.FindSourceItemForColumn(columnName);
    }

    /// <summary>
    /// Implementieren, wenn DataSource serialisiert werden soll
    /// </summary>
    /// <returns></returns>
    protected virtual bool SerializeDataSource()
    {
      return false;
    }

    public override void ReadXml(XmlReader reader)
    {
      LTXmlReaderHelper xml = new LTXmlReaderHelper(reader);
      CheckInnerColumnNames = xml.GetAttribute("CheckInnerColumnNames", CheckInnerColumnNames);
      ColumnSelectionType = xml.GetEnumValue("ColumnSelectionType", ColumnSelectionType);
      xml.ReadElements(base.ReadXml);
      InnerItem = (IViewItem)xml.Read("InnerItem", InnerItem);
      // The DataSource element is read only when SerializeDataSource returns true, which mirrors
      // what WriteXml emits. Otherwise the source is recreated lazily.
      if (SerializeDataSource())
      {
        m_dsCreated = (DataSource)xml.Read("DataSource", m_dsCreated);
      }
    }

    public override void WriteXml(XmlWriter writer)
    {
      LTXmlWriterHelper xml = new LTXmlWriterHelper(writer);
      xml.WriteAttributeString("CheckInnerColumnNames", CheckInnerColumnNames);
      xml.WriteEnumValue("ColumnSelectionType", ColumnSelectionType);
      xml.WriteBaseClass(base.WriteXml);
      xml.Write("InnerItem", InnerItem, null);
      if (SerializeDataSource())
      {
        xml.Write("DataSource", m_dsCreated, null);
      }
    }
  }
}
