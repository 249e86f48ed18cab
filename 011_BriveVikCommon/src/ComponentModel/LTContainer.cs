namespace BriveVik.Common.ComponentModel
{
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    using BriveVik.Common.Xml;

    /// <summary>
    /// Component that owns a child collection created once in its constructor. It writes and reads
    /// those children as an Items element alongside its base data, and disposes them with itself.
    /// </summary>
    public class LTContainer : LTComponent, ILTContainer
    {
        protected LTComponentCollection m_Items;

        /// <summary>
        /// Called from the base constructor, so an override runs before the derived constructor
        /// body has set any fields.
        /// </summary>
        protected virtual LTComponentCollection CreateLTComponentCollection()
        {
            return new LTComponentCollection(this);
        }

        public LTContainer()
            : base()
        {
            this.m_Items = this.CreateLTComponentCollection();
        }

        // inheriting classes may replace the Interface with something more strict.
        public LTComponentCollection Items => this.m_Items;

        // Implement IXmlSerializable interface methods
        public override XmlSchema GetSchema()
        {
            return null;
        }

        public override void ReadXml(XmlReader reader)
        {
            if (this.Items != null)
            {
                // Existing children are removed, each raising ItemRemoved, before any XML is read.
                this.Items.Clear();
            }

            var xmlReaderHelper = new LTXmlReaderHelper(reader);
            // The Items element goes to the collection's ReadXml, and the remaining content goes
            // to the base ReadXml.
            xmlReaderHelper.AddCustomHandler("Items", this.Items.ReadXml);
            xmlReaderHelper.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            var xmlWriterHelper = new LTXmlWriterHelper(writer);
            xmlWriterHelper.WriteBaseClass(base.WriteXml);
            xmlWriterHelper.Write(
                "Items",
                this.Items,
                new LTXmlWriterHelper.WriteOptions()
                {
                    OmitTypeAttribute = true,
                });
        }

        public override void Dispose()
        {
            if (this.m_Items != null)
            {
                this.m_Items.Dispose();
                this.m_Items.Clear();
                // Nulling the field makes a second Dispose skip this block; Items returns null
                // afterwards.
                this.m_Items = null;
            }

            base.Dispose();
        }
    }
}
