/*
 * Presents the nodes of a document's node manager to COM and .NET callers as a collection of
 * LTComponent wrappers. Nothing is cached: indexing, counting, enumerating and both lookups cast
 * NodeManager to LTContainer, read its current Items, and wrap the raw component through
 * Creator.Current.CreateWrapper with the owning Document as context.
 */
using ILTComponent = BriveVik.Common.ComponentModel.ILTComponent;
using LTComponent = Easymap.AddIn.Common.LTComponent;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using BriveVik.Common.ComponentModel;
using Easymap.AddIn.COM;
using Easymap.AddIn.Common;

namespace Easymap.AddIn
{
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(INodeCollection))]
	public sealed class NodeCollection : BaseObject, INodeCollection, IEnumerable<LTComponent>
	{
		internal NodeCollection(Document doc)
		{
			Document = doc;
		}

		public Document Document
		{
			get;
			private set;
		}

		public LTComponent this[int index]
		{
			get
			{
				ILTComponent comp = ((LTContainer)Document.EMDocument.NodeManager).Items[index];

				if (comp == null)
				{
					return(null);
				}
				// The as cast yields null rather than throwing when the created wrapper is not an
				// LTComponent.
				return(Creator.Current.CreateWrapper(comp, Document, true) as LTComponent);
			}
		}

		public int Count
		{
			get
			{
				return(((LTContainer)Document.EMDocument.NodeManager).Items.Count);
			}
		}

		public System.Collections.Generic.IEnumerator<LTComponent> GetEnumerator()
		{
			// Because this is an iterator, the body runs lazily: the node manager is read when
			// enumeration starts, and each item is wrapped only when it is reached.
			LTContainer nodeManager = (LTContainer)Document.EMDocument.NodeManager;
			foreach (ILTComponent item in nodeManager.Items)
			{
				yield return(Creator.Current.CreateWrapper(item, Document, true) as LTComponent);
			} 
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return(GetEnumerator());
		}

		public LTComponent FindByCaption(string caption)
		{
			ILTComponent component = ((LTContainer)Document.EMDocument.NodeManager).Items.FindByCaptionLocal(caption);
			if (component == null)
			{
				return (null);
			}
			return(Creator.Current.CreateWrapper(component, Document, true) as LTComponent);
		}

		public LTComponent FindByName(string name)
		{
			ILTComponent component = ((LTContainer)Document.EMDocument.NodeManager).Items.FindLocal(name);
			if (component == null)
			{
				return (null);
			}
			return(Creator.Current.CreateWrapper(component, Document, true) as LTComponent);
		}
	}
}
