using System;
using BriveVik.Common.Xml;

namespace BriveVik.Maps.Providers.SHP.Physical.Internal
{
    /// <summary>
    /// A physical map whose data files can be stored inside the document (embedded) and read back
    /// from it.
    /// </summary>
    public interface IEmbeddablePhysicalMap
    {
        /// <summary>
        /// Whether the data named by the connection string can be embedded.
        /// </summary>
        bool IsEmbeddable(IServiceProvider serviceProvider, string connectionString);

        /// <summary>
        /// Reads the embedded data and gives the connection string that opens it.
        /// </summary>
        string ReadEmbedded(LTXmlReaderHelper LTReader, IServiceProvider serviceProvider, string connectionString);

        /// <summary>
        /// Writes the data named by the connection string into the document; false if nothing
        /// was written.
        /// </summary>
        bool WriteEmbedded(LTXmlWriterHelper LTWriter, IServiceProvider serviceProvider, string embeddedConnectionString);
    }
}
