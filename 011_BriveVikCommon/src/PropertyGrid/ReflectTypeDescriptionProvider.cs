/*
 * Supplies type descriptors built from plain reflection: each descriptor lists a type's public
 * non-indexer properties and reads or writes them through PropertyInfo. GetTypeDescriptor creates
 * a fresh ReflectTypeDescriptor on each call, which in turn creates a ReflectPropertyDescriptor
 * for every listed property.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;

namespace BriveVik.Common.PropertyGrid
{
	public class ReflectTypeDescriptionProvider : TypeDescriptionProvider
	{
		public ReflectTypeDescriptionProvider()
		{
		}

		public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
		{
			// The instance argument is not used, so all objects of one type get the same property
			// list.
			return new ReflectTypeDescriptor(this, objectType);
		}

		protected class ReflectTypeDescriptor : CustomTypeDescriptor
		{
			protected Type _objectType;
			protected ReflectTypeDescriptionProvider _provider;

			public ReflectTypeDescriptor(ReflectTypeDescriptionProvider provider, Type objectType)
			{
				// Both arguments are required; a null raises ArgumentNullException before any
				// field is set.
				if (provider == null)
        {
          throw new ArgumentNullException(nameof(provider));
        }

        if (objectType == null)
        {
          throw new ArgumentNullException(nameof(objectType));
        }

        _objectType = objectType;
				_provider = provider;
			}

			public override PropertyDescriptorCollection GetProperties()
			{
				// Only public properties are listed; indexers are left out.
				PropertyInfo[] properties = Array.FindAll(_objectType.GetProperties(), p => p.GetIndexParameters().Length == 0);
				// Type.GetProperties() without flags returns public static properties as well as
				// instance ones; their order follows reflection.
				PropertyDescriptor[] pds = new PropertyDescriptor[properties.Length];
				for (int i = 0; i < properties.Length; i++)
					pds[i] = new ReflectPropertyDescriptor(properties[i]);
				PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(pds);
				return pdc;
			}

			/// <summary>
			/// Uses the first property that is not an indexer among the type's default members (those
			/// named by a DefaultMemberAttribute), otherwise the base result.
			/// </summary>
			public override PropertyDescriptor GetDefaultProperty()
			{
				MemberInfo[] defaultMembers = _objectType.GetDefaultMembers();
				foreach (MemberInfo mi in defaultMembers)
				{
					PropertyInfo pi = mi as PropertyInfo;
					if (pi != null && pi.GetIndexParameters().Length == 0)
						return new ReflectPropertyDescriptor(pi);
				}

				return base.GetDefaultProperty();
			}

			public override string GetClassName()
			{
				return _objectType.FullName;
			}

			public override string GetComponentName()
			{
				return _objectType.FullName;
			}

			private class ReflectPropertyDescriptor : PropertyDescriptor
			{
				private PropertyInfo m_pi;

				/// <summary>
				/// The descriptor is given an empty attribute array, so it carries no attributes of
				/// its own.
				/// </summary>
				public ReflectPropertyDescriptor(PropertyInfo pi)
					:
					base(pi.Name, new Attribute[0])
				{
					m_pi = pi;
				}

				public override bool CanResetValue(object component)
				{
					return false;
				}

				public override Type ComponentType
				{
					// An inherited property reports the base class that declares it, not the
					// described type.
					get { return m_pi.DeclaringType; }
				}

				public override object GetValue(object component)
				{
					// Null index arguments suit only non-indexed properties, which GetProperties
					// ensures; an exception thrown by the getter surfaces as a
					// TargetInvocationException.
					return m_pi.GetValue(component, null);
				}

				public override bool IsReadOnly
				{
					// A setter of any accessibility makes CanWrite true.
					get { return !m_pi.CanWrite; }
				}

				public override Type PropertyType
				{
					get { return m_pi.PropertyType; }
				}

				public override void ResetValue(object component)
				{
					// Matches CanResetValue returning false, so resetting is not supported.
					throw new NotSupportedException();
				}

				public override void SetValue(object component, object value)
				{
					m_pi.SetValue(component, value, null);
				}

				public override bool ShouldSerializeValue(object component)
				{
					throw new NotSupportedException();
				}
			}
		}
	}
}
