/*
 * Wraps another PropertyDescriptor and forwards nearly all members to it. It takes the display
 * caption, hidden flag and extended properties from the matching DataColumn when the list is a
 * DataTable or DataView, or exposes one through IListSource. The column is looked up by the
 * wrapped descriptor's name once, in the constructor. With no match or another kind of list it
 * stays null, and the wrapped descriptor's values are used. ListHelper's factory creates these
 * wrappers for each item property.
 */
using BriveVik.Data.Interfaces;
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;

namespace BriveVik.Data.List
{
  [System.Diagnostics.DebuggerDisplay("DisplayName={DisplayName}, Hidden={Hidden}, Type={GetType()}")]
  public class ProxyPropertyDescriptor : PropertyDescriptor, IBasePropertyDescriptor, IHidable
  {

    DataColumn m_BaseDataColumn;
    PropertyDescriptor m_BasePropertyDescriptor;

    #region "Konstruktoren"

    /// <summary>
    /// The base constructor gets the name and no attributes; AttributeArray ignores attributes
    /// anyway. The DataColumnCollection name indexer returns null when no column has that name, so
    /// m_BaseDataColumn may stay null.
    /// </summary>
    public ProxyPropertyDescriptor(object list, PropertyDescriptor basePropertyDescriptor) : base(basePropertyDescriptor.Name, null)
    {
      m_BasePropertyDescriptor = basePropertyDescriptor;
      IList l = null;
      // An object implementing both IListSource and IList is resolved via GetList.
      if (list is IListSource)
      {
        l = ((IListSource)list).GetList();
      }
      else if (list is IList)
      {
        l = (IList)list;
      }
      if (l != null)
      {
        if (l is DataTable)
        {
          m_BaseDataColumn = ((DataTable)l).Columns[m_BasePropertyDescriptor.Name];
        }
        else if (l is DataView)
        {
          // For a DataView the column comes from its underlying Table, so the view's row filter or
          // sort plays no part.
          m_BaseDataColumn = ((DataView)l).Table.Columns[m_BasePropertyDescriptor.Name];
        }
      }
    }

    #endregion

    #region "Properties"

    public PropertyDescriptor BasePropertyDescriptor
    {
      get
      {
        return m_BasePropertyDescriptor;
      } 
    }

    public override string DisplayName
    {
      get
      {
        // The column Caption wins over the wrapped DisplayName; an unset DataColumn Caption
        // returns the ColumnName.
        if (m_BaseDataColumn != null)
        {
          return m_BaseDataColumn.Caption;
        }
        return m_BasePropertyDescriptor.DisplayName;
      }
    }

    public virtual bool Hidden
    {
      get
      {
        // Priority: an extended property "Hidden" whose string form equals true.ToString()
        // ("True"), then a column implementing IHidable, then an IHidable wrapped descriptor,
        // otherwise visible. E.g. a stored bool true or the string "True" hides; "true" in lower
        // case does not, since string == is case-sensitive.
        if (m_BaseDataColumn != null && m_BaseDataColumn.ExtendedProperties["Hidden"] != null)
        {
          return m_BaseDataColumn.ExtendedProperties["Hidden"].ToString() == true.ToString();
        }
        if (m_BaseDataColumn is IHidable)
        {
          return ((IHidable)m_BaseDataColumn).Hidden;
        }
        if (m_BasePropertyDescriptor is IHidable)
        {
          return ((IHidable)m_BasePropertyDescriptor).Hidden;
        }
        return false;
      }
    }

    /// <summary>
    /// Returns null, not an empty collection, when there is no backing column, so callers must
    /// check.
    /// </summary>
    public virtual PropertyCollection ExtendedProperties
    {
      get
      {
        if (m_BaseDataColumn != null)
        {
          return m_BaseDataColumn.ExtendedProperties;
        }
        return null;
      }
    }

    #endregion

    #region "Methoden"

    /// <summary>
    /// CanResetValue
    /// </summary>
    /// <param name="component"></param>
    public override bool CanResetValue(object component)
    {
      return m_BasePropertyDescriptor.CanResetValue(component);
    }

    /// <summary>
    /// ComponentType
    /// </summary>
    public override Type ComponentType
    {
      get
      {
        return m_BasePropertyDescriptor.ComponentType;
      }
    }

    /// <summary>
    /// GetValue
    /// </summary>
    public override object GetValue(object component)
    {
      // Reads and writes go straight to the wrapped descriptor; the DataColumn only supplies
      // display metadata and the hidden flag.
      return m_BasePropertyDescriptor.GetValue(component);
    }

    /// <summary>
    /// IsReadOnly
    /// </summary>
    public override bool IsReadOnly
    {
      get
      {
        return m_BasePropertyDescriptor.IsReadOnly;
      }
    }

    /// <summary>
    /// PropertyType
    /// </summary>
    public override Type PropertyType
    {
      get
      {
        return m_BasePropertyDescriptor.PropertyType;
      }
    }

    /// <summary>
    /// ResetValue
    /// </summary>
    public override void ResetValue(object component)
    {
      m_BasePropertyDescriptor.ResetValue(component);
    }

    /// <summary>
    /// SetValue
    /// </summary>
    public override void SetValue(object component, object value)
    {
      m_BasePropertyDescriptor.SetValue(component, value);
    }

    /// <summary>
    /// ShouldSerializeValue
    /// </summary>
    public override bool ShouldSerializeValue(object component)
    {
      return m_BasePropertyDescriptor.ShouldSerializeValue(component);
    }

    /// <summary>
    /// AddValueChanged
    /// </summary>
    public override void AddValueChanged(object component, EventHandler handler)
    {
      // Handlers are registered on the wrapped descriptor, and RemoveValueChanged forwards the
      // same way, so add and remove stay paired.
      m_BasePropertyDescriptor.AddValueChanged(component, handler);
    }

    /// <summary>
    /// AttributeArray
    /// </summary>
    protected override Attribute[] AttributeArray
    {
      get
      {
        // Returns null and discards sets, so attributes live only in the wrapped descriptor, which
        // Attributes forwards to.
        return null;
      }
      set
      {
        //NOP
      }
    }

    /// <summary>
    /// Attributes
    /// </summary>
    public override AttributeCollection Attributes
    {
      get
      {
        return m_BasePropertyDescriptor.Attributes;
      }
    }

    /// <summary>
    /// Category
    /// </summary>
    public override string Category
    {
      get
      {
        return m_BasePropertyDescriptor.Category;
      }
    }

    /// <summary>
    /// Converter
    /// </summary>
    public override TypeConverter Converter
    {
      get
      {
        // Formatting and parsing use the wrapped descriptor's converter, not any column setting.
        return m_BasePropertyDescriptor.Converter;
      }
    }

    /// <summary>
    /// Description
    /// </summary>
    public override string Description
    {
      get
      {
        return m_BasePropertyDescriptor.Description;
      }
    }

    /// <summary>
    /// DesignTimeOnly
    /// </summary>
    public override bool DesignTimeOnly
    {
      get
      {
        return m_BasePropertyDescriptor.DesignTimeOnly;
      }
    }

    /// <summary>
    /// GetChildProperties
    /// </summary>
    public override PropertyDescriptorCollection GetChildProperties(object instance, Attribute[] filter)
    {
      return m_BasePropertyDescriptor.GetChildProperties(instance, filter);
    }

    /// <summary>
    /// GetEditor
    /// </summary>
    public override object GetEditor(Type editorBaseType)
    {
      return m_BasePropertyDescriptor.GetEditor(editorBaseType);
    }

    /// <summary>
    /// IsBrowsable
    /// </summary>
    public override bool IsBrowsable
    {
      get
      {
        return m_BasePropertyDescriptor.IsBrowsable;
      }
    }

    /// <summary>
    /// IsLocalizable
    /// </summary>
    public override bool IsLocalizable
    {
      get
      {
        return m_BasePropertyDescriptor.IsLocalizable;
      }
    }

    /// <summary>
    /// Name
    /// </summary>
    public override string Name
    {
      get
      {
        // Reports the wrapped descriptor's name, the same value passed to the base constructor.
        return m_BasePropertyDescriptor.Name;
      }
    }

    /// <summary>
    /// NameHashCode
    /// </summary>
    protected override int NameHashCode
    {
      get
      {
        return m_BasePropertyDescriptor.GetHashCode();
      }
    }

    /// <summary>
    /// RemoveValueChanged
    /// </summary>
    public override void RemoveValueChanged(object component, EventHandler handler)
    {
      m_BasePropertyDescriptor.RemoveValueChanged(component, handler);
    }

    /// <summary>
    /// SupportsChangeEvents
    /// </summary>
    public override bool SupportsChangeEvents
    {
      get
      {
        return m_BasePropertyDescriptor.SupportsChangeEvents;
      }
    }

    #endregion

  }
}
