using System;
using System.Xml;
using System.Xml.Serialization;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Reflection;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.List;

using BriveVik.Data.Common.Specialized;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Maps.Aggregation.AggregateData;


namespace BriveVik.Easymap.Aggregation.Data
{
    /// <summary>
    /// Datenquelle, zur Verbindung mit einer Datenquelle, die einen Primary-Key hat.
    /// </summary>
    public class DefaultPropertyStoreViewDataSource : EMDependentDataSource, IAggregationStructuralDataSource
    {
        #region Constructors

        /// <summary>
        /// Standardkonstruktor.
        /// </summary>
        public DefaultPropertyStoreViewDataSource()
        {
        }

        /// <summary>
        /// Erzeugt eine Datenquelle zur Verbindung mit einer Datenquelle, die einen Primary-Key hat.
        /// </summary>
        /// <param name="innerSource">Datenquelle.</param>
        /// <param name="autoGenerateColumns"><see cref="AGenericBindingSource.AutoGenerateColumns"/>.</param>
        public DefaultPropertyStoreViewDataSource(
            DataSource innerSource,
            Boolean autoGenerateColumns
        )
            : base(innerSource, autoGenerateColumns)
        {
        }
        #endregion

        /// <summary>
        /// Bestimmt oder liefert den Primary-Key.
        /// </summary>
        public String KeyColumnName
        {
            get;
            set;
        }

        /// <summary>
        /// <see cref="KeyColumnName"/>.
        /// </summary>
        public override String[] PrimaryKey
        {
            get
            {
                // Always a one-element array. When KeyColumnName is null, that element is null and
                // the array is never empty.
                return new String[] { KeyColumnName };
            }
            set
            {
                // Only a single-column key is kept. For example, {"Nr"} sets "Nr", while
                // {"Nr","Jahr"}, an empty array or null all reset the key to null.
                KeyColumnName = value != null && value.Length == 1 ? value[0] : null;
            }
        }


        /// <summary>
        /// <see cref="LTComponent.ReadXml"/>.
        /// </summary>
        /// <remarks>Überschrieben.</remarks>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper r = new LTXmlReaderHelper(reader);

            // Read before the base elements. A missing attribute keeps the current key name.
            this.KeyColumnName = r.GetAttribute("KeyColumnName", this.KeyColumnName);

            r.ReadElements(new XmlReaderDelegate(base.ReadXml));
        }

        /// <summary>
        /// <see cref="LTComponent.WriteXml"/>.
        /// </summary>
        /// <remarks>Überschrieben.</remarks>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper w = new LTXmlWriterHelper(writer);

            // Uses the same attribute name as ReadXml and is written before the base content, so
            // it lands on the start element.
            w.WriteAttributeString("KeyColumnName", this.KeyColumnName);

            w.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
        }

    }
}
