/*
 * A serializable, disposable node of a view tree with a name, its view, a parent and children. It
 * resolves its data source and the source item behind a named column.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BriveVik.Data.Common.Views
{
    public interface IViewItem : IXmlSerializable, IDisposable
    {
        string Name { get; set; }
        IView View { get; set; }
        IViewItem Parent { get; set; }
        IEnumerable<IViewItem> Children { get; }
        /// <summary>
        /// GetDataSource returns an untyped object, while GetIDataSource returns an IDataSource.
        /// </summary>
        object GetDataSource();
        IDataSource GetIDataSource();
        void Reset();
        SourceItem FindSourceItemForColumn(string columnName);
    }
}
