using System.Collections;
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;

namespace BriveVik.WindowlessComponents.Special.Predefined.ElementInfo
{
	/// <summary>
	/// Contains meta information and methods to arbitrary elements that are assumund to be displayed on screen using a window.
	/// </summary>
	public interface IElementInfo
	{
		/// <summary>
		/// Returns the stub this instance belongs to.
		/// </summary>
		IElementInfoStub Stub { get; }

		/// <summary>
		/// Returns the element's index.
		/// </summary>
		int Index { get; }

		/// <summary>
		/// Returns the element's key. 
		/// </summary>
		object Key { get; }

		/// <summary>
		/// Returns the probably drawable instance of the element. It is cheked if the LogogicalLayer provides the interface ILayerElement. 
		/// </summary>
		/// <returns>Returns the drawable represenation of this object.</returns>
		BriveVik.Maps.Providers.ILayerElement GetLayerElement();

		/// <summary>
		/// Sets the corresponding ILayerElement.
		/// If this method is not called the element will be retrieved using the stub's retrival method.
		/// </summary>
		/// <param name="element">ILayerElement instance that is used by the caller.</param>
		void SetLayerElement(BriveVik.Maps.Providers.ILayerElement element);

		/// <summary>
		/// Returns the instance's BoundingBox, the envelope.
		/// </summary>
		BriveVik.Drawing.RectangleF GetBoundingBox();

		/// <summary>
		/// Returns the instance's representativ point. For WindowlessComponents this is the points UpperLeft.
		/// </summary>
		BriveVik.Drawing.PointF GetRepresentativePoint();

		/// <summary>
		/// Returns the WindowlessComponent object.
		/// </summary>
		IWindowlessComponent GetWindowlessComponent();

		/// <summary>
		/// Returns whether the element is established.
		/// </summary>
		bool GetIsCreated();

		/// <summary>
		/// Returns whether the element is visible.
		/// </summary>
		bool GetVisible();
	}

	/// <summary>
	/// Contains meta informations and methods to arbitrary elements that are assumund to be displayed on screen using a window.
	/// </summary>
	public class ElementInfo : IElementInfo
	{
		#region members

		/// <summary>
		/// The stub does all lookups; members of this class only cache or forward to it.
		/// </summary>
		private IElementInfoStub _Stub;
		private object _Key;
		private int _Index;

		private IWindowlessComponent _WindowlessComponent;
		private BriveVik.Maps.Providers.ILayerElement _LayerElement;

		#endregion members

		#region ctors

		/// <summary>
		/// Sets up all data that is transmitted to constructor into hollow members.
		/// </summary>
		public ElementInfo(IElementInfoStub stub, object key, int index)
		{
			this._Stub = stub;
			this._Key = key;
			this._Index = index;
		}

		#endregion ctors

		#region IElementInfo Members

		public IElementInfoStub Stub
		{
			get { return _Stub; }
		}

		public int Index
		{
			get { return _Index; }
		}

		public object Key
		{
			get { return _Key; }
		}

		public virtual BriveVik.Maps.Providers.ILayerElement GetLayerElement()
		{
			// Fetched from the stub once and cached; a value given by SetLayerElement is kept
			// instead.
			if (_LayerElement == null)
				_LayerElement = Stub.GetLayerElement(this);
			return _LayerElement;
		}

		public void SetLayerElement(BriveVik.Maps.Providers.ILayerElement element)
		{
			// Passing null clears the cache so the next GetLayerElement asks the stub again.
			_LayerElement = element;
		}

		public virtual BriveVik.Drawing.RectangleF GetBoundingBox()
		{
			// Not cached, so every call asks the stub afresh.
			return Stub.GetBoundingBox(this);
		}

		public virtual BriveVik.Drawing.PointF GetRepresentativePoint()
		{
			return Stub.GetRepresentativePoint(this);
		}

		public virtual IWindowlessComponent GetWindowlessComponent()
		{
			// Cached after the first lookup; a null from the stub is looked up again on the next
			// call.
			if (_WindowlessComponent == null)
				_WindowlessComponent = Stub.GetWindowlessComponent(this);
			return _WindowlessComponent;
		}

		public virtual bool GetIsCreated()
		{
			return Stub.GetCreated(this);
		}

		public virtual bool GetVisible()
		{
			return Stub.GetVisible(this);
		}

		#endregion IElementInfo Members
	}

	/// <summary>
	/// A enumerable collection of IElementInfo instances addressable using keys or indices.
	/// </summary>
	public class ElementInfoCollection : IEnumerable<IElementInfo>
	{
		#region ctors

		/// <summary>
		/// Constructs instance with interface and hollow labelprovider reference.
		/// </summary>
		public ElementInfoCollection(IElementInfoStub stub)
		{
			// The collection keeps no elements of its own; count and items are read from the stub
			// on every access.
			Stub = stub;
		}

		#endregion ctors

		#region properties

		protected IElementInfoStub Stub
		{
			get;
			private set;
		}

		#endregion properties

		#region IEnumerable<ElementInfo> Members

		/// <summary>
		/// Allows accessing individual labels per index like array[index].
		/// </summary>
		/// <param name="key">Key representing the element.</param>
		/// <returns>Returns label at specified index.</returns>
		public IElementInfo this[object key] { get { return this.Stub.GetElementInfo(key); } }

		/// <summary>
		/// Allows accessing individual labels per index like array[index].
		/// </summary>
		/// <param name="index">Integer value representing the element.</param>
		/// <returns>Returns label at specified index.</returns>
		public IElementInfo this[int index] { get { return this.Stub.GetElementInfo(index); } }

		/// <summary>
		/// Return the number of items.
		/// </summary>
		/// <returns>Returns the count of items.</returns>
		public int Count()
		{
			return this.Stub.GetCount();
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<IElementInfo>)this).GetEnumerator();
		}

		IEnumerator<IElementInfo> IEnumerable<IElementInfo>.GetEnumerator()
		{
			// The count is read once, so a stub whose count changes during enumeration is not
			// seen.
			for (int i = 0, count = Count(); i < count; i++)
				yield return this[i];
		}

		#endregion
	}
}
