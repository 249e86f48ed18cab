/*
 * Base property descriptor that presents a DataColumn as a read-only property named after the
 * column, for binding and display. Subclasses supply the component type and the get and set logic.
 * This class picks a type converter from the column's data type and reads display hints from the
 * column's ExtendedProperties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

using BriveVik.Common.Graphics;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Data.List
{
    public abstract class DataColumnPropertyDescriptor : PropertyDescriptor
    {
        protected DataColumn m_Column;
        protected TypeConverter m_TypeConverter;

        public override abstract Type ComponentType { get;  }

        public override abstract void SetValue(object component, object value);
        public override abstract object GetValue(object component);

        /// <summary>
        /// Brush and EditableBrush columns get BrushRGBTypeConverter, and object[] columns get
        /// ArrayEnumeratingTypeConverter. Any other type leaves m_TypeConverter null, so Converter
        /// falls back to the base converter.
        /// </summary>
        public DataColumnPropertyDescriptor(DataColumn col) :
            base(col.ColumnName, null)
            {
            m_Column = col;
                 if( m_Column.DataType == typeof( System.Drawing.Brush ) || m_Column.DataType  == typeof( EditableBrush) )
                {
                    m_TypeConverter = new BrushRGBTypeConverter();
                }

				 if( m_Column.DataType == typeof( object[] ) )
				 {
					 m_TypeConverter = new ArrayEnumeratingTypeConverter();
				 }
            }

            public override System.ComponentModel.TypeConverter Converter
            {
                get
                {
                    if (m_TypeConverter != null)
                        return m_TypeConverter;

                    return base.Converter;
                }
            }

			public override string DisplayName
            {
				get
                {
					return m_Column.Caption;
                }
            }

			public bool Hidden
			{
				get
				{
					// True only when the "Hidden" entry is the string "True". A missing entry
					// gives false, and a non-string entry makes the cast throw.
					return (string)m_Column.ExtendedProperties["Hidden"] == true.ToString();
				}
			}

			public string FormatString
            {
                get
                {
                    // A missing "Format" entry yields an empty string rather than null.
                    string sFormat = (string)m_Column.ExtendedProperties["Format"];

                    if (sFormat == null)
                        return String.Empty;

                    return sFormat;
                }
            }
            public override bool CanResetValue(object component)
            {
                return false;
            }


            public override bool IsReadOnly
            {
                get
                {
                    return true;
                }
            }

            public override Type PropertyType
            {
                get
                {
                    return m_Column.DataType;
                }
            }

            public override void ResetValue(object component)
            {
                throw new NotSupportedException();
            }

            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }
    }

}
