/*
 * Shows a BaseElement's area data as an expandable entry in a property grid. GetProperties reads
 * the element from the grid context and turns each key/value pair of its AreaDisplayableData into
 * a read-only _PairPropertyDescriptor. ConvertTo returns a fixed resource text as the collapsed
 * label for the string case.
 */
using System;
using System.ComponentModel;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Providers.SHP.Element;

namespace BriveVik.Maps.Providers.SHP.Converter
{
	class AreaDataConverter : ExpandableObjectConverter
	{
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(null);
			// The element comes from context.Instance, not from the value argument.
			BaseElement el = (BaseElement)context.Instance;
			BaseElement._AreaDisplayableData add = el.AreaDisplayableData;

			foreach (string key in add.Pairs.Keys)
			{
				// The descriptor keeps the value object passed here, so replacing the pair in
				// Pairs later does not change what it shows.
				PropertyDescriptor pd = new _PairPropertyDescriptor(key, add.Pairs[key]);
				pdc.Add(pd);
			}
			return pdc;
		}
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(System.String))
			{
				return Resources.GeklammertExpandieren;
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	class _PairPropertyDescriptor : PropertyDescriptor
	{
		private string key;
		/// <summary>
		/// GetValue returns this for any component, since the argument is ignored.
		/// </summary>
		private object wert;

		public _PairPropertyDescriptor(string key, object wert)
			: base(key, new Attribute[] { })
		{
			this.key = key;
			this.wert = wert;
		}
		public override string Description
		{
			get { return key; }
		}
		public override object GetValue(object component)
		{
			return wert;
		}
		public override bool CanResetValue(object component)
		{
			return false;
		}
		public override Type ComponentType
		{
			get { return wert.GetType(); }
		}
		public override bool IsReadOnly
		{
			get { return true; }
		}
		public override Type PropertyType
		{
			get { return wert.GetType(); }
		}
		public override void ResetValue(object component)
		{
		}
		/// <summary>
		/// This does nothing, which matches IsReadOnly returning true.
		/// </summary>
		public override void SetValue(object component, object value)
		{
		}
		public override bool ShouldSerializeValue(object component)
		{
			return false;
		}
	}

}
