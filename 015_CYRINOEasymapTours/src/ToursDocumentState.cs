using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using CYRINO.Easymap.Tours.UI;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Common.CommandSupport.Controls;

namespace CYRINO.Easymap.Tours {
    /// <summary>
    /// Per-document state of the tours plugin; it holds the document and the menu added to its main
    /// menu strip.
    /// </summary>
    internal class ToursDocumentState : IEMPluginState {
        /// <summary>
        /// Gets the document to which this instance is attached to
        /// </summary>
        public EMDocument Document { get; private set; }

        /// <summary>
        /// Gets the menu item
        /// </summary>
        public ToursMenuItem Menu { get; private set; }

        /// <summary>
        /// Attaches the document.
        /// </summary>
        /// <param name="document">The document.</param>
        public void Attach(EMDocument document) {
            Document = document;
            Menu = new ToursMenuItem(Document.MainForm.MainMenuStrip, document);
            // Inserts at fixed position 6, so the main menu strip must already hold at least six
            // items or Insert throws.
            Document.MainForm.MainMenuStrip.Items.Insert(6, Menu);
            Menu.Update();
        }

        /// <inheritdoc />
        public void Dispose() {
            // Removes the menu item from the menu strip, disposes it and drops the references.
            if (Menu != null) {
                Document.MainForm.MainMenuStrip.Items.Remove(Menu);
                Menu.Dispose();
            }
            Menu = null;
            Document = null;
        }

        /// <summary>
        /// This method is reserved and should not be used. When implementing the
        ///             <see cref="T:System.Xml.Serialization.IXmlSerializable"/> interface, you should return
        ///             null (Nothing in Visual Basic) from this method, and instead, if specifying a custom
        ///             schema is required, apply the
        ///             <see cref="T:System.Xml.Serialization.XmlSchemaProviderAttribute"/> to the class.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Xml.Schema.XmlSchema"/> that describes the XML representation of
        ///             the object that is produced by the
        ///             <see
        ///                 cref="M:System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter)"/>
        ///             method and consumed by the
        ///             <see
        ///                 cref="M:System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader)"/>
        ///             method.
        /// </returns>
        public XmlSchema GetSchema() {
            return null;
        }

        /// <summary>
        /// Generates an object from its XML representation.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="T:System.Xml.XmlReader"/> stream from which the object is
        ///             deserialized.
        /// </param>
        public void ReadXml(XmlReader reader) {
            // Reads and discards the element content so the reader ends past this state's XML;
            // WriteXml writes nothing.
            var helper = new LTXmlReaderHelper(reader);
            helper.ReadElements(null);
        }

        /// <summary>
        /// Converts an object into its XML representation.
        /// </summary>
        /// <param name="writer">
        /// The <see cref="T:System.Xml.XmlWriter"/> stream to which the object is
        ///             serialized.
        /// </param>
        public void WriteXml(XmlWriter writer) {
        }
    }
}
