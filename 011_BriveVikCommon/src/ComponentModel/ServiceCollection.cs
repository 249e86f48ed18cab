/*
 * Maps service types to instances or factories, creating the dictionary on first use. GetService
 * returns null for unknown types and unwraps IServiceWrapper entries by calling them, so a factory
 * added with Add<T>(Func<T>) runs on every request.
 */
using System;
using System.Collections.Generic;


namespace BriveVik.Common.ComponentModel
{
	/// <summary>
	/// Stellt einen Diktionär von Typ-Objekt-Paaren als IServiceProvider bereit
	/// </summary>
	public class ServiceCollection : IServiceProvider
	{
		public ServiceCollection()
		{
		}

		Dictionary<Type, object> _services;

		IDictionary<Type, object> Services
		{
			get
			{
				if(_services == null) {
					_services = new Dictionary<Type, object>();
				}
				return _services;
			}
		}

		#region Add / Contains / Remove / Clear
		public void Add(Type serviceType, object serviceInstance)
		{
			// The indexer replaces an existing entry for the same type instead of throwing.
			Services[serviceType] = serviceInstance;
		}

		public void Add<T>(T serviceInstance)
		{
			// Keyed by the static type T, so Add<IFoo>(foo) registers foo under IFoo only.
			Add(typeof(T), (object)serviceInstance);
		}

		public void Add<T>(Func<T> creator)
		{
			Add(typeof(T), new ServiceWrapper<T>(creator));
		}

		public bool Contains(Type serviceType)
		{
			return Services.ContainsKey(serviceType);
		}

		public bool Remove(Type serviceType)
		{
			return Services.Remove(serviceType);
		}

		public void Clear()
		{
			Services.Clear();
		}
		#endregion

		#region IServiceProvider implementation
		public object GetService(Type serviceType)
		{
			object res;
			if(!Services.TryGetValue(serviceType, out res)) {
				return null;
			}

			IServiceWrapper wrapper = res as IServiceWrapper;
			if(wrapper != null) {

				return wrapper.GetValue();
			}
			else {
				return res;
			}
		}
		#endregion
	}
}
