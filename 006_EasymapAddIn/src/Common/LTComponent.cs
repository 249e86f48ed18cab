/*
 * Wraps a host component-tree node for COM and dynamic access. Setting the context creates a child
 * LTComponentCollection over this wrapper with the same context, and Items returns it. Name and
 * Caption read and write the underlying component. Changed forwards its change notifications.
 * Dynamic member access falls back to looking up a child by caption.
 */
using System;
using System.Linq;
using System.Dynamic;
using System.Linq.Expressions;
using System.Reflection;
using System.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.ComponentModel;

namespace Easymap.AddIn.Common
{
	[System.Runtime.InteropServices.ComDefaultInterface(typeof(Easymap.AddIn.COM.ILTComponent))]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.ComSourceInterfaces(typeof(Easymap.AddIn.COM.LTComponentEvents))]
	public class LTComponent : Wrapper, Easymap.AddIn.COM.ILTComponent, IDocumentProperty, IDynamicMetaObjectProvider
	{
		internal LTComponentCollection m_Items;

		internal LTComponent()
		{ }
		protected override void SetWrapperContext(object wrapperContext)
		{
			this.m_Items = Creator.CreateWrapper<LTComponentCollection>(this, wrapperContext);
		}

		internal BriveVik.Common.ComponentModel.ILTComponent Component
		{
			get { Verify(); return Object.VerifyNotNull<BriveVik.Common.ComponentModel.ILTComponent>(); }
		}


		public virtual Document Document
		{
			get { if (WrapperContext is Document) return (Document)WrapperContext; return null; }
		}


		public LTComponentCollection Items
		{
			get { return m_Items; }
		}

		public string Name
		{
			get { return Component.Name; }
			set { Component.Name = value; }
		}

		public string Caption
		{
			get { return Component.Caption; }
			set { Component.Caption = value; }
		}

		public bool Deleted
		{
			get { return Component.Deleted; }
		}

		/// <summary>
		/// Subscribes to the underlying Changed event when the first handler arrives and
		/// unsubscribes when the last is removed, so at most one host subscription exists.
		/// Unsubscribing is skipped once the object is no longer valid.
		/// </summary>
		LTComponentChangedHandler ChangedHandler;
		public event LTComponentChangedHandler Changed
		{
			add
			{
				if (ChangedHandler == null) Component.Changed += component_Changed;
				ChangedHandler += value;
			}
			remove
			{
				ChangedHandler -= value;
				if (ChangedHandler == null && ObjectValid) Component.Changed -= component_Changed;
			}
		}

		/// <summary>
		/// Exceptions from add-in handlers are traced and swallowed instead of propagating into the
		/// component that raised the event.
		/// </summary>
		void component_Changed(object sender, BriveVik.Common.ComponentModel.LTComponentChangedEventArgs e)
		{
			try
			{
				if (ChangedHandler != null)
					ChangedHandler(this, new LTComponentChangedArgs(e));
			}
			catch (Exception ex)
			{
				ex.TraceError(true);
			}
		}

		DynamicMetaObject IDynamicMetaObjectProvider.GetMetaObject(Expression parameter) => new Easymap.AddIn.Common.Dynamic.AddInDynamicMetaObject(parameter, this);



		/// <summary>
		/// Returns false for any name that is a public instance member of this wrapper type, so
		/// real members keep priority. Otherwise, for a container, the name goes to FindByCaptionSP
		/// and the child found is returned as a wrapper. Example: d.Roads with no Roads property
		/// yields the child found for caption Roads.
		/// </summary>
		protected virtual bool TryGetMember(GetMemberBinder binder, out object result)
		{
			if (GetType().GetMember(binder.Name, BindingFlags.Public | BindingFlags.Instance).FirstOrDefault() is not null)
			{
				result = null;
				return false;
			}

			if (Component is not ILTContainer)
			{
				result = null;
				return false;
			}

			var n = ((ILTContainer)Component).FindByCaptionSP(binder.Name);

			var q = LTComponentCollection.CreateLTComponentWrapper(n, WrapperContext);
			if (q != null)
			{
				result = q;
				return true;
			}

			result = null;
			return false;
		}

	}
}
