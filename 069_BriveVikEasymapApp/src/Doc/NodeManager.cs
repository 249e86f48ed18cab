/*
 * Root container of a document's component tree, named "root" and captioned with the document
 * title. It turns property changes of plain components into PropertyChangeUndo entries on the
 * document's undo manager. It keeps a ContentContainer child that WriteXml fills with the
 * manager's items before saving and ReadXml fills again after loading, while the Find and caption
 * helpers delegate to LTComponentHelper with this manager as root.
 */
using System.Collections.Generic;
using BriveVik.Common;
using BriveVik.Common.Attributes;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.Properties;
using BriveVik.Undo;
using BriveVik.WindowlessComponents;
using System;
using System.Xml;
using System.Xml.Schema;
using Resources = BriveVik.Easymap.App.Properties.Resources;
namespace BriveVik.Easymap.App.Doc
{
	[HideNode]
	public class NodeManager : LTContainer
	{
		/// <summary>
		/// Searches the whole tree below this manager (LTComponentHelper).
		/// </summary>
		public List<T> FindByType<T>(bool bEnumDeletedOnes = false) where T : class
		{
			return LTComponentHelper.FindByType<T>(this, bEnumDeletedOnes);
		}

		public T FindFirstByType<T>(bool bEnumDeletedOnes = false) where T : class
		{
			return LTComponentHelper.FindFirstByType<T>(this, bEnumDeletedOnes);
		}

		public ILTComponent FindComponentByName(string name)
		{
			return LTComponentHelper.FindComponentByName(this, name);
		}

		/// <summary>
		/// The caption with a number added so that no component below this manager has it yet.
		/// </summary>
		public string GetNextCaption(string caption, bool oldSheme = false)
		{
			return LTComponentHelper.GetNextCaption(this, caption, oldSheme);
		}

		private EMDocument doc;
		private ContentContainer _ContentContainer;
		public NodeManager(EMDocument Doc)
		{
			doc = Doc;
			Caption = doc.Title;
			Name = "root";
			// The add and remove handlers pair up, so a Changed subscription made on add is
			// dropped on remove.
			Items.ItemAdded += Items_ItemAdded;
			Items.ItemRemoved += Items_ItemRemoved;
		}
		private void Items_ItemAdded(object sender, ItemAddedEventArgs e)
		{
			if (HandlesObjChanged(sender))
			{
				ILTComponent obj = ToLTComponent(sender);
				obj.Changed += obj_Changed;
			}
		}
		private void Items_ItemRemoved(object sender, ItemRemovedEventArgs e)
		{
			if (HandlesObjChanged(sender))
			{
				ILTComponent obj = ToLTComponent(sender);
				obj.Changed -= obj_Changed;
			}
		}
		/// <summary>
		/// Accepts only ILTComponent objects that are neither windowless nor subordinate
		/// components; ToLTComponent relies on this check and throws for anything else.
		/// </summary>
		internal static bool HandlesObjChanged(object sender)
		{
			if (!(sender is ILTComponent))
			{
				return false;
			}
			if (sender is WindowlessComponent)
			{
				return false;
			}
			if (((ILTComponent)sender).IsSubordinateComponent())
			{
				return false;
			}
			return true;
		}
		internal static ILTComponent ToLTComponent(object sender)
		{
			ILTComponent component = sender as ILTComponent;
			if (component == null)
			{
				throw new InvalidOperationException("6885659370: HandlesObjChanged muss für Nicht-LtComponents false liefern!");
			}
			return component;
		}
		private void obj_Changed(object sender, LTComponentChangedEventArgs e)
		{
			if (HandlesObjChanged(sender))
			{
				HandlePropertyChangedUndo(doc, sender, e);
			}
		}
		internal static void HandlePropertyChangedUndo(EMDocument doc, object sender, LTComponentChangedEventArgs e)
		{
			// Only property changes are recorded, and nothing happens while the document or its
			// undo manager is null.
			if (e.Category != ChangeCategory.PropertyChanged || doc?.UndoManager == null)
			{
				return;
			}
			LTComponentPropertyChangedEventArgs args = (LTComponentPropertyChangedEventArgs)e;
			// The undo entry targets the object that owns the changed property, found from the
			// sender by GetPropertyOwner, and keeps the old and new values from the event.
			object propertyOwner = args.GetPropertyOwner(sender);
			ILTComponent owner = ToLTComponent(propertyOwner);
			TraceHelper.Assert(!(owner is WindowlessComponent), "Hätte wegen HandlesObjChanged bereits aussteigen müssen.");
			PropertyChangeUndo undo = new PropertyChangeUndo(owner, args.PropertyName, args.OldValue, args.NewValue);
			// The undo text defaults to the formatted component caption; a specific action name
			// for the property, when one exists, replaces it.
			string undoText = string.Format(Resources.UndoTextChangeComponent, owner.Caption);
			string propertyChangeActionName = PropertyChangeActionName.GetPropertyChangeActionName(owner, args.PropertyName);
			if (propertyChangeActionName != null)
			{
				undoText = propertyChangeActionName;
			}
			doc.UndoManager.AddUndo(undoText, undo);
		}
		public ContentContainer ContentContainer {
			get {
				// On first access, reuses a local child named "ContentContainer" or creates one at
				// position 0, and binds it to the document.
				if (_ContentContainer == null)
				{
					_ContentContainer = (Items.FindLocal("ContentContainer") as ContentContainer);
					if (_ContentContainer == null)
					{
						_ContentContainer = new ContentContainer();
						Items.InsertAt(0, _ContentContainer);
					}
					_ContentContainer.Document = doc;
				}
				return _ContentContainer;
			}
		}
		public override void Dispose()
		{
			// The container is removed from Items first, then disposed here, before base.Dispose
			// runs.
			if (_ContentContainer != null)
			{
				ContentContainer contentContainer = Items.FindLocal("ContentContainer") as ContentContainer;
				if (contentContainer != null)
				{
					Items.Remove(contentContainer);
				}
				_ContentContainer?.Dispose();
			}
			base.Dispose();
		}
		public override void WriteXml(XmlWriter writer)
		{
			// Changed events stay suspended on the manager and the container while the manager's
			// items are moved into the container. The finally blocks resume them even if the move
			// throws.
			SuspendChangedEvent();
			try
			{
				ContentContainer contentContainer = ContentContainer;
				contentContainer.SuspendChangedEvent();
				try
				{
					Items.MoveTo(contentContainer, Items.Count);
				}
				finally
				{
					contentContainer.ResumeChangedEvent();
				}
			}
			finally
			{
				ResumeChangedEvent();
			}
			// Writing happens after the move, so the saved tree holds the items inside the
			// container.
			LTXmlWriterHelper writerHelper = new LTXmlWriterHelper(writer);
			writerHelper.WriteBaseClass(base.WriteXml);
		}
		public override XmlSchema GetSchema()
		{
			return null;
		}
		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper readerHelper = new LTXmlReaderHelper(reader);
			// Children are read first through the base reader. The container is then bound to the
			// document and the items are moved into it at position 0, with Changed events
			// suspended as in WriteXml.
			readerHelper.ReadElements(base.ReadXml);
			SuspendChangedEvent();
			try
			{
				ContentContainer contentContainer = ContentContainer;
				contentContainer.SuspendChangedEvent();
				try
				{
					contentContainer.Document = doc;
					Items.MoveTo(contentContainer, 0);
				}
				finally
				{
					contentContainer.ResumeChangedEvent();
				}
			}
			finally
			{
				ResumeChangedEvent();
			}
		}
	}
}
