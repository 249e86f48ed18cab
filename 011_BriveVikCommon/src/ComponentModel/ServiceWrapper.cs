/*
 * Wraps a factory: GetValue and GetService call it again on every request without caching, and
 * GetService answers only the exact type T.
 */
using System;

namespace BriveVik.Common.ComponentModel
{
	public class ServiceWrapper<T> : IServiceWrapper, IServiceProvider
	{
		public ServiceWrapper(Func<T> func)
		{
			_Func = func;
		}

		public System.Func<T> _Func;

		public T GetValue()
		{
			return _Func();
		}

		object IServiceWrapper.GetValue()
		{
			return GetValue();
		}

		public object GetService(Type serviceType)
		{
			if (serviceType == typeof(T))
			{
				return GetValue();
			}
			return null;
		}
	}
}
