/*
 * Event data that wraps an XmlStatusInfo together with an optional message id and a uniqueness
 * flag, all fixed at construction.
 */
using System;

namespace BriveVik.Common.Xml
{
    public class XmlStatusLoggerArgs
    {
        public XmlStatusLoggerArgs(XmlStatusInfo info, object messageId, bool isUniqueMessage)
        {
            StatusInfo = info;
            MessageId = messageId;
            IsUniqueMessage = isUniqueMessage;
        }

        public XmlStatusLoggerArgs(XmlStatusInfo info)
            : this(info, null, false)
        {
        }

        /// <summary>
        /// These two constructors build the XmlStatusInfo themselves and leave MessageId null and
        /// IsUniqueMessage false, the same as passing only an info.
        /// </summary>
        public XmlStatusLoggerArgs(XmlStatusInfoType type, string title, string message)
        {
            StatusInfo = new XmlStatusInfo(type, title, message);
        }

        public XmlStatusLoggerArgs(XmlStatusInfoType type, string title, string message, Exception exception)
        {
            StatusInfo = new XmlStatusInfo(type, title, message, exception);
        }

        public XmlStatusInfo StatusInfo { get; private set; }

        public object MessageId { get; private set; }

        public bool IsUniqueMessage { get; private set; }
    }
}
