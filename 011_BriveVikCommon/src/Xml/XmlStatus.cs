/*
 * Sends progress text to an XML reader or writer when it implements ISetStatus, and does nothing
 * otherwise. The component overloads format Caption into the read or write resource string. The
 * object overloads use ToString instead, and the compile-time type of the argument decides which
 * overload runs.
 */
using System.Xml;
using BriveVik.Common.ComponentModel;
using CommonProperties = BriveVik.Common.Properties.Resources;

namespace BriveVik.Common.Xml
{
    public static class XmlStatus
    {
        public static void SetStatus(XmlReader rd, string s)
        {
            if (rd is ISetStatus setStatus)
            {
                setStatus.SetStatusText(s);
            }
        }

        public static void SetStatus(XmlWriter wt, string s)
        {
            if (wt is ISetStatus setStatus)
            {
                setStatus.SetStatusText(s);
            }
        }

        /// <summary>
        /// A component whose Caption is null produces no status at all, whereas the object overload
        /// would have shown its ToString.
        /// </summary>
        public static void SetStatus(XmlReader rd, ILTComponent obj)
        {
            if (rd is ISetStatus && obj != null && obj.Caption != null)
            {
                ((ISetStatus)rd).SetStatusText(string.Format(CommonProperties.ISetStatusREad, obj.Caption));
            }
        }

        public static void SetStatus(XmlWriter wt, ILTComponent obj)
        {
            if (wt is ISetStatus && obj != null && obj.Caption != null)
            {
                ((ISetStatus)wt).SetStatusText(string.Format(CommonProperties.ISetStatusWrite, obj.Caption));
            }
        }

        public static void SetStatus(XmlReader rd, object obj)
        {
            if (rd is ISetStatus && obj != null)
            {
                ((ISetStatus)rd).SetStatusText(string.Format(CommonProperties.ISetStatusREad, obj.ToString()));
            }
        }

        public static void SetStatus(XmlWriter wt, object obj)
        {
            if (wt is ISetStatus && obj != null)
            {
                ((ISetStatus)wt).SetStatusText(string.Format(CommonProperties.ISetStatusWrite, obj.ToString()));
            }
        }
    }
}
