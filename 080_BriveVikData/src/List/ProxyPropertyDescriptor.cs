/*
 * Wraps a property descriptor and forwards its value access, type and metadata, while taking the
 * caption and hidden flag from a DataColumn when the bound list is backed by a DataTable. The
 * constructor resolves that column once by the descriptor's name. DisplayName, Hidden and
 * ExtendedProperties prefer the column and fall back to the wrapped descriptor when none was
 * found. ListHelper creates these through its factory so grids can show captions and skip hidden
 * columns.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using BriveVik.Data.Interfaces;

namespace BriveVik.Data.List
{
    /// <summary>
    /// Shows name, hidden flag and concrete type in the debugger without expanding the object.
    /// </summary>
    [DebuggerDisplay("DisplayName={DisplayName}, Hidden={Hidden}, Type={GetType()}")]
    public class ProxyPropertyDescriptor : PropertyDescriptor, IBasePropertyDescriptor, IHidable
    {
        private DataColumn            m_BaseDataColumn;
        private PropertyDescriptor    m_BasePropertyDescriptor;

        /// <summary>
        /// Passes the wrapped descriptor's name and no attributes to the base;
        /// basePropertyDescriptor must not be null, since its Name is read before the body runs.
        /// </summary>
        public ProxyPropertyDescriptor(object list, PropertyDescriptor basePropertyDescriptor) : base(basePropertyDescriptor.Name, null)
        {
            m_BasePropertyDescriptor = basePropertyDescriptor;

            IList contained = null;
            // A DataTable passed directly is an IListSource whose GetList returns its default
            // DataView, so it ends in the DataView branch; a plain IList is checked as it is.
            if(list is IListSource)
            {
                contained = ((IListSource) list).GetList();
            }
            else if(list is IList)
            {
                contained = (IList) list;
            }
            if(contained != null)
            {
                if(contained is DataTable)
                {
                    // The string indexer of DataColumnCollection yields null when no column has
                    // this name, leaving m_BaseDataColumn null and every member on the fallback
                    // path.
                    m_BaseDataColumn = ((DataTable) contained).Columns[m_BasePropertyDescriptor.Name];
                }
                else if(contained is DataView)
                {
                    m_BaseDataColumn = ((DataView) contained).Table.Columns[m_BasePropertyDescriptor.Name];
                }
            }
        }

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
                if(m_BaseDataColumn != null)
                {
                    // Caption falls back to ColumnName when unset, so a column without a caption
                    // still shows its name.
                    return m_BaseDataColumn.Caption;
                }
                return m_BasePropertyDescriptor.DisplayName;
            }
        }

        public virtual bool Hidden
        {
            get
            {
                // The extended property wins: its text is compared with true.ToString(), so a
                // stored bool true or the string "True" hides the column, while "true" or "1" do
                // not. Next come a column type that implements IHidable, then a hidable wrapped
                // descriptor; otherwise the column is visible.
                if(m_BaseDataColumn != null && m_BaseDataColumn.ExtendedProperties["Hidden"] != null)
                {
                    return m_BaseDataColumn.ExtendedProperties["Hidden"].ToString() == true.ToString();
                }
                if(m_BaseDataColumn is IHidable)
                {
                    return ((IHidable)m_BaseDataColumn).Hidden;
                }
                if(m_BasePropertyDescriptor is IHidable)
                {
                    return ((IHidable) m_BasePropertyDescriptor).Hidden;
                }
                
                return false;
            }
        }

        public virtual PropertyCollection ExtendedProperties
        {
            get
            {
                if(m_BaseDataColumn != null)
                {
                    return m_BaseDataColumn.ExtendedProperties;
                }
                // Null, not an empty collection, when no DataColumn was found, so callers must
                // check.
                return null;
            }
        }

        public override bool CanResetValue(object component)
        {
            return m_BasePropertyDescriptor.CanResetValue(component);
        }

        public override Type ComponentType
        {
            get { return m_BasePropertyDescriptor.ComponentType; }
        }

        /// <summary>
        /// component is a row object of the bound list, such as a DataRowView; the wrapped
        /// descriptor does the actual read, and SetValue below writes the same way.
        /// </summary>
        public override object GetValue(object component)
        {
            return m_BasePropertyDescriptor.GetValue(component);
        }

        public override bool IsReadOnly
        {
            get { return m_BasePropertyDescriptor.IsReadOnly; }
        }

        public override Type PropertyType
        {
            get { return m_BasePropertyDescriptor.PropertyType; }
        }

        public override void ResetValue(object component)
        {
            m_BasePropertyDescriptor.ResetValue(component);
        }

        public override void SetValue(object component, object value)
        {
            m_BasePropertyDescriptor.SetValue(component, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return m_BasePropertyDescriptor.ShouldSerializeValue(component);
        }

        public override void AddValueChanged(object component, EventHandler handler)
        {
            m_BasePropertyDescriptor.AddValueChanged(component, handler);
        }

        /// <summary>
        /// Metadata comes from the Attributes override, which forwards to the wrapped descriptor,
        /// so this array is left null and assignments to it are dropped.
        /// </summary>
        protected override Attribute[] AttributeArray
        {
            get
            {
                return null;
            }
            set
            {}
        }

        public override AttributeCollection Attributes
        {
            get { return m_BasePropertyDescriptor.Attributes; }
        }

        public override string Category
        {
            get { return m_BasePropertyDescriptor.Category; }
        }

        public override TypeConverter Converter
        {
            get { return m_BasePropertyDescriptor.Converter; }
        }

        public override string Description
        {
            get { return m_BasePropertyDescriptor.Description; }
        }

        public override bool DesignTimeOnly
        {
            get { return m_BasePropertyDescriptor.DesignTimeOnly; }
        }

        public override PropertyDescriptorCollection GetChildProperties(object instance, Attribute[] filter)
        {
            return m_BasePropertyDescriptor.GetChildProperties(instance, filter);
        }

        public override object GetEditor(Type editorBaseType)
        {
            return m_BasePropertyDescriptor.GetEditor(editorBaseType);
        }

        public override bool IsBrowsable
        {
            get { return m_BasePropertyDescriptor.IsBrowsable; }
        }

        public override bool IsLocalizable
        {
            get { return m_BasePropertyDescriptor.IsLocalizable; }
        }

        /// <summary>
        /// Forwarding Name keeps it equal to the name given to the base constructor.
        /// </summary>
        public override string Name
        {
            get { return m_BasePropertyDescriptor.Name; }
        }

        protected override int NameHashCode
        {
            get { return m_BasePropertyDescriptor.GetHashCode(); }
        }

        public override void RemoveValueChanged(object component, EventHandler handler)
        {
            m_BasePropertyDescriptor.RemoveValueChanged(component, handler);
        }

        public override bool SupportsChangeEvents
        {
            get { return m_BasePropertyDescriptor.SupportsChangeEvents; }
        }
    }
}
