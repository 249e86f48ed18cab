using System.Xml.Serialization;

namespace BriveVik.Easymap.App {

    /// <summary>
    /// Per-document state of a plugin. The plugin manager keeps it per document
    /// (EMPluginManager.SetDocumentState/GetDocumentState) and stores it with the document as XML.
    /// </summary>
    public interface IEMPluginState : IXmlSerializable {
    }
}
