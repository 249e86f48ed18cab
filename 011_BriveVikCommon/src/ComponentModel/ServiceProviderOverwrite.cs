using System;

namespace BriveVik.Common.ComponentModel
{
	/// <summary>
	/// Bietet einen IServiceProvider an, der als Parameter zwei IServiceProvider 
	/// bekommt, und bei GetService zuerst Child befragt, dann Parent.
	/// Wenn Child nicht mehr zur Verfügung steht, dann sollte es 'disposed' gesetzt werden, 
	/// dann wird _isChildProviderDisposed Func<bool> aufgerufen und sollte  true liefern. 
	/// Child wird dann auf null gesetzt, 
	/// das irgendwo zirkulierte Child existiert
	/// nicht mehr.
	/// </summary>
	public class ServiceProviderOverwrite : IServiceProvider
	{
		private readonly IServiceProvider _parent;
		private IServiceProvider _child;
		private Func<bool> _isChildProviderDisposed;

		public ServiceProviderOverwrite( IServiceProvider parent, IServiceProvider child, Func<bool> isChildProviderDisposed)
		{
			_parent = parent;
			_child = child;
			_isChildProviderDisposed = isChildProviderDisposed;
		}

		public IServiceProvider ParentServiceProvider
		{
			get
			{
				return _parent;
			}
		}

		public IServiceProvider ChildServiceProvider
		{
			get
			{
				return _child;
			}
		}

		/// <summary>
		/// The child is asked first while the dispose check returns false. Once it returns true,
		/// the child is dropped for good and only the parent answers. Without a dispose check the
		/// child is never asked.
		/// </summary>
		public object GetService(Type serviceType)
		{
			object res = null;
			if( _isChildProviderDisposed != null)
			{
				if (!(_isChildProviderDisposed()))
				{
					res = this._child.GetService(serviceType);
				}
				else
				{
					_isChildProviderDisposed = null;
					_child = null;
				}
			}

			if (res == null)
			{
				// Null from the child falls through to the parent, and a null parent throws here.
				res = this._parent.GetService(serviceType);
			}
			return res;
		}
	}
}
