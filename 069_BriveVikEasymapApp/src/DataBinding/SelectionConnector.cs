/*
 * Links a grid's data source to a geographic layer by registering a layer key, data source name
 * and column name with the document's RowStateManager. Bind resolves the grid from BindFrom and
 * the layer from BindTo. It adds the entry unless an identical one exists and then sets m_deleted.
 * UnBind has nothing to release, so the registration stays in the RowStateManager. Only ColumnName
 * is written to XML alongside the base data.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Undo;
using System;
using System.Linq;
using System.Xml;

namespace BriveVik.Easymap.App.DataBinding
{
    /// <summary>
    /// Verknüpfung zwischen einem Query-Layer und einem Grid:
    /// Alle Elemente im Grid werden im Map über die Verknüpfungsspalte Rot eingefärbt,
    /// und die Selektion in Grid, Map kann synchronisiert werden.
    /// </summary>
    [BoundProperty("BindFrom", BindingType.normal)]
    [BoundProperty("BindTo", BindingType.normal)]
    [SerializationUndo]
    public class SelectionConnector : BaseDataBinder
    {
        public SelectionConnector() : base()
        {
        }

        string m_ColumnName;
        public string ColumnName
        {
            get
            {
                return m_ColumnName;
            }
            set
            {
                m_ColumnName = value;
            }
        }

        public override void Bind()
        {
            if (Deleted)
            {
                return;
            }
            if (Document == null)
            {
                throw new InvalidOperationException("Document=null");
            }
            // The cast throws when BindFrom names an object that is not a GridControl; a missing
            // object throws ObjectBindingException.
            GridControl grid = (GridControl)Document.FindNamedObject(BindFrom);
            if (grid == null)
            {
                throw new ObjectBindingException(BindFrom, "SelectionConnector: GridControl");
            }
            // Without a grid data source or a matching layer, Bind does nothing and the connector
            // is left unmarked.
            if (grid.DataSource != null)
            {
                BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer layer = Document.FindNamedObject(BindTo) as BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer;
                if (layer != null)
                {
                    string dsName = ((ILTComponent)grid.DataSource).Name;
                    string colName = ColumnName;
                    string key = layer.Key();
                    // All three values must be non-empty; otherwise nothing is registered and
                    // m_deleted stays unchanged.
                    if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(dsName) && !string.IsNullOrEmpty(colName))
                    {
                        // An entry matching all three values counts as present, so repeated binds
                        // add it only once.
                        bool found = Document.RowStateManager.Register
                                              .Where(reg => reg.DataSourceName == dsName
                                                            && reg.ColumnName == colName
                                                            && reg.LayerKey == key
                                              ).FirstOrDefault() != null;
                        if (!found)
                        {
                            Document.RowStateManager.Register.Add(new RowStateManager.RegistrationEntry(key, dsName, colName));
                        }
                        // Set after registration, whether the entry was new or already existed.
                        m_deleted = true;
                    }
                }
            }
        }

        public override void UnBind()
        {
        }

        public override void Dispose()
        {
            UnBind();
            base.Dispose();
        }

        #region XML

        /// <summary>
        /// ColumnName is read from its attribute before the base elements.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper xrh = new LTXmlReaderHelper(reader);
            m_ColumnName = xrh.GetAttribute("ColumnName");
            xrh.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper xwh = new LTXmlWriterHelper(writer);
            xwh.WriteAttributeString("ColumnName", m_ColumnName);
            xwh.WriteBaseClass(base.WriteXml);
        }

        #endregion
    }
}
