/*
 * A read-only string property descriptor named "Name" for ILayerElement components, whose value is
 * the Name of any component implementing INameProperty; ResetValue and SetValue throw
 * NotSupportedException.
 */
using System;
using System.ComponentModel;
using BriveVik.Maps.Providers.Data;
using BriveVik.Common.Strings;

namespace BriveVik.Maps.Providers.Components.ComponentModel
{
	public class NamePropertyDescriptor : PropertyDescriptor
	{
		TypeConverter m_converter = new StringConverter();

		public NamePropertyDescriptor()
			: base("Name", null)
		{
		}

		public override bool CanResetValue(object component)
		{
			return false;
		}

		public override Type ComponentType
		{
			get { return typeof(ILayerElement); }
		}

		public override object GetValue(object component)
		{
            // Components that do not implement INameProperty, null included, give DBNull.Value
            // rather than null or an exception.
            if (component is not INameProperty np)
				return DBNull.Value;

			return np.Name;
		}


		public override bool IsReadOnly
		{
			get { return true; }
		}

		public override Type PropertyType
		{
			get { return typeof(string); }
		}

		public override void ResetValue(object component)
		{
			throw new NotSupportedException();
		}

		public override void SetValue(object component, object value)
		{
            throw new NotSupportedException();
		}

		public override bool ShouldSerializeValue(object component)
		{
			return false;
		}

		public override TypeConverter Converter
		{
			get { return m_converter; }
		}
	}
}
