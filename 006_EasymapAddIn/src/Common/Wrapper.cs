/*
 * Base for objects that wrap one internal object, held weakly by default and strongly while
 * UseWeakReference is false or while at least one AddLock is outstanding. Setting Object detaches
 * the previous target, attaches the new one and links an IWrapperObject target back to this
 * wrapper. Reading Object throws ObjectDisposedException once the target is cleared or collected.
 * AddLock and ReleaseLock must be called in pairs, and Dispose clears the object and the context.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using Easymap.AddIn.COM;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.Threading;

namespace Easymap.AddIn.Common
{
	/// <summary>
	/// Base class of objects that wrap an internal object, 
	/// held by a weak reference unless the wrapper is locked.
	/// </summary>
	[ComVisible(false)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(_Wrapper))]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class Wrapper:BaseObject, _Wrapper, IDisposable, IWrapperContext
	{
		#region Constructors...
		/// <summary>
		/// Replaced by a new WeakReference each time a non-null Object is set.
		/// </summary>
		private WeakReference m_WeakObject;
		/// <summary>
		/// Strong reference, set only in strong mode, that keeps the target from being collected.
		/// </summary>
		private object m_Object;
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal object m_WrapperContext;
		/// <summary>
		/// Number of outstanding AddLock calls; strong mode is forced while it is above 0.
		/// </summary>
		private int _LockRef;
		private bool m_UseWeakReference = true;
		/// <summary>
		/// Mode requested through UseWeakReference, restored when the last lock is released.
		/// </summary>
		private bool m_UseWeakReferenceDef = true;
		private readonly object m_LockSync = new object();

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal Wrapper()
		{
		}
		#endregion

		#region Wrapper context
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal object WrapperContext
		{
			get{return m_WrapperContext;}
			set
			{
				m_WrapperContext=value;
				// Subclasses react through this hook; the base version does nothing.
				SetWrapperContext(value);
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		object IWrapperContext.WrapperContext
		{
			get{return WrapperContext;}
			set{WrapperContext=value;}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal virtual void SetWrapper(object wrapper)
		{
			try
			{
				if (DontSetWrapper)
					return;

				// InternalGetObject returns null instead of throwing, so a missing target simply
				// skips the back-link.
				object wrappedObject=InternalGetObject;
				if (wrappedObject is IWrapperObject)
					((IWrapperObject)wrappedObject).Wrapper=wrapper;
			}
			catch (ObjectDisposedException)
			{
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void SetWrapperContext(object wrapperContext)
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal virtual void ObjectAttach(object obj)
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal virtual void ObjectDetach(object obj)
		{
		}
		#endregion

		#region Valdation...
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal virtual void Verify()
		{
			Invoker.Check();
			// The read itself is the check: it throws ObjectDisposedException when the target is
			// gone, and the value is discarded.
			object current=((IWrapperContext)this).Object;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal bool ObjectValid
		{
			get
			{
				// Any exception while reading counts as not valid.
				try
				{
					object wrappedObject=InternalGetObject;
					return wrappedObject!=null;
				}
				catch
				{
				}
				return false;
			}
		}
		#endregion

		#region Reference handling
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal bool UseWeakReference
		{
			get{return InternalUseWeakReference;}
			set
			{
				// The test uses the default mode, so a request made while a lock holds the
				// current mode at false is still recorded.
				if (m_UseWeakReferenceDef==value)
					return;

				m_UseWeakReferenceDef=value;
				InternalUseWeakReference=value;
			}
		}

		private bool InternalUseWeakReference
		{
			get{return m_UseWeakReference;}
			set
			{
				if (m_UseWeakReference==value)
					return;

				m_UseWeakReference=value;
				// The strong reference is cleared before being set again; it stays null if the
				// weak target is not assigned or already gone.
				m_Object=null;
				// Switching to strong mode pins whatever target is still alive at that moment.
				if (!m_UseWeakReference)
					m_Object=InternalGetObject;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal bool DontSetWrapper { get; set; }

		protected internal void AddLock()
		{
			lock (m_LockSync)
			{
				// Example: two AddLock calls give counts 1 and 2, and only the first switches to
				// strong mode; two ReleaseLock calls give 1 and then 0, and only 0 restores the
				// default mode.
				int count=Interlocked.Increment(ref _LockRef);
				if (count==1)
					InternalUseWeakReference=false;
			}
		}

		protected internal void ReleaseLock()
		{
			lock (m_LockSync)
			{
				int count=Interlocked.Decrement(ref _LockRef);
				// Restores the requested mode, so a UseWeakReference change made while locked
				// takes effect here.
				if (count==0)
					InternalUseWeakReference=m_UseWeakReferenceDef;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected object InternalGetObject
		{
			get
			{
				if (m_Object!=null)
					return m_Object;

				// Before any Object is set, an empty weak reference is created; it is not alive,
				// so null is returned.
				if (m_WeakObject==null)
					m_WeakObject=new WeakReference(null);

				if (!m_WeakObject.IsAlive)
					return null;

				if (m_WeakObject.Target==null)
					return null;

				return m_WeakObject.Target;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal object Object
		{
			get
			{
				object wrappedObject=InternalGetObject;
				if (wrappedObject==null)
					throw new ObjectDisposedException(this.GetType().Name);
				return wrappedObject;
			}
			set
			{
				object oldObject=null;
				// Only a target that is still alive is compared and detached.
				if (m_WeakObject!=null && m_WeakObject.IsAlive && m_WeakObject.Target!=null)
				{
					oldObject=m_WeakObject.Target;
					// Setting the same instance again does nothing, with no detach or reattach.
					if (oldObject==value)
						return;

					ObjectDetach(oldObject);
				}

				if (value==null)
				{
					// Runs before the references are cleared, because SetWrapper reads the target
					// through InternalGetObject to clear its back-link.
					SetWrapper(null);
					if (m_WeakObject!=null && m_WeakObject.IsAlive)
						m_WeakObject.Target=null;
					m_Object=null;
					return;
				}

				m_WeakObject=new WeakReference(value);
				// UseWeakReference is false while locked, so a target set under a lock is also
				// pinned.
				if (!UseWeakReference)
					m_Object=value;

				ObjectAttach(value);
				// Attach runs first, then the target is linked back to this wrapper.
				SetWrapper(this);
			}
		}

		object IWrapperContext.Object
		{
			get{return Object;}
			set{Object=value;}
		}
		#endregion

		#region Overrides
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override bool Equals(object obj)
		{
			// Two wrappers count as equal when their wrapped objects are equal; if either target
			// is gone, the result is false.
			if (obj is IWrapperContext)
			{
				if (ReferenceEquals(this, obj))
					return true;
				try
				{
					return ((IWrapperContext)this).Object.Equals(((IWrapperContext)obj).Object);
				}
				catch (ObjectDisposedException)
				{
					return false;
				}
			}

			return base.Equals(obj);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override int GetHashCode()
		{
			// Throws ObjectDisposedException once the target is gone, because the hash comes from
			// the wrapped object.
			return ((IWrapperContext)this).Object.GetHashCode();
		}

		public override void Dispose()
		{
			// Clearing Object detaches the target and clears its back-link before the context is
			// cleared; any failure is traced and not rethrown.
			try
			{
				((IWrapperContext)this).Object=null;
				((IWrapperContext)this).WrapperContext=null;
			}
			catch (Exception ex)
			{
				TraceHelper.TraceError("Wrapper.Dispose", ex, true);
			}
			base.Dispose();
			// The strong reference is cleared again after base.Dispose, so the target is not kept
			// alive either way.
			m_Object=null;
		}
		#endregion
	}
}
