/*
 * Lets a property grid pick one of the MelraniaProperties' nearby layers, or none. The list starts
 * with null, then keeps only border layers that are not topo border layers. The list is exclusive,
 * so no free text can be entered. Layers are shown and matched back by their ToString text, and
 * null is shown as "(keine)".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using BriveVik.BrinoVik;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Creation
{
    class ChooseNearbyBorderLayerConverter : TypeConverter
	{
		IEnumerable<ILogicalLayer> GetLayersNearby(ITypeDescriptorContext context)
		{
			MelraniaProperties melraniaProperties = context?.Instance as MelraniaProperties;
			return melraniaProperties?.LayersNearby;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			var layersNearby = GetLayersNearby(context);
			// Without MelraniaProperties, the base TypeConverter's standard values are used.
			if (layersNearby == null)
				return base.GetStandardValues(context);

			var layers = new List<object>();
			layers.Add(null);
			foreach (var _lr in layersNearby)
			{
				if (_lr is ILogicalBorderLayer && !(_lr is ILogicalTopoBorderLayer))
					layers.Add(_lr);
			}

			return new StandardValuesCollection(layers);
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (value == null && destinationType == typeof(string))
				return "(keine)";

			var layer = value as ILogicalLayer;
			if (layer != null && destinationType == typeof(string))
				return layer.ToString();

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			var layersNearby = GetLayersNearby(context);
			if (layersNearby != null && value is string _search)
				return layersNearby.Where(_lr => _lr.ToString() == _search).FirstOrDefault();

			return base.ConvertFrom(context, culture, value);
		}
	}
}
