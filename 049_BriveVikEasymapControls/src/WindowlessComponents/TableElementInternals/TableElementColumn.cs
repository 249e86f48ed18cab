/*
 * Grid column that takes its data type, editor, converter, visibility and caption from an inner
 * property descriptor. A caption or type converter set on the column is stored only when it
 * differs from the descriptor's own value; otherwise the descriptor's value shows through. ReadXml
 * and WriteXml persist these two stored overrides around the base column data, and ResetSettings
 * reloads everything from the descriptor.
 */
using BriveVik.Data.Common;
using BriveVik.Maps.Providers.Styles;
using BriveVik.Geometry;
using System.Xml;
using BriveVik.Common.Xml;
using BriveVik.GDI;
using System;
using System.ComponentModel;
using System.Data;
using System.Xml.Serialization;
using BriveVik.Data.List;
using BriveVik.Maps.Providers;
using System.Collections.Generic;
using BriveVik.Common.Collections;

namespace BriveVik.Easymap.Controls.WindowlessComponents.TableElementInternals
{
    class TableElementColumn : Column
    {
        private string m_tabColCaption;
        private TypeConverter m_alteredTypeConverter;

        public TableElementColumn()
            : base()
        {
            Init(null);
        }
        /// <summary>
        /// The caption is stored directly after Init instead of through the Caption setter, so it
        /// is kept even when the column has no inner descriptor.
        /// </summary>
        public TableElementColumn(string columnName, string caption, Type dataType)
            : base(columnName, caption, dataType)
        {
            Init(null);

            m_tabColCaption = caption;
            DataType = dataType;
        }

        public TableElementColumn(Column innerColumn)
            : base(innerColumn)
        {
            Init(innerColumn.PropertyDescriptor);
        }
        public TableElementColumn(PropertyDescriptor innerPropertyDescriptor)
            : base(innerPropertyDescriptor)
        {
            Init(innerPropertyDescriptor);
        }
        /// <summary>
        /// Finds the matching descriptor through the typed list of the DataColumn's table. If the
        /// table has no typed list or no property with the column's name, Init receives null.
        /// </summary>
        public TableElementColumn(DataColumn innerDataColumn)
            : base(innerDataColumn)
        {
            ITypedList tl = ListHelper.GetTypedList(innerDataColumn.Table);
            var pdc = tl?.GetItemProperties(null);
            PropertyDescriptor pd = pdc == null ? null : pdc[innerDataColumn.ColumnName];
            Init(pd);
        }

        /// <summary>
        /// Any exception while reading the descriptor is swallowed, leaving hasInnerProps false, so
        /// only HasSettings is set.
        /// </summary>
        private void Init(PropertyDescriptor innerPropertyDescriptor)
        {
            bool hasInnerProps = false;
            TypeConverter tc = null;
            Type LTTypeEditor = null;
            Type propertyType = null;
            PropertyBag pb = null;
            bool hidden = false;
            string dn = null;

            try
            {
                if (innerPropertyDescriptor != null)
                {
                    dn = innerPropertyDescriptor.DisplayName;
                    tc = innerPropertyDescriptor.Converter;
                    propertyType = innerPropertyDescriptor.PropertyType;
                    var cpd = innerPropertyDescriptor as ColumnPropertyDescriptor;
                    if (cpd?.Column != null)
                    {
                        LTTypeEditor = cpd.Column.TypeEditor;
                        pb = cpd.Column.ExtendedProperties;
                        hidden = cpd.Hidden;
                    }
                    hasInnerProps = true;
                }
            }
            catch
            {
            }

            HasSettings = true;

            if (hasInnerProps)
            {
                DataType = propertyType;
                TypeEditor = LTTypeEditor;
                TypeConverter = tc;
                Hidden = hidden;
                // Assigning through the override setters clears a stored caption or converter when
                // it equals the descriptor's own value.
                Caption = dn;
                // dn wurde eben gesetzt
                ExtendedProperties.AddRange(pb);
            }
        }

        public override string Caption
        {
            get
            {
                if (m_tabColCaption == null)
                {
                    return InnerPropertyDescriptor?.DisplayName;
                }
                return m_tabColCaption;
            }
            // Ignored when there is no inner descriptor. For example, with display name "Area",
            // setting "Area" clears the stored caption so the getter follows the descriptor, while
            // setting "Size" stores it.
            set
            {
                if (InnerPropertyDescriptor == null)
                {
                    return;
                }
                if (value == InnerPropertyDescriptor.DisplayName)
                {
                    m_tabColCaption = null;
                    return;
                }
                m_tabColCaption = value;
            }
        }

        public override TypeConverter TypeConverter
        {
            get
            {
                if (m_alteredTypeConverter == null)
                {
                    return InnerPropertyDescriptor?.Converter;
                }
                return m_alteredTypeConverter;
            }
            // Same rule as Caption: a converter equal to the descriptor's converter, by
            // object.Equals, is not stored.
            set
            {
                if (InnerPropertyDescriptor == null) return;
                if (object.Equals(value, InnerPropertyDescriptor.Converter))
                {
                    m_alteredTypeConverter = null;
                    return;
                }
                m_alteredTypeConverter = value;
            }
        }

        /// <summary>
        /// Re-running Init makes the setters drop the stored caption and converter. Visible is
        /// restored from a ColumnPropertyDescriptor, and any stored grid column position is
        /// removed.
        /// </summary>
        public void ResetSettings()
        {
            Init(InnerPropertyDescriptor);

            var g = InnerPropertyDescriptor as ColumnPropertyDescriptor;
            if (g != null)
            {
                Visible = g.Visible;
            }

            ExtendedProperties.Remove("GridColumnIndex");
        }

        /// <summary>
        /// Read order mirrors WriteXml: caption attribute, then base elements, then the converter
        /// element, which defaults to null when absent.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            var h = new LTXmlReaderHelper(reader);

            m_tabColCaption = h.GetAttribute("TabColCaption", m_tabColCaption);
            h.ReadElements(base.ReadXml);
            m_alteredTypeConverter = (TypeConverter)h.Read(
                "TabColTypeConverter", null);
        }

        public override void WriteXml(XmlWriter writer)
        {   
            var h = new LTXmlWriterHelper(writer);

            h.WriteAttributeString("TabColCaption", m_tabColCaption);
            h.WriteBaseClass(base.WriteXml);
            // A converter that is not IXmlSerializable is not written, so it reads back as null
            // and the descriptor's converter applies again.
            if (m_alteredTypeConverter is IXmlSerializable)
            {
                h.Write("TabColTypeConverter", (IXmlSerializable)m_alteredTypeConverter, null);
            }
        }
    }
}
