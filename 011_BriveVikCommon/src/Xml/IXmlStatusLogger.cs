using System.Xml;

using BriveVik.Common.ComponentModel;

namespace BriveVik.Common.Xml
{
    /// <summary>
    /// interface to log information during serialization with response time feature
    /// </summary>
    public interface IXmlStatusLogger
    {
        /// <summary>
        /// Logs one serialization status entry.
        /// </summary>
        void Log(XmlStatusLoggerArgs info);
    }
}
