/*
 * Makes a temporary deep copy of a report element and later destroys it. CreateDeepCopy registers
 * a hidden temporary host in the node manager, copies the source into the host's root with
 * EMCopyElementFactory, and returns the copy found under its new name. ReleaseDeepCopy hands that
 * copy to DestroyComponent, which deletes, unregisters and disposes it along with its dependency
 * tree. Both methods wrap their work in an undo container that is cancelled, and both restore the
 * document's Modified flag afterwards. If a host is ever saved, WriteXml records an error, and
 * reading one back marks it deleted with a warning.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.Factories.Kopieren;
using BriveVik.Maps.Analysis;
using System.Xml;
using BriveVik.Drawing;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using System.Windows.Forms;
using BriveVik.Common.Controls.ComponentModel;
using BriveVik.Common.Xml;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.App.Reporting.Internal
{
	internal class SimpleReportWindowlessComponentCopyCreator : IWindowlessComponentCopyCreator
	{
		#region Fields

		protected EMDocument m_Document;
		/// <summary>
		/// Reset by each CreateDeepCopy, set by the binding-error handler, and returned as
		/// hasErrors.
		/// </summary>
		private bool m_bErrorsOccured = false;

		#endregion

		#region Constructor

		public SimpleReportWindowlessComponentCopyCreator()
		{
		}

		#endregion

		#region Properties

		public EMDocument Document
		{
			get { return m_Document; }
			set { m_Document = value; }
		}

		#endregion


		#region IWindowlessComponentCopyCreator Member

		public WindowlessComponent CreateDeepCopy(WindowlessComponent src, out Dictionary<string, string> renamings, out bool hasErrors)
		{
			hasErrors = true;
			m_bErrorsOccured = false;
			if (Document == null)
				throw new InvalidOperationException("Document nicht gesetzt.");
			
			WindowlessComponent cp = null;

			// Saved so the finally block can restore it and hide the temporary changes from the
			// document's modified state.
			bool modified = Document.Modified;
			Document.UndoManager.BeginContainer("$CreateDeepCopy");
			try
			{
				EMCopyElementFactory factory = new EMCopyElementFactory(Document, Document, src.Name);
				var host = new TemporaryComponentHost();
				host.Factory = src.Control.Factory;
				host.Caption = "Temporärer Host erzeugt von SimpleReportWindowlessComponentCopyCreator";
				var root = host.Root;
				Document.NodeManager.Items.Add(host); // nur, damit das ganze anständig bestehen kann in der RunningObjectTable
                factory.ReplaceRootObject = false;
                factory.BindingError += new EventHandler<EMCopyElementFactory.BindingErrorEventArgs>(f_BindingError);
				var copyWct = (WindowlessContainer)factory.Create(root.Control.Factory);
				factory.Insert(copyWct, root);
                factory.BindingError -= new EventHandler<EMCopyElementFactory.BindingErrorEventArgs>(f_BindingError);

				((WindowlessZoomableContainer)root).ResetView();

				renamings = new Dictionary<string, string>(factory.Renaming);
				// renamings maps original names to the copies' names, so the source's entry gives
				// the copy's name. A missing entry throws KeyNotFoundException.
				cp = (WindowlessComponent)LTComponentHelper.FindComponentByName(host.Root, renamings[src.Name]);
			}
			finally
			{
				// The undo container is cancelled rather than committed, whether or not copying
				// succeeded.
				Document.UndoManager.CancelContainer();
				Document.Modified = modified;
			}
			hasErrors = m_bErrorsOccured;
			return cp;
		}

		/// <summary>
		/// Only the first binding error of a copy is shown to the user; later ones are just
		/// recorded. Setting ThrowException to false lets copying go on.
		/// </summary>
		void f_BindingError(object sender, EMCopyElementFactory.BindingErrorEventArgs e)
        {
            string message = string.Format("Beim Erzeugen des Reports ist ein Bindungsfehler bei folgendem Element aufgetreten: {0} {1} ({2})",
                e.Binding.GetType().Name, e.Binding.Caption, e.Binding.Name);
			if (!m_bErrorsOccured)
			{
                TraceHelper.DisplayError(m_Document.Form.ToIWindow(), e.Exception, "Report-Fehler", true, true);
			}

			e.ThrowException = false;
			m_bErrorsOccured = true;
        }

		/// <summary>
		/// Null is ignored. After destruction, both the element and its hosting control must report
		/// Deleted, otherwise it throws.
		/// </summary>
		public void ReleaseDeepCopy(WindowlessComponent src)
		{
            if (src == null) return;

			bool modified = Document.Modified;
			Document.UndoManager.BeginContainer("$ReleaseDeepCopy");
			try
			{
                DestroyComponent(Document, src.Control as ILTComponent);
			}
			finally
			{
				Document.UndoManager.CancelContainer();
				Document.Modified = modified;
			}

            if(src != null && !src.Deleted)
                throw new Exception("SimpleReportWindowlessComponentCopyCreator.ReleaseDeepCopy: Komponente nicht gelöscht");

            if (src != null && src.Control is ILTComponent hostComponent && !hostComponent.Deleted)
                throw new Exception("SimpleReportWindowlessComponentCopyCreator.ReleaseDeepCopy: Komponente nicht gelöscht");
		}

        /// <summary>
        /// Gets the dependency tree of the component from the running object table and marks every
        /// entry deleted first. It then removes each entry from the manager for its kind: control
        /// UIs, analyses, reports, bindings, the content container, or otherwise the node manager.
        /// Entries are disposed only after all removals are done.
        /// </summary>
        public static void DestroyComponent(EMDocument doc, ILTComponent component)
        {
			if (component == null) return;

			List<ILTComponent> removedComponents = new List<ILTComponent>();
			var args = new RunningObjectTable.DependencyTreeArgs(doc.RunningObjectTable);
			var components = doc.RunningObjectTable.GetDependencyTree(component, args);
			foreach (ILTComponent c in components)
			{
				c.Deleted = true;
				removedComponents.Add(c);
			}
			foreach (ILTComponent c in removedComponents)
			{
				if (c is IControlUI)
					doc.ControlUIManager.Items.Remove(c);
				else if (c is IAnalysis)
					doc.AnalysisManager.Items.Remove(c);
				else if (c is IReport)
					doc.ReportsManager.Items.Remove(c);
				else if (c is DataBinding.IDataBinding)
					doc.DataBindingManager.Items.Remove(c);
				else if (doc.NodeManager.ContentContainer.Items.Contains(c))
					doc.NodeManager.ContentContainer.Items.Remove(c);
				else
					doc.NodeManager.Items.Remove(c);
			}
			foreach (ILTComponent c in removedComponents)
			{
				if (c != null)
				{
					c.Dispose();
				}
			}
			// RunningObjectTable aktualisieren
            foreach (ILTComponent c in removedComponents)
            {
                object runningObject = doc.RunningObjectTable[c.Name];

            }
        }

		#endregion

		[HideNodeAndChildNodes]
		class TemporaryComponentHost : BriveVik.WindowlessComponents.Special.Special.PaperBasedContainerCtrl
		{
			public TemporaryComponentHost()
			{
			}

			protected override bool ShowMissingPaperError
			{
				get { return false; } // ansonsten stolpert er später beim Speichern über die Meldung
			}

			/// <summary>
			/// Reads a saved host as usual, then marks it deleted and adds a warning to the load
			/// status.
			/// </summary>
			public override void ReadXml(XmlReader reader)
			{
				var rh = new LTXmlReaderHelper(reader);
				rh.ReadElements(new XmlReaderDelegate(base.ReadXml));
				Deleted = true;
				rh.AddStatusInfo(
					XmlStatusInfoType.Warning,
					"Temporäres Reportelement gefunden",
					"Im Projekt wurden temporäre Elemente gefunden, die bei einer Reportausgabe erzeugt wurden und aufgrund eines Anwendungsfehlers nicht beseitigt wurden. Diese Elemente werden entfernt."
					);
			}

			/// <summary>
			/// Writes no content for the host; it logs an error status through the writer helper
			/// and marks the host deleted.
			/// </summary>
			public override void WriteXml(XmlWriter writer)
			{
				var h = new LTXmlWriterHelper(writer);
				try
				{
					throw new Exception("Report-Error: 478");
				}
				catch (Exception ex)
				{
					h.AddStatusInfo(XmlStatusInfoType.Error, "", ex.Message, ex);
				}
				Deleted = true;
			}
		}
	}
}
