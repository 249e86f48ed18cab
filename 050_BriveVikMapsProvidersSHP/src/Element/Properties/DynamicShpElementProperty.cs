/*
 * Exposes one column of a layer's feature data table as a read-only property descriptor on
 * elements, so attribute values appear beside the calculated properties. Name, caption and type
 * are read from the layer's current table on each access, and the value is looked up using the
 * element's Index as row number.
 */
using System;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common.PropertyGrid.Diagnostics;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Providers.SHP.Layer.Data;

namespace BriveVik.Maps.Providers.SHP.Element.Properties
{
    /// <summary>
    /// Marker with no members, placed on computed statistics such as Area and Length.
    /// </summary>
    public class CalculatedElementPropertyAttribute
        : Attribute
    {
        public CalculatedElementPropertyAttribute() { }
    }

    [UIPropertyAttribute]
    [System.Diagnostics.DebuggerDisplay("Name={Name}, Type={GetType()}")]
    class DynamicShpElementProperty : PropertyDescriptor
    {
        private ShpLogicalLayer m_shpLogLayer;
        private int m_nColumnIndex;

        /// <summary>
        /// The base name joins a fixed prefix with the column index, e.g. index 3 gives DynProp3,
        /// but Name reports the override or the column name instead.
        /// </summary>
        public DynamicShpElementProperty(ShpLogicalLayer shpLogLayer, int nColumnIndex)
            : base("DynProp" + nColumnIndex, null)
        {
            m_shpLogLayer = shpLogLayer;
            m_nColumnIndex = nColumnIndex;
        }

        FeatureDataTable FeatureDataTable
        {
            get
            {
                return m_shpLogLayer.FeatureDataTable;
            }
        }

        public string OverrideDisplayName
        {
            get;
            set;
        }

        public override string DisplayName
        {
            get
            {
                // An explicit override wins; otherwise the column caption is used.
                return
                    OverrideDisplayName
                    ?? FeatureDataTable.Columns[m_nColumnIndex].Caption;
            }
        }

        public string OverrideName
        {
            get;
            set;
        }

        public override string Name
        {
            get
            {
                return
                    OverrideName
                    ?? FeatureDataTable.Columns[m_nColumnIndex].ColumnName;
            }
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override Type ComponentType
        {
            get { return typeof(BaseElement); }
        }
        public override string Category
        {
            get
            {
                return Element_Resources.Daten;
            }
        }
        public override object GetValue(object component)
        {
            BaseElement pr = (BaseElement)component;
            // Index is cast to int to pick the row, e.g. Index 7 with column 2 reads Rows[7][2]; a
            // component that is not a BaseElement fails the cast.
            return FeatureDataTable.Rows[(int)pr.Index][m_nColumnIndex];
        }

        public override bool IsReadOnly
        {
            get { return true; }
        }

        public override Type PropertyType
        {
            get { return FeatureDataTable.Columns[m_nColumnIndex].DataType; }
        }

        public override void ResetValue(object component)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Writing and resetting are unsupported, in line with IsReadOnly being true and
        /// CanResetValue false.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

        public void AddAttribute(Attribute a)
        {
            // Builds a new array with the attribute appended and assigns it, so the existing
            // attributes stay and the descriptor's Attributes include the new one.
            this.AttributeArray = this.AttributeArray.Append(a).ToArray();
        }
    }
}
