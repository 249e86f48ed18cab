/*
 * Combines a left and a right child view item into a UnionDataSource, which is created in the
 * constructor and kept for the item's lifetime. The child setters attach each child to this item's
 * View and Parent and detach the child being replaced. GetDataSource fills the union's left and
 * right inner sources lazily from the children. InitializeDataSource rebuilds the union column
 * list from supplied column definitions. Reset clears both inner sources so they are resolved
 * again on the next GetDataSource call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.TypeEditors;
using BriveVik.Drawing.Design;

namespace BriveVik.Data.Common.Views
{
  [Editor(typeof(UnionViewItemTypeEditor), typeof(LTTypeEditor))]
  public class UnionViewItem : SourceItem
  {
    public UnionViewItem()
    {
      DataSource = new UnionDataSource();
    }
    /// <summary>
    /// Runs once, before the type is first used, to register it with the property description
    /// provider.
    /// </summary>
    static UnionViewItem()
    {
      LtPropertySpecTypeDescriptionProvider.Register(typeof(UnionViewItem));
    }

    public UnionViewItem(IViewItem left, IViewItem right)
      : this()
    {
      LeftChild = left;
      RightChild = right;
    }

    /// <summary>
    /// Hides SourceItem's object-typed DataSource. Code in this class works on the union instance,
    /// while base.Reset and base.Dispose act on the inherited property.
    /// </summary>
    protected UnionDataSource DataSource { get; set; }

    public override bool BindSource
    {
      get
      {
        // Reports false, where SourceItem reports true.
        return false;
      }
    }

    private IViewItem m_LeftChild;
    /// <summary>
    /// Linker Child-Item.
    /// </summary>
    public IViewItem LeftChild
    {
      get
      {
        return this.m_LeftChild;
      }
      set
      {
        if (m_LeftChild == value)
          return;

        // A replaced or cleared child is detached: its Parent and View are cleared.
        if (m_LeftChild != null)
        {
          // altes LeftChild austragen
          m_LeftChild.Parent = null;
          m_LeftChild.View = null;
          m_LeftChild = null;
        }

        if (value != null)
        {
          m_LeftChild = value;

          // neues LeftChild eintragen
          // View setzen
          this.m_LeftChild.View = this.View;

          // Parent setzen
          this.m_LeftChild.Parent = this;

          // The new child's source is pushed in only if the left side was already resolved.
          // Otherwise GetDataSource fills it on demand.
          if (DataSource.LeftInnerDataSource != null)
            DataSource.LeftInnerDataSource = value.GetDataSource();
        }
      }
    }

    private IViewItem m_RightChild;
    /// <summary>
    /// Rechter Child-Item.
    /// </summary>
    public IViewItem RightChild
    {
      get
      {
        return this.m_RightChild;
      }
      set
      {
        if (m_RightChild == value)
          return;

        if (m_RightChild != null)
        {
          // altes RightChild austragen
          m_RightChild.Parent = null;
          m_RightChild.View = null;
          m_RightChild = null;
        }

        if (value != null)
        {
          m_RightChild = value;

          // neues RightChild eintragen
          // View setzen
          this.m_RightChild.View = this.View;

          // Parent setzen
          this.m_RightChild.Parent = this;

          // Same rule as for the left child: the right source is refreshed only when it was
          // already resolved.
          if (DataSource.RightInnerDataSource != null)
            DataSource.RightInnerDataSource = value.GetDataSource();
        }
      }
    }

    public override IEnumerable<IViewItem> Children
    {
      get
      {
        if (LeftChild != null)
          yield return LeftChild;

        if (RightChild != null)
          yield return RightChild;
      }
    }

    public override void Reset()
    {
      // Events are suppressed while both sides are cleared, so no notification fires for the
      // half-cleared state. The finally block re-enables them even if clearing throws.
      DataSource.DisableEvents();
      try
      {
        DataSource.LeftInnerDataSource = null;
        DataSource.RightInnerDataSource = null;
        base.Reset();
      }
      finally
      {
        DataSource.EnableEvents();
      }
    }

    /// <summary>
    /// Resolves the union source first, then sets its caption to "left &lt;-&gt; right" from the
    /// children's captions; a missing caption leaves that side empty, for example " &lt;-&gt;
    /// Orders". Every existing union column has its right name cleared. Each input column with a
    /// non-empty right name then updates the existing column of the same name or is added. Columns
    /// whose right name is still empty are removed. For example, existing {A,B} with input A(right
    /// "x"), C(right "y") and D(right "") ends as {A,C}.
    /// </summary>
    public void InitializeDataSource(IEnumerable<UnionColumn> columns)
    {
      var ds = (UnionDataSource)GetDataSource();
      ds.DisableEvents();
      try
      {
        string left = (LeftChild?.GetDataSource() as ILTComponent)?.Caption,
          right = (RightChild?.GetDataSource() as ILTComponent)?.Caption;
        ds.Caption = left + " <-> " + right;
        DataSourceName = this.DataSource.Name;
        DataSourceCaption = this.DataSource.Caption;

        foreach (UnionColumn col in ds.Columns.OfType<UnionColumn>())
        {
          col.RightInnerColumnName = null;
        }

        foreach (UnionColumn col in columns.Where(c => !string.IsNullOrEmpty(c.RightInnerColumnName)))
        {
          // Columns in DS einfügen, wenn noch nicht vorhanden: Reihenfolge der Spalten übernehmen
          var join = ds.Columns[col.Name] as UnionColumn;
          if (join != null)
          {
            join.RightInnerColumnName = col.RightInnerColumnName;
            join.ExtendedProperties["SourceItemName"] = this.Name;
            // Adopts the position given by the input definition.
            join.SetColumnIndex(col.GetColumnIndex(-1));
          }
          else
          {
            // The incoming column is detached from any previous source before being added, and is
            // tagged with this item's name like the updated columns.
            col.DataSource = null;
            col.ExtendedProperties["SourceItemName"] = Name;
            ds.Columns.Add(col);
          }
        }

        foreach (UnionColumn col in ds.Columns.OfType<UnionColumn>().Where(c => string.IsNullOrEmpty(c.RightInnerColumnName))
          .ToArray())
        {
          ds.Columns.Remove(col);
        }
      }
      finally
      {
        ds.EnableEvents();
      }
    }

    public override object GetDataSource()
    {
      // Children are resolved only when both sides are empty. With only a right child, the left
      // side stays null, and later calls skip resolution because the right side is set.
      if (DataSource.LeftInnerDataSource == null && DataSource.RightInnerDataSource == null)
      {
        DataSource.DisableEvents();
        try
        {
          if (LeftChild != null)
          {
            DataSource.LeftInnerDataSource = LeftChild.GetDataSource();
            TraceHelper.Assert(DataSource.LeftInnerDataSource != null);
          }
          if (RightChild != null)
          {
            DataSource.RightInnerDataSource = RightChild.GetDataSource();
            TraceHelper.Assert(DataSource.RightInnerDataSource != null);
          }
        }
        finally
        {
          DataSource.EnableEvents();
        }
      }

      return DataSource;
    }

    public override void ReadXml(XmlReader reader)
    {
      LTXmlReaderHelper xml = new LTXmlReaderHelper(reader);
      // Routes the nested DataSource element into the existing union instance instead of creating
      // a new one.
      xml.AddCustomHandler("DataSource", DataSource.ReadXml);

      xml.ReadElements(base.ReadXml);
      LeftChild = (IViewItem)xml.Read("LeftChild", LeftChild);
      RightChild = (IViewItem)xml.Read("RightChild", RightChild);
      DataSource.EnableEvents();
      ((IRevertibleChangeTracking)DataSource).AcceptChanges();
    }

    public override void WriteXml(XmlWriter writer)
    {
      var xml = new LTXmlWriterHelper(writer);
      xml.WriteBaseClass(base.WriteXml);
      // The union source is written before the children, matching the elements ReadXml handles.
      xml.Write("DataSource", DataSource, null);
      xml.Write("LeftChild", LeftChild, null);
      xml.Write("RightChild", RightChild, null);
    }
  }
}
