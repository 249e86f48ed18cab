/*
 * Holds one status entry, with a severity, title, message and optional exception, and can write
 * itself to System.Diagnostics.Trace.
 */
using System;
using System.Diagnostics;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;

namespace BriveVik.Common.Xml
{
	public class XmlStatusInfo
	{
		public XmlStatusInfo(XmlStatusInfoType type, string title, string message)
		{
			XmlStatusInfoType = type;
			Title = title;
			Message = message;
		}

		public XmlStatusInfo(XmlStatusInfoType type, string title, string message, Exception exception)
			: this(type, title, message)
		{
			Exception = exception;
		}

		public XmlStatusInfo(ErrorStateItem item)
			: this(item.Severity.ToXmlStatusInfoType(), String.Empty, String.Empty)
		{
			// The title is the component's caption when the component is an ILTComponent and
			// otherwise empty; the message joins the item's caption and description, as in "Size:
			// too large".
			Title = (item.Component as ILTComponent)?.Caption ?? String.Empty;
			Message = item.Caption + ": " + item.Description;
		}

		public XmlStatusInfoType XmlStatusInfoType { get; set; }

		public string Message { get; set; }

		public string Title { get; set; }

		public Exception Exception { get; set; }

		internal void WriteTraceMessage()
		{
			string s = String.Format("XmlStatusInfo: {0}: {1} - {2}", XmlStatusInfoType, Title, Message);
			// Severities other than these three are not traced; output looks like "XmlStatusInfo:
			// Warning: Title - Message".
			switch (XmlStatusInfoType)
			{
				case XmlStatusInfoType.Information:
					Trace.TraceInformation(s);
					break;

				case XmlStatusInfoType.Error:
					Trace.TraceError(s);
					break;

				case XmlStatusInfoType.Warning:
					Trace.TraceWarning(s);
					break;
			}
		}
	}
}
