/*
 * Links a UI wrapper to a component in an EMDocument that is known by name. Bind() looks the name
 * up under ComponentSearchRoot, and Bind(o) stores the component, its name and its caption, adopts
 * the component as command host when it supports commands, and then calls PrepareUI. Activation is
 * tracked with a counter, so the main form's MenuSupport is switched on at the first activation
 * and off when the counter drops back to zero. Setting Deleted drives Deactivate and Activate.
 * Services come from the document first, and freeze-UI events are wired only for subclasses that
 * ask for them.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.DataBinding;

namespace BriveVik.Easymap.App.ControlUI
{
	[ToolboxItem(false)]
	public abstract class BaseControlUI : LTComponentIComponent, IControlUI, IServiceProvider
	{
	  #region fields

		private EMDocument doc;

		private string m_ControlName;

		private string m_ControlCaptionInfo;

		private ILTComponent m_Control;

		/// <summary>
		/// Activation count. Activate increments it only from zero and only when a document is set,
		/// and Deactivate decrements it only above zero, so these two methods keep it at 0 or 1.
		/// </summary>
		private int nActivated = 0;

		private ICommandSupport outerCommandHost;

	  #endregion

		/// <summary>Initializes the control UI.</summary>
		public BaseControlUI()
		{
			this.TraceCreation(this.GetType().FullName + "()");
		}
		/// <summary>Initializes the control UI.</summary>
		/// <param name="controlName">The target component.</param>
		public BaseControlUI(string controlName)
		{
			this.TraceCreation(this.GetType().FullName + "(string ControlName)");

			m_ControlName = controlName;
		}
		/// <summary>Initializes the control UI.</summary>
		/// <param name="controlName">The target component.</param>
		/// <param name="doc_">document context.</param>
		public BaseControlUI(string controlName, EMDocument doc_)
		{
			this.TraceCreation(this.GetType().FullName + "(string ControlName, document doc)");

			m_ControlName = controlName;
			doc = doc_;
		}

		protected void TraceCreation(string info)
		{
			if (LTComponent.ShouldTraceCreation)
				Trace.TraceInformation(info);
		}

		public EMDocument Document
		{
			get { return doc; }
			set
			{
				// Handlers are detached from the old document before the field changes; detaching
				// afterwards would remove them from the new document and leave the old one still
				// calling this object.
				OnDocumentChanging();

				doc = value;

				OnDocumentChanged();
			}
		}

		private void DetachDocumentFreezeUIEvents()
		{
			// WantsFreezeUIEvents must return the same value here as it did when attaching, or the
			// handlers stay attached to the old document.
			if (this.Document == null || !this.WantsFreezeUIEvents()) 
				return;

			this.Document.BeginFreezeUI -= this.Document_BeginFreezeUI;
			this.Document.EndFreezeUI -= this.Document_EndFreezeUI;
		}
		protected virtual void OnDocumentChanging()
		{
			this.DetachDocumentFreezeUIEvents();
		}
		private void AttachDocumentFreezeUIEvents()
		{
			if (this.Document == null || !this.WantsFreezeUIEvents())
				return;

			this.Document.BeginFreezeUI += this.Document_BeginFreezeUI;
			this.Document.EndFreezeUI += this.Document_EndFreezeUI;
		}
		protected virtual void OnDocumentChanged()
		{
			// Subclasses that override OnDocumentChanged must call the base method, or freeze-UI
			// events are never subscribed.
			this.AttachDocumentFreezeUIEvents();
		}
		protected void ThrowIfDocumentNull()
		{
			if (this.Document == null)
				throw new InvalidOperationException("Document nicht gesetzt");
		}

		public string ControlName
		{
			get { return m_ControlName; }
			set { m_ControlName = value; }
		}

		public ILTComponent Control
		{
			get { return m_Control; }
			set { m_Control = value; }
		}

		/// <summary>
		/// Root of [hierarchical] component that is searched for specified component.
		/// </summary>
		protected virtual ILTContainer ComponentSearchRoot
		{
			get
			{
				ThrowIfDocumentNull();

				// The default search root is the document's node manager, and reading it without a
				// document throws InvalidOperationException.
				return this.doc.NodeManager;
			}
		}

		protected virtual ILTComponent FindComponent()
		{
			// Overriding ComponentSearchRoot changes where this lookup by ControlName searches.
			return LTComponentHelper.FindComponentByName(this.ComponentSearchRoot, this.ControlName);
		}

		public void Bind()
		{
			ThrowIfDocumentNull();

			ILTComponent o = this.FindComponent();

			// Sicherheitscheck
			if (o == null)
			{
				string exceptiontext;
				// The caption info can come from ReadXml, so the error can name the missing object
				// even though no component was ever bound.
				if (!string.IsNullOrEmpty(this.m_ControlCaptionInfo))
				{
					exceptiontext = string.Format("BaseControlUI: Das Objekt (ID:{1} {2}:{0}) wurde nicht gefunden",
                            this.m_ControlCaptionInfo, this.ControlName, this.GetType().Name);
				}
				else
				{
					exceptiontext = string.Format("BaseControlUI: Ein Objekt (ID:{0} {1}) wurde nicht gefunden",
                            this.ControlName, this.GetType().Name);
				}

				throw new ObjectBindingException(this.ControlName, exceptiontext);
			}

			Bind(o);
		}

		/// <summary>
		/// Bound die Control auf einen Node
		/// </summary>
		public virtual void Bind(ILTComponent o)
		{
			this.ThrowIfDocumentNull();

			// A second bind is only asserted against, not rejected. The stored ControlName is then
			// replaced with the bound component's own name.
			TraceHelper.Assert(m_Control == null, false);

			this.Control = o;
			this.ControlName = this.Control.Name;

			this.m_ControlCaptionInfo = this.Control.Caption;

			if (o is ICommandSupport)
				CommandHost = o as ICommandSupport;

			this.PrepareUI();
		}

		/// <summary>
		/// Inserts UI components that comes from referenced control.
		/// </summary>
		public virtual void PrepareUI()
		{
			this.ThrowIfDocumentNull();

			// ThrowIfDocumentNull has already ensured a document, so the null checks only guard
			// MainForm and MenuSupport.
			this.Document?.MainForm?.MenuSupport?.Initialize(this.Control);
		}

		/// <summary>
		/// Überschreiben falls man seine InitalizeComponent erst aufrufen möchte wenn man es selber möchte.
		/// </summary>
		public virtual void InsertUI()
		{
		}

		/// <summary>
		/// Deaktiviert alle im PrepareUI erzeugten GUI Elemente und deren ControlUIs.
		/// </summary>
		public virtual void RemoveUI()
		{
		}

		protected virtual void DeleteControl()
		{
			this.Deactivate();
		}
		protected virtual void UndeleteControl()
		{
			this.Activate();
		}

		/// <summary>
		/// Deletes the control: Activate and Deactivate included.
		/// </summary>
		public override bool Deleted
		{
			get
			{
				return base.Deleted;
			}
			set
			{
				// The previous state is read from the field before the base setter runs, so
				// Delete/Undelete fire only on a real change; setting true twice deactivates once.
				bool oldValue = this.m_deleted;

				base.Deleted = value;

				if (oldValue != value)
				{
					if (value)
						this.DeleteControl();
					else
						this.UndeleteControl();
				}
			}
		}

		/// <summary>
		/// Liefert Aktivierungszustand.
		/// </summary>
		public bool Activated
		{
			get
			{
				return 0 < nActivated;
			}
		}

		/// <summary>
		/// Activate/Deactivate the control.
		/// </summary>
		public virtual void Activate()
		{
			// The assert reports a repeated activation, and the early return below then keeps
			// MenuSupport from being activated twice.
			TraceHelper.Assert(nActivated == 0, "Achtung! ControlUI wurde mehrfach aktiviert!", false);

			// Without a document nothing is counted, so a later Deactivate finds zero and returns
			// without touching MenuSupport.
			if (this.Document == null)
			{
				this.TraceInformation($"BaseControlUI.Document == null: nActivated == {nActivated}: {this.GetType()}: {this.Control?.GetType()}: {this.Control?.Caption ?? "unbekannt" }");
				return;
			}

			if (nActivated > 0)
			{
				this.TraceInformation($"BaseControlUI.Activate: nActivated == {nActivated}: {this.GetType()}: {this.Control?.GetType()}: {this.Control?.Caption ?? "unbekannt" }");
				return;
			}

			if (nActivated == 0)
			{
				this.Document.MainForm.MenuSupport.Activate(this.Control, true);
			}

			++nActivated;
		}

		/// <summary>
		/// Activate/Deactivate the control.
		/// </summary>
		public virtual void Deactivate()
		{
			if (nActivated == 0)
			{
				this.TraceInformation($"BaseControlUI.Deactivate: nActivated < 0: {this.GetType()}: {this.Control?.GetType()}: {this.Control?.Caption ?? "unbekannt" }");
				return;
			}

			// The counter is decremented before the document check, so with no document it still
			// returns to zero, but MenuSupport is not told.
			--nActivated;

			if (this.Document == null)
			{
				this.TraceInformation($"BaseControlUI.Document == null: nActivated == {this.nActivated}: {this.GetType()}: {this.Control?.GetType()}: { this.Control?.Caption ?? "unbekannt" }");
				return;
			}

			if (nActivated > 1)
			{
				this.TraceInformation($"BaseControlUI.Deactivate: nActivated == {nActivated}: {this.GetType()}: {this.Control?.GetType()}: { this.Control?.Caption ?? "unbekannt" }");
			}

			if (nActivated == 0)
			{
				this.Document.MainForm.MenuSupport.Activate(this.Control, false);
			}
		}

		public virtual bool ActivateControl()
		{
			// Only a Windows Forms control can take focus; any other bound component yields false
			// and nothing is selected.
			if (!(this.Control is Control))
				return false;
			
			((Control)this.Control).Select();
			
			return true;
		}

		#region gesteuerte Commands
		protected virtual bool InternalIsImportantCommand(Command cmd)
		{
			// Importance must be strictly above 5: a command rated 6 is important, one rated 5 is
			// not.
			return CommandImportanceAttribute.GetCommandImportance(cmd) > 5;
		}

		public bool IsImportantCommand(Command cmd)
		{
			return this.InternalIsImportantCommand(cmd);
		}

		/// <summary>
		/// Delegation: Defines the host of command support. Derived classes have to set those on their own components.
		/// </summary>
		public ICommandSupport CommandHost
		{
			get { return this.outerCommandHost; }
			set { this.outerCommandHost = value; }
		}
		#endregion

		#region service access
		protected virtual object InternalGetService(Type serviceType)
		{
			if (this.Document != null)
			{
				return this.Document.GetService(serviceType);
			}

			return null;
		}

		/// <summary>
		/// 1. Search: Document
		/// </summary>
		protected sealed override object GetService(Type serviceType)
		{
			// Document services take precedence, and the base provider is asked only when there is
			// no document or the document returns null.
			object result = this.InternalGetService(serviceType);

			if (result != null)
				return result;

			return base.GetService(serviceType);
		}

		/// <summary>
		/// The explicit interface method sends external IServiceProvider callers through the same
		/// document-first lookup.
		/// </summary>
		object IServiceProvider.GetService(Type serviceType)
		{
			return this.GetService(serviceType);
		}
		#endregion

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

			// Reading restores only the name and caption info; the component is not resolved until
			// Bind() is called.
			this.ControlName = helper.GetAttribute("ControlName");
			m_ControlCaptionInfo = helper.GetAttribute("ControlCaptionInfo");

			helper.ReadElements(base.ReadXml);
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

			helper.WriteAttributeString("ControlName", this.ControlName);
			// Diese Info wird nur bei einer Puddle Exception benötigt um eine einigermaßen vernünftige Fehlermeldung zu liefern.
			if (this.Control != null)
			{
				// When nothing is bound, the attribute is left out, so caption info read earlier
				// is not written back.
				helper.WriteAttributeString("ControlCaptionInfo", this.m_ControlCaptionInfo);
			}

			helper.WriteBaseClass(base.WriteXml);
		}

		protected override void Dispose(bool disposing)
		{
			if (LTComponent.ShouldTraceDispose)
			{
				Trace.TraceInformation(this.GetType().FullName + ".Dispose()");
			}

			if (disposing)
			{
				// Clearing through the property, not the field, runs OnDocumentChanging and so
				// detaches freeze-UI handlers from the document.
				this.Document = null;
				m_Control = null;
			}

			base.Dispose(disposing);
		}

		#region WindowsFormsIntegration.LTFreezePaintingManager

		/// <summary>
		/// Subclasses return true to receive Begin/EndFreezeUI. It must already be true when
		/// Document is assigned, because handlers are attached only then.
		/// </summary>
		protected virtual bool WantsFreezeUIEvents()
		{
			return false;
		}

		protected virtual void OnBeginFreezeUI(FreezeUIContext context)
		{ }

		protected virtual void OnEndFreezeUI(FreezeUIContext context)
		{ }

		private void Document_EndFreezeUI(object sender, FreezeUIEventArgs e)
		{
			// The event is forwarded with only its context, so overrides of OnEndFreezeUI see
			// neither the sender nor the event args.
			this.OnEndFreezeUI(e.Context);
		}

		private void Document_BeginFreezeUI(object sender, FreezeUIEventArgs e)
		{
			this.OnBeginFreezeUI(e.Context);
		}

		#endregion
	}
}
