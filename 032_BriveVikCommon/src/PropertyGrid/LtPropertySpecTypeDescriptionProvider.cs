/*
 * Supplies type descriptors for registered types. It wraps the descriptor returned by the
 * previously registered provider in an LtPropertySpecTypeDescriptor that also receives this
 * provider and the object type. Register attaches one provider per type through TypeDescriptor and
 * records the type in a static dictionary, so repeat calls are only traced and ignored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

namespace BriveVik.Common.PropertyGrid
{
	public class LtPropertySpecTypeDescriptionProvider : TypeDescriptionProvider, IPropertyDescriptorCache
	{
		protected TypeDescriptionProvider _baseProvider;
		protected PropertyDescriptorCollection _propCache;

		public LtPropertySpecTypeDescriptionProvider()
		{

		}

		public LtPropertySpecTypeDescriptionProvider(Type t)
		{
			this._baseProvider = TypeDescriptor.GetProvider(t);
		}

		public override System.ComponentModel.ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
		{
			LtPropertySpecTypeDescriptor desc = new LtPropertySpecTypeDescriptor(this,
				_baseProvider.GetTypeDescriptor(objectType, instance), objectType);

			return desc;
		}


		private static Dictionary<Type, bool> s_registeredTypes;

		static LtPropertySpecTypeDescriptionProvider()
		{
			s_registeredTypes = new Dictionary<Type, bool>(1737);
		}

		public static void Register(Type t)
		{
			if (IsRegistered(t))
			{
				Trace.TraceInformation(string.Format("Für den Typ {0} wurde mehrfach LtPropertySpecTypeDescriptionProvider.Register aufgerufen. Zweite Registrierung wird ignoriert.", t));
				return;
			}
			// The provider is built before AddProvider runs, so the base it captures is the
			// provider previously in effect, not itself.
			TypeDescriptor.AddProvider(new LtPropertySpecTypeDescriptionProvider(t), t);
			s_registeredTypes.Add(t, true);
		}


		public static bool IsRegistered(Type t)
		{
			return s_registeredTypes.ContainsKey(t);
		}

		protected internal TypeDescriptionProvider GetBaseProvider()
		{
			return this._baseProvider;
		}

		public static bool DisableLtProperties { get; set; }

		PropertyDescriptorCollection IPropertyDescriptorCache.GetCache()
		{
			return this._propCache;
		}
	}
}
