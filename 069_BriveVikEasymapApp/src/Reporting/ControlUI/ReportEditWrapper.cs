/*
 * Presents a report windowless component to the WinForms property page editor as an ILTComponent.
 * Name, caption, deleted flag, change events, commands and help are forwarded to the wrapped
 * report. GetPropertyPages calls BeginEditReport on the report's control UI, builds the pages once
 * and caches them. DisposePages disposes those pages and calls EndEditReport, so each begin is
 * paired with one end. Two wrappers are equal when they wrap the same windowless component, and
 * XML serialization is not supported.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.Help;
using BriveVik.Common.Logging;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Winforms;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Reporting.WindowlessComponents;

namespace BriveVik.Easymap.App.Reporting.ControlUI
{
	[System.ComponentModel.Editor(typeof(ReportEditWrapperEditor), typeof(BriveVik.Common.Winforms.ComponentModel.WinformsPropertyPageEditor))]
	internal class ReportEditWrapper : ILTComponent, IXmlSerializable, IDisposable, ICommandSupport, ILTHelpAttributeProvider
	{
		public event EventHandler Disposed;

		System.Collections.Generic.IEnumerable<System.Windows.Forms.Control> m_createdPages;

		#region Construction and Destruction

		/// <summary>
		/// Requires a report on the component and a non-null document; both are stored and never
		/// replaced afterwards.
		/// </summary>
		public ReportEditWrapper(EMReportWindowlessComponent wc, EMDocument doc)
		{

			if (wc.Report == null)
				throw new ArgumentNullException();

			if (doc == null)
				throw new ArgumentNullException();

			this.ReportWindowlessComponent = wc;
			this.Document = doc;
		}

		#endregion

		#region Identity

		/// <summary>
		/// Compares only the wrapped component, so a new wrapper around the same component counts
		/// as equal; a non-wrapper argument is compared against null.
		/// </summary>
		public override bool Equals(object obj)
		{
			var o = obj as ReportEditWrapper;
			return object.Equals(this.ReportWindowlessComponent, o?.ReportWindowlessComponent);
		}

		/// <summary>
		/// Hashes the same member Equals compares, keeping the two consistent.
		/// </summary>
		public override int GetHashCode()
		{
			return ReportWindowlessComponent?.GetHashCode() ?? 0;
		}

		#endregion

		#region Object Structure

		public EMReportWindowlessComponent ReportWindowlessComponent { get; private set; }

		public EMReportComponent Report
		{
			get
			{
				return ReportWindowlessComponent?.Report;
			}
		}

		public EMDocument Document { get; private set; }

		/// <summary>
		/// Subscribers are attached to the report itself; while no report exists, adding or
		/// removing a handler is ignored.
		/// </summary>
		event LTComponentChangedEventHandler ILTComponent.Changed
		{
			add
			{
				if (Report != null)
					Report.Changed += value;
			}
			remove
			{
				if (Report != null)
					Report.Changed -= value;
			}
		}

		#endregion

		#region PropertyPage Support

		public CreatePropertyPagesResult GetPropertyPages()
		{
			// Cached pages are handed out again with false, meaning the caller must not dispose
			// them; DisposePages owns them.
			if (m_createdPages != null)
				return new CreatePropertyPagesResult(m_createdPages, false);

			if (Report == null)
				return CreatePropertyPagesResult.Empty;

			EMReportComponentControlUI reportUI = this.Document.ControlUIManager.FindByBoundControl(Report?.Name) as EMReportComponentControlUI;

			if (reportUI == null)
				return CreatePropertyPagesResult.Empty;

			// Starts the report's edit session before the pages are built; DisposePages ends it.
			reportUI.BeginEditReport(Report);

			CreatePropertyPagesResult pps = WinformsPropertyPageEditorHelper.CreatePropertyPages(Report, Document);
			if (pps == null)
				throw new InvalidOperationException("63178520");

			TraceHelper.Assert(pps.CallerShouldDisposePropertyPages, false);
			// Materialized to an array so every later call returns the same control instances.
			m_createdPages = pps.PropertyPages.ToArray();
			return new CreatePropertyPagesResult(m_createdPages, false);
		}

		#endregion

		#region ILTComponent Members

		string ILTComponent.Name
		{
            get
            {
				return Report.Name;
			}
			set
			{
				Report.Name = value;
			}
        }

		string ILTComponent.Caption
		{
			get
			{
				return Report.Caption;
			}
			set
			{
				Report.Caption = value;
			}
		}

		bool ILTComponent.Deleted
		{
			get
			{
				return Report.Deleted;
			}
			set
			{
				Report.Deleted = value;
			}
		}

		/// <summary>
		/// A missing report is treated as disposed.
		/// </summary>
		bool ILTComponent.IsDisposed
		{
			get
			{
				return Report == null || Report.IsDisposed;
			}
		}

		#endregion

		#region ICommandSupport-Member

		/// <summary>
		/// Null when the report does not implement ICommandSupport.
		/// </summary>
		public CommandCollection Commands
		{
			get
			{
				ICommandSupport csp = Report as ICommandSupport;
				if (csp == null) return null;	
				return csp.Commands;
			}
		}

		#endregion

		#region Lifecycle: Page Handling

		public void DisposePages()
		{
			if (m_createdPages != null)
			{
				foreach (System.Windows.Forms.Control control in m_createdPages)
					control.Dispose();
				// Clearing the cache makes the next GetPropertyPages rebuild the pages and start a
				// new edit session.
				m_createdPages = null;

				EMReportComponentControlUI reportUI = this.Document.ControlUIManager.FindByBoundControl(Report?.Name) as EMReportComponentControlUI;

				TraceHelper.Assert(reportUI != null, "reportUI.EndEditReport kann nicht aufgerufen werden.");

				reportUI?.EndEditReport(Report);
			}
		}

		#endregion

		#region Serialization things. Wird nicht gebraucht

		System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
		{
			return null;
		}

		void IXmlSerializable.ReadXml(XmlReader reader)
		{
			throw new System.NotSupportedException();
		}

		void IXmlSerializable.WriteXml(XmlWriter writer)
		{
			throw new System.NotSupportedException();
		}

		#endregion

		#region Disposal

		public void Dispose()
		{
			DisposePages();
		}

		#endregion

		#region Help

		/// <summary>
		/// Help is keyed by the report's full runtime type name.
		/// </summary>
		public LTHelpAttribute GetHelpAttribute()
		{
			if (Report == null)
				return null;

			return new LTHelpAttribute(Report.GetType().FullName);
		}
		#endregion
	}
}
