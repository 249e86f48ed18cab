/*
 * Leaf view item that refers to a data source by name and resolves it lazily from its View's
 * DataSources list. The first component with a matching Name is cached until Reset or Dispose
 * clears it. The names, the designer position and the size are saved to and restored from XML
 * attributes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Reflection;
using BriveVik.Common.Xml;
using Point = BriveVik.Drawing.Point;
using Size = BriveVik.Drawing.Size;

namespace BriveVik.Data.Common.Views
{
  /// <summary>
  /// Binds a datasource to a view
  /// </summary>
  [DebuggerDisplay("SourceItem: {DataSourceCaption}: {DataSourceAlias}: {DataSourceName}")]
  public class SourceItem : ViewItem
  {
    /// <summary>
    /// Required by designer
    /// </summary>
    public SourceItem()
    {
    }
    /// <summary>
    /// Accepts only components that implement IDataSource or IListSource. Only the name is stored;
    /// the object itself is found later by GetDataSource.
    /// </summary>
    public SourceItem(ILTComponent sourceList)
      : this()
    {
      if (sourceList == null)
        throw new ArgumentNullException();
      if (!(sourceList is IDataSource) && !(sourceList is IListSource))
        throw new ArgumentException();

      DataSourceName = sourceList.Name;
    }

    public string DataSourceName { get; set; }

    /// <summary>
    /// Muss nicht angegeben werden - Alias des Name
    /// </summary>
    public string DataSourceAlias { get; set; }

    /// <summary>
    /// GUI-Anzeige - Alias des Name
    /// </summary>
    public string DataSourceCaption { get; set; }

    public Point Position { get; set; }

    public Size Size { get; set; }

    /// <summary>
    /// Cache for the resolved component. Null means it has not been resolved yet.
    /// </summary>
    protected object DataSource { get; set; }

    public virtual bool BindSource
    {
      get
      {
        return true;
      }
    }

    public override IEnumerable<IViewItem> Children
    {
      get
      {
        // Yields nothing, which makes this item a leaf in the view item tree.
        yield break;
      }
    }

    /// <summary>
    /// Datasource zurücksetzen.
    /// Wird verwendet, wenn ein Change Event des Verweises kommt,
    /// da die Datasource dann ungültig ist
    /// </summary>
    public override void Reset()
    {
      this.DataSource = null;
    }

    public override object GetDataSource()
    {
      if (this.DataSource != null)
        return this.DataSource;

      if (View == null || View.DataSources == null || DataSourceName == null)
      {
        // Resolution needs a view, its DataSources list and a name. Without any of them the call
        // throws.
        throw new InvalidOperationException();
      }

      IEnumerable<ILTComponent> dataSources = View.DataSources.Where(delegate(ILTComponent source)
      {
        return source.Name == DataSourceName;
      });

      // When duplicate names exist, the first component wins. When nothing matches, the method
      // returns null and the cache stays null, so the next call searches again.
      this.DataSource = dataSources.FirstOrDefault();
      return this.DataSource;
    }

    /// <summary>
    /// Returns this item only when the resolved source's column collection contains the name. A
    /// source that cannot be resolved gives null.
    /// </summary>
    public override SourceItem FindSourceItemForColumn(string columnName)
    {
      IDataSource ds = GetIDataSource();
      if (ds == null)
        return null;

      if (!((IColumnCollection)ds).Columns.Contains(columnName))
        return null;

      return this;
    }

    public override void ReadXml(XmlReader reader)
    {
      var xml = new LTXmlReaderHelper(reader);

      DataSourceName = xml.GetAttribute("DataSourceName", DataSourceName);
      DataSourceAlias = xml.GetAttribute("DataSourceAlias", DataSourceAlias);
      DataSourceCaption = xml.GetAttribute("DataSourceCaption", DataSourceCaption);

      // Every attribute read uses the current value as its default. A missing attribute therefore
      // keeps the existing value, and the assertion flags a name that is still null.
      TraceHelper.Assert(DataSourceName != null);

      // For example, with Position (10,20) and only PosY="5" present, the position becomes (10,5).
      int posx = xml.GetAttribute("PosX", this.Position.X);
      int posy = xml.GetAttribute("PosY", this.Position.Y);
      this.Position = new Point(posx, posy);
      int width = xml.GetAttribute("Width", this.Size.Width);
      int height = xml.GetAttribute("Height", this.Size.Height);
      this.Size = new Size(width, height);

      xml.ReadElements(base.ReadXml);
    }

    public override void WriteXml(XmlWriter writer)
    {
      var xml = new LTXmlWriterHelper(writer);

      xml.WriteAttributeString("DataSourceName", this.DataSourceName);
      xml.WriteAttributeString("DataSourceAlias", this.DataSourceAlias);
      xml.WriteAttributeString("DataSourceCaption", this.DataSourceCaption);

      xml.WriteAttributeString("PosX", Position.X);
      xml.WriteAttributeString("PosY", Position.Y);
      xml.WriteAttributeString("Width", Size.Width);
      xml.WriteAttributeString("Height", Size.Height);
      xml.WriteBaseClass(base.WriteXml);
    }

    public override void Dispose()
    {
      // The cached component reference is dropped before base disposal.
      this.DataSource = null;
      base.Dispose();
    }
  }
}
