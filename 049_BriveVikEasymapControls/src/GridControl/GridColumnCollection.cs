/*
 * Presents the flex grid's columns as GridColumn wrappers, creating them lazily. Every indexer
 * goes through Find, which returns the wrapper stored in a column's UserData or creates, registers
 * and announces a new one. m_List holds the wrappers created so far, while Count and name checks
 * go straight to the grid. Refresh and enumeration visit all grid columns first so that each one
 * has a wrapper. XML writes one wrapper per grid column in grid order and reads them back onto the
 * same positions.
 */
using C1.Win.C1FlexGrid;
using BriveVik.Common.Serialization;
using BriveVik.Common.Xml;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace BriveVik.Easymap.Controls.GridControl;

public partial class GridColumnCollection : IXmlSerializable, IEnumerable<GridColumn>, IDisposable
{
    protected GridControl m_Grid;

    /// <summary>
    /// Holds the wrappers created so far, which can lag behind the grid until Refresh runs.
    /// </summary>
    protected SerializableList<GridColumn> m_List = new SerializableList<GridColumn>();

    internal GridColumnCollection(GridControl grid)
    {
        m_Grid = grid;
    }

    /// <summary>
    /// Only drops the event subscribers; the wrappers and the grid are left as they are.
    /// </summary>
    public void Dispose()
    {
        BeforeCreatingColumn = null;
        AfterCreatingColumn = null;
    }

    protected GridColumn Find(Column col)
    {
        if (col == null)
            return null;

        // A column that is no longer in the grid is rejected, so no wrapper is created for it.
        if (col.SafeIndex < 0)
            throw new InvalidOperationException("col.SafeIndex < 0");

        // A wrapped column carries its wrapper in UserData. Otherwise BeforeCreatingColumn is
        // raised with the flex column as sender, and AfterCreatingColumn is raised with the new
        // wrapper once it is in m_List.
        if (col.UserData != null && col.UserData is GridColumn)
            return (GridColumn)col.UserData;
        else
        {
            RaiseBeforeCreatingColumn(col);
            GridColumn nc = new GridColumn(m_Grid, col);
            m_List.Add(nc);
            RaiseAfterCreatingColumn(nc);
            return nc;
        }
    }

    public event EventHandler BeforeCreatingColumn;
    protected void RaiseBeforeCreatingColumn(Column c)
    {
        if (BeforeCreatingColumn != null)
            BeforeCreatingColumn(c, EventArgs.Empty);
    }
    public event EventHandler AfterCreatingColumn;
    protected void RaiseAfterCreatingColumn(GridColumn c)
    {
        if (AfterCreatingColumn != null)
            AfterCreatingColumn(c, EventArgs.Empty);
    }

    public GridColumn this[int index]
    {
        get
        {
            var col = m_Grid.Grid.Cols[index];
            return Find(col);
        }
    }

    public GridColumn this[string name]
    {
        get
        {
            var col = m_Grid.Grid.Cols[name];
            return Find(col);
        }
    }

    public GridColumn this[Column col]
    {
        get
        {
            return Find(col);
        }
    }

    public int Count
    {
        get => m_Grid.Grid.Cols.Count;
        // Resizes the grid itself. Wrappers whose columns left the grid (SafeIndex below 0) are
        // dropped from a copy-driven loop, and Refresh wraps any added columns.
        set
        {
            m_Grid.Grid.Cols.Count = value;
            foreach (GridColumn c in m_List.ToArray())
                if (c.FlexGridColumn != null && c.FlexGridColumn.SafeIndex < 0)
                    m_List.Remove(c);
            Refresh();
        }
    }

    public bool Contains(string ColumnName)
    {
        return m_Grid.Grid.Cols.Contains(ColumnName);
    }

    /// <summary>
    /// Returns the grid position, or -1 for a wrapper that is not in this collection or is
    /// detached.
    /// </summary>
    public int IndexOf(GridColumn col)
    {
        if (!m_List.Contains(col) || col.FlexGridColumn == null)
            return -1;
        return col.FlexGridColumn.SafeIndex;
    }

    public GridColumn[] ToArray()
    {
        return m_List.ToArray();
    }

    public void Remove(GridColumn col)
    {
        if (!m_List.Contains(col))
            return;
        m_List.Remove(col);
        // A wrapper not in m_List is ignored entirely; the grid column is removed only if it still
        // has an index.
        if (col.FlexGridColumn != null && col.FlexGridColumn.Index >= 0)
            m_Grid.Grid.Cols.Remove(col.FlexGridColumn);
    }

    /// <summary>
    /// Each indexer read creates a wrapper for any unwrapped column; the returned value itself is
    /// not used.
    /// </summary>
    public void Refresh()
    {
        GridColumn c = null;
        for (int i = 0; i < Count; i++)
        {
            c = this[i];

        }
    }

    #region IXmlSerializable Members

    public System.Xml.Schema.XmlSchema GetSchema()
    {
        throw new Exception("The method or operation is not implemented.");
    }

    public void WriteXml(XmlWriter writer)
    {
        LTXmlWriterHelper xwh = new LTXmlWriterHelper(writer);
        SerializableList<GridColumn> l = new SerializableList<GridColumn>();
        // Walks the grid's columns rather than m_List, so the output follows grid order and
        // includes columns not yet wrapped.
        foreach (Column c in m_Grid.Grid.Cols)
        {
            l.Add(Find(c));
        }
        l.WriteXml(writer);
    }
    /// <summary>
    /// Reads the columns in the order WriteXml wrote them: the grid gets as many columns, and each
    /// read column takes over the grid column at its position (its saved settings are applied when
    /// it is attached). The wrappers of the previous columns are detached.
    /// </summary>
    public void ReadXml(XmlReader reader)
    {
        SerializableList<GridColumn> l = new SerializableList<GridColumn>();
        l.ReadXml(reader);

        foreach (GridColumn old in m_List.ToArray())
        {
            old.Detach();
        }
        m_List.Clear();

        // Setting the count first makes position i exist for each read wrapper. The stale UserData
        // is cleared before Attach sets the new back-reference.
        m_Grid.Grid.Cols.Count = l.Count;
        for (int i = 0; i < l.Count; i++)
        {
            Column col = m_Grid.Grid.Cols[i];
            col.UserData = null;
            RaiseBeforeCreatingColumn(col);
            l[i].Attach(m_Grid, col);
            m_List.Add(l[i]);
            RaiseAfterCreatingColumn(l[i]);
        }
    }
    #endregion IXmlSerializable Members

    #region IEnumerable<GridColumn> Members

    public IEnumerator<GridColumn> GetEnumerator()
    {
        // Refresh runs first so every grid column is covered. m_List is in creation order, which
        // can differ from grid order.
        Refresh();
        return m_List.GetEnumerator();
    }

    #endregion IEnumerable<GridColumn> Members

    #region IEnumerable Members

    IEnumerator IEnumerable.GetEnumerator()
    {
        Refresh();
        return m_List.GetEnumerator();
    }

    #endregion IEnumerable Members
}
