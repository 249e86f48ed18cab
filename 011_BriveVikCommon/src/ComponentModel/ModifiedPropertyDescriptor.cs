/*
 * Wraps a PropertyDescriptor so that chosen metadata can be replaced while values and change
 * events still go to the wrapped descriptor. A PropertyDescriptorModifications instance holds the
 * replacements, and any member left null keeps the original. Create skips the wrapper entirely
 * when no modifications are given.
 */
using System;
using System.ComponentModel;

namespace BriveVik.Common.ComponentModel
{
	using TypeConverter = System.ComponentModel.TypeConverter;
	public class ModifiedPropertyDescriptor : PropertyDescriptor
	{
		/// <summary>
		/// The base constructor copies name and attributes from the wrapped descriptor; the
		/// overrides below take precedence for the members they cover.
		/// </summary>
		private ModifiedPropertyDescriptor(PropertyDescriptor propertyDescriptor, PropertyDescriptorModifications modifications)
			: base(propertyDescriptor)
		{
			this.PropertyDescriptor = propertyDescriptor;
			this.Modifications = modifications;
		}

		public static PropertyDescriptor Create(PropertyDescriptor propertyDescriptor, PropertyDescriptorModifications modifications)
		{
			if (modifications == null)
			{
				return propertyDescriptor;
			}
			return new ModifiedPropertyDescriptor(propertyDescriptor, modifications);
		}
		public PropertyDescriptor PropertyDescriptor { get; private set; }
		public PropertyDescriptorModifications Modifications { get; private set; }

		/// <summary>
		/// Null means not replaced, so a modification can never set a reference member to null,
		/// while an empty string still counts as a replacement. For example, a DisplayName of
		/// "Kunde" against an original "Customer" yields "Kunde".
		/// </summary>
		private T GetThisOrThat<T>(T a, T b)
		   where T : class
		{
			T res = a;
			if (a == null)
			{
				res = b;
			}
			return res;
		}

		/// <summary>
		/// The same rule for value types via the nullable: IsReadOnly null keeps the original flag,
		/// while true or false overrides it.
		/// </summary>
		private T GetThisOrThatValue<T>(T? a, T b)
			where T : struct
		{
			if (!a.HasValue || !(a.HasValue))
			{
				return b;
			}
			else
			{
				return a.Value;
			}
		}

		#region PropertyDescriptor overrides
		public override bool CanResetValue(object component) => PropertyDescriptor.CanResetValue(component);

		public override object GetValue(object component) => PropertyDescriptor.GetValue(component);

		public override void ResetValue(object component)
		{
			PropertyDescriptor.ResetValue(component);
		}

		public override void SetValue(object component, object value) => PropertyDescriptor.SetValue(component, value);

		public override bool ShouldSerializeValue(object component) => PropertyDescriptor.ShouldSerializeValue(component);

		public override Type ComponentType => PropertyDescriptor.ComponentType;

		/// <summary>
		/// Only the reported flag changes; SetValue still goes to the wrapped descriptor unchanged.
		/// </summary>
		public override bool IsReadOnly => GetThisOrThatValue(Modifications?.IsReadOnly, PropertyDescriptor.IsReadOnly);

		public override Type PropertyType => GetThisOrThat(Modifications?.PropertyType, PropertyDescriptor.PropertyType);

		public override void AddValueChanged(object component, EventHandler handler) => PropertyDescriptor.AddValueChanged(component, handler);

		public override AttributeCollection Attributes => PropertyDescriptor.Attributes;

		public override string Category => GetThisOrThat(Modifications?.Category, PropertyDescriptor.Category);

		public override TypeConverter Converter => GetThisOrThat(Modifications?.Converter, PropertyDescriptor.Converter);

		public override string Description => GetThisOrThat(Modifications?.Description, PropertyDescriptor.Description);

		public override bool DesignTimeOnly => PropertyDescriptor.DesignTimeOnly;

		public override string DisplayName => GetThisOrThat(Modifications?.DisplayName, PropertyDescriptor.DisplayName);

		public override PropertyDescriptorCollection GetChildProperties(object instance, Attribute[] filter) => PropertyDescriptor.GetChildProperties(instance, filter);

		public override object GetEditor(Type editorBaseType)
		{
			return PropertyDescriptor.GetEditor(editorBaseType);
		}

		public override bool IsBrowsable => PropertyDescriptor.IsBrowsable;

		public override bool IsLocalizable => PropertyDescriptor.IsLocalizable;

		/// <summary>
		/// Name can be replaced too, while Attributes, the editor and child properties always come
		/// from the original.
		/// </summary>
		public override string Name => GetThisOrThat(Modifications?.Name, PropertyDescriptor.Name);

		public override void RemoveValueChanged(object component, EventHandler handler)
		{
			PropertyDescriptor.RemoveValueChanged(component, handler);
		}

		public override bool SupportsChangeEvents => PropertyDescriptor.SupportsChangeEvents;

		public override string ToString() => PropertyDescriptor.ToString();
		#endregion
	}

	/// <summary>
	/// Every member defaults to null, so a fresh instance changes nothing even though Create still
	/// wraps it.
	/// </summary>
	public class PropertyDescriptorModifications
	{
		public TypeConverter Converter { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public string DisplayName { get; set; }
		public string Category { get; set; }
		public Type PropertyType { get; set; }
		public bool? IsReadOnly { get; set; }
	}
}
