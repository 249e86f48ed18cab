/*
 * Adds nothing to EMView but its XML handling: reading and writing are routed through the helper
 * classes, with the base class's ReadXml and WriteXml supplied as callbacks.
 */
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.DataManager;

public class EMUnionView : EMView
{
    #region Constructors

    public EMUnionView()
    {
    }

    public EMUnionView(EMDocument document) : base(document)
    {
    }

    #endregion

    public override void Dispose()
    {
        base.Dispose();
    }

    public override void ReadXml(XmlReader reader)
    {
        var helper = new LTXmlReaderHelper(reader);
        // The helper drives element reading and calls back into base.ReadXml, rather than the view
        // reading from the reader itself.
        helper.ReadElements(base.ReadXml);
    }

    public override void WriteXml(XmlWriter writer)
    {
        var helper = new LTXmlWriterHelper(writer);
        helper.WriteBaseClass(base.WriteXml);
    }
}
