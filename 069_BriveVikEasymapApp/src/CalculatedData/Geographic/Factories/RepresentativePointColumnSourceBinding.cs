using System;
using System.Linq;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.CalculatedData.Geographic.Factories;


namespace BriveVik.Easymap.App.CalculatedData.Geographic.Factories
{
    using System.Xml;
    using BriveVik.Data.Common;
    using BriveVik.Common.ComponentModel;
    using BriveVik.Maps.Analysis.Data.CalculatedColumns;
    using BriveVik.Common.Xml;

    /// <summary>
    /// Gibt an, dass ein RepresentativePointColumn-Objekt mit einer Datenquelle verbunden ist.
    /// </summary>
    [Easymap.App.Doc.Attributes.BoundProperty("BindFrom", BriveVik.Easymap.App.Doc.Attributes.BindingType.normal)]
    [Easymap.App.Doc.Attributes.BoundProperty("BindTo", BriveVik.Easymap.App.Doc.Attributes.BindingType.normal)]
    public class RepresentativePointColumnSourceBinding : Easymap.App.DataBinding.BaseDataBinder
    {


        
        
        /// <summary>
        /// Standard-Konstruktor.
        /// </summary>
        public RepresentativePointColumnSourceBinding()
        {

            
        }
        /// <summary>
        /// Konstruktor übergibt die Spalte an Update und setzt ColumnName auf den Namen der Spalte
        /// </summary>
        /// <param name="col">Spalte, die der Binding-Beschreibung hinzugefügt werden soll</param>
        public RepresentativePointColumnSourceBinding(BriveVik.Maps.Analysis.Data.CalculatedColumns.RepresentativePointColumn col)
        {

            // Update runs before ColumnName is set, so BindFrom and BindTo are filled first; a
            // null col throws here, before ColumnName is ever read.
            Update(col);

            this.ColumnName = col.Name;


        }

        /// <summary>
        /// Übernimmt die Daten der Spalte in den Container.
        /// </summary>
        /// <param name="col">Quell-Spalte, deren Daten in den Container übernommen werden sollen</param>
        public void Update(BriveVik.Maps.Analysis.Data.CalculatedColumns.RepresentativePointColumn col)
        {
            // A column without a data source stores a null BindFrom, and Bind then finds nothing
            // and leaves the column unbound.
            this.BindFrom = col.DataSource != null ? col.DataSource.Name : null;
            // Only a source that is an ILTComponent has a name that can be looked up again in the
            // document; any other source is stored as null.
            this.BindTo = col.Source is ILTComponent ? ((ILTComponent)col.Source).Name : null;
        }

        /// <summary>
        /// Der Name der Spalte, zu der die Informationen in diesem Container gehören.
        /// </summary>
        public String ColumnName
        {
            get;
            set;


        }

            /// <summary>
            /// Bindet diesen Container an den Document-Container.
            /// </summary>
        public override void Bind()
        {
            // Both names are resolved through the document, so a renamed or deleted data source or
            // source object makes Bind return without changing the column.
            var ds = this.Document.FindNamedObject(this.BindFrom) as DataSource;
            var objs = this.Document.FindNamedObject(this.BindTo);

            if (ds == null) return;
            if (objs == null) return;
            // The column is looked up by name, so ColumnName has to match the column name inside
            // the data source, as set by the constructor or by ReadXml.
            if (!ds.Columns.Contains(this.ColumnName)) return;

            var col = ds.Columns[this.ColumnName] as RepresentativePointColumn;
            if (col != null)
            {
                col.Source = objs;
                // The handler keeps BindTo current when the column's Source is changed later, so
                // the saved XML names the current source.
                col.PropertyChanged += col_PropertyChanged;
            }
        }

        /// <summary>
        /// Löst diesen Container vom Document-Container.
        /// </summary>
        public override void UnBind()
        {
            // UnBind can run on a container that was never given a document, so it returns quietly
            // instead of throwing.
            if (this.Document == null) return;
            var ds = this.Document.FindNamedObject(this.BindFrom) as DataSource;
            var objs = this.Document.FindNamedObject(this.BindTo);

            if (ds == null) return;
            if (objs == null) return;
            if (!ds.Columns.Contains(this.ColumnName)) return;

            var col = ds.Columns[this.ColumnName] as RepresentativePointColumn;
            if (col != null)
            {
                // The handler is removed before Source is cleared, so setting Source to null does
                // not overwrite BindTo with null.
                col.PropertyChanged -= col_PropertyChanged;
                col.Source = null;
            }
        }

        void col_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The property name is read from LiegtInColumn, not from RepresentativePointColumn, so
            // both classes must name the property "Source" for this filter to let changes through.
            if (e.PropertyName != typeof(LiegtInColumn).GetProperty("Source").Name) return;
            var col = sender as RepresentativePointColumn;
            if (col == null) return;
            this.BindTo = col.Source is ILTComponent ? ((ILTComponent)col.Source).Name : null;
        }


        /// <summary>
        /// Liest die Container-Daten aus dem XML-Reader.
        /// </summary>
        /// <param name="reader"></param>
        public override void ReadXml(System.Xml.XmlReader reader)
        {
            var lt = new LTXmlReaderHelper(reader);
            // If the attribute is missing, the current ColumnName stays as it is.
            ColumnName = lt.GetAttribute("ColumnName", ColumnName);
            // Base data is read from child elements after the attribute, matching the order
            // WriteXml writes them.
            lt.ReadElements(base.ReadXml);
        }

        /// <summary>
        /// Schreibt die Container-Daten in den XML-Writer.
        /// </summary>
        /// <param name="writer"></param>
        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            var lt = new LTXmlWriterHelper(writer);
            lt.WriteAttributeString("ColumnName", ColumnName);
            // The base class data is written after the ColumnName attribute, because attributes
            // must come before child elements in XML.
            lt.WriteBaseClass((w) => base.WriteXml(w));
        }

    }
}
