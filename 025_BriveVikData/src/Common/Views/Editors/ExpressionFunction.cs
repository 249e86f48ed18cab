/*
 * Defines the shared base for expression functions and the argument holder handed to their
 * editors. ExpressionFunctionBase leaves the caption, names, editor flags, the edit dialog and XML
 * reading and writing to subclasses. It supplies the UI type description itself from the subclass
 * caption and, unless images are suppressed, from itself as icon provider. ExpressionFunctionArgs
 * bundles the data source, the edited and available columns, the caption, the expression, the
 * converter, the editor type and the expression column, and it is passed to EditStatement.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common.Graphics;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common.Columns.Expression;
using BriveVik.Drawing;

namespace BriveVik.Data.Common.Views.Editors
{
    //#############################################################################################
    //
    // Basisklasse
    //
    //#############################################################################################

    public abstract class ExpressionFunctionBase : IExpressionFunction, IXmlSerializable, IIconProvider, IUITypeDescriptor
    {

        /// <summary>
        /// Das Icon für die Funktion
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public abstract IImage GetIcon(IconProviderArgs args);

        /// <summary>
        /// Defaults to true for every new instance.
        /// </summary>
        public bool ShowEditor { get; set; } = true;
        public abstract string Caption { get; }


        public abstract string ExpressionName { get; }

        public abstract bool SerializeSettings { get; }

        public abstract bool ShowDefaultDialog { get; }

        public abstract bool UseDefaultCaption { get; }

        public abstract DlgResult EditStatement(IWindow wndParent, ExpressionFunctionArgs args);

        public abstract void ReadXml(XmlReader reader);

        public abstract void WriteXml(XmlWriter writer);

        /// <summary>
        /// The interface route always asks for an image by passing noImage as false.
        /// </summary>
        bool IUITypeDescriptor.GetTypeDescription(TypeDescription desc, object context, Size imageSize)
            => GetTypeDescription(desc, context, imageSize, false);

        /// <summary>
        /// Copies the subclass Caption into the description and, unless noImage is set, registers
        /// this instance as icon provider at the requested size. It returns true in every case, so
        /// a description is always reported as produced.
        /// </summary>
        public bool GetTypeDescription(TypeDescription desc, object context, Size imageSize, bool noImage)
        {
            desc.Caption = Caption;

            if (!noImage)
                desc.SetIconProvider(this, imageSize);
            return true;
        }

        /// <summary>
        /// No custom schema is supplied, as IXmlSerializable expects null here.
        /// </summary>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }
    }

    public class ExpressionFunctionArgs
    {
        //#############################################################################################
        //
        // Parameter
        //
        //#############################################################################################

        /// <summary>
        /// Die aktuell zur verfügung stehende Datenquelle
        /// </summary>
        public IDataSource DataSource { get; set; }

        /// <summary>
        /// Bei OnEdit: Die Bearbeitete Spalte.
        /// </summary>
        public PropertyDescriptor EditedColumn { get; set; }

        public IEnumerable<PropertyDescriptor> AvailableColumns { get; set; }

        /// <summary>
        /// Bei OnDoubleClick="SelectedColumnName". (Anderer falls keine Spalte im Fokus ist.)
        /// </summary>
        public string SelectedColumnCaption { get; set; }

        /// <summary>
        /// Hier kann eine Editorseinstellung zwischengespeichert werden.
        /// </summary>
        public IXmlSerializable EditState { get; set; }

        /// <summary>
        /// DataType soll im "Edit" Mode bearbeitet werden.
        /// </summary>
        public bool EditCaption { get; set; }

        /// <summary>
        /// Caption and Expression are plain auto-properties; nothing here validates or transforms
        /// what is assigned.
        /// </summary>
        public string Caption { get; set; }

        public string Expression { get; set; }

        public TypeConverter TypeConverter { get; set; }

        public Type TypeEditor { get; set; }

        public ExpressionColumnBase ExpressionColumn { get; set; }

    }
}
