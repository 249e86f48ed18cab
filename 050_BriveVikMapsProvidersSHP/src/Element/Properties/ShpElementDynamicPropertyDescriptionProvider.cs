/*
 * Adds dynamic columns to the property list of map elements. Register installs a provider for a
 * type, and for each query the provider wraps the base descriptor. GetProperties keeps the static
 * properties except "Name". It then appends one DynamicShpElementProperty per column of the owning
 * ShpLogicalLayer's FeatureDataTable. Clashing names get numbered suffixes, and clashing display
 * names get a marker. Key and name columns are hidden depending on the layer's change flags. The
 * name column is moved to second place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Providers.SHP;
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Providers.SHP.Element.Properties
{
	public class ShpElementDynamicPropertyDescriptionProvider : LtPropertySpecTypeDescriptionProvider
	{
		public ShpElementDynamicPropertyDescriptionProvider(Type t)
			: base(t)
		{
		}

		public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
		{
			// A new descriptor is built for every query, wrapping the base provider's descriptor
			// for that instance.
			return new ShpElementDynamicPropertyTypeDescriptor(this, _baseProvider.GetTypeDescriptor(objectType, instance), objectType);
		}
		public static void Register(Type t)
		{
			TypeDescriptor.AddProvider(new ShpElementDynamicPropertyDescriptionProvider(t), t);
		}

		protected class ShpElementDynamicPropertyTypeDescriptor : LtPropertySpecTypeDescriptor
		{
			public ShpElementDynamicPropertyTypeDescriptor(ShpElementDynamicPropertyDescriptionProvider provider, ICustomTypeDescriptor descriptor, Type objectType)
				: base(provider, descriptor, objectType)
			{
			}

			public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				LinkedList<PropertyDescriptor> propList = new LinkedList<PropertyDescriptor>();

				foreach (PropertyDescriptor pd in base.GetProperties(attributes).Cast<PropertyDescriptor>().Where(_pd => _pd.Name != "Name"))
				{
					propList.AddLast(pd);
				}

				object o = null;
				HashSet<string> existingNames = new HashSet<string>(propList.Select(_pd => _pd.Name), StringComparer.OrdinalIgnoreCase);
				HashSet<string> existingDisplayNames = new HashSet<string>(propList.Select(_pd => _pd.DisplayName), StringComparer.OrdinalIgnoreCase);
				if (propList.Count > 0)
				{
					try
					{
						// The owner is read from the first property; if this throws, the owner is
						// treated as absent and only the static properties are returned.
						o = GetPropertyOwner(propList.First.Value);
					}
					catch
					{
						o = null;
					}
				}

				var layer = (o as BaseElement)?.Layer as ShpLogicalLayer;
				// This asserts that the owner is either absent or an element whose layer is a
				// ShpLogicalLayer.
				TraceHelper.Assert(layer != null || o == null, "Instance is not a Shp Element", false);
				if (layer != null)
				{
					for (int i = 0; i < layer.FeatureDataTable.Columns.Count; i++)
					{
						DynamicShpElementProperty pd = new DynamicShpElementProperty(layer, i);

						PropertyVisibilities pv = PropertyVisibilities.AlwaysVisible;

						if (existingNames.Contains(pd.Name))
						{
							int suffix = 1;
							// For example, if "Typ" and "Typ_1" already exist, a column named
							// "Typ" becomes "Typ_2" and starts hidden in tables.
							while (existingNames.Contains(string.Format("{0}_{1}", pd.Name, suffix)))
							{
								suffix++;
							}
							pd.OverrideName = string.Format("{0}_{1}", pd.Name, suffix);
							pv = PropertyVisibilities.InitialHidden;
						}

						if (existingDisplayNames.Contains(pd.DisplayName))
						{
							pd.OverrideDisplayName = pd.DisplayName + " (Geografiedaten)";
						}

						// Later checks overwrite pv: a column that is both key and name gets the
						// name column's visibility, and the FID rule overrides both.
						if (i == layer.KeyColumnIndex)
						{
							pv = layer.CanChangeKeyColumn ? PropertyVisibilities.InitialHidden : PropertyVisibilities.AlwaysHidden;
						}

						if (i == layer.NameColumnIndex)
						{
							pv = layer.CanChangeNameColumn ? PropertyVisibilities.InitialHidden : PropertyVisibilities.AlwaysHidden;
						}

						if (layer.OgrLayer != null && pd.Name == "FID" && !layer.CanChangeKeyColumn)
						{
							pv = PropertyVisibilities.AlwaysHidden;
						}
						SetPropertyVisibility(pd, pv);

						if (i == layer.NameColumnIndex || string.Equals(pd.Name, "name", StringComparison.OrdinalIgnoreCase))
						{
							// propList is not empty here, because a layer is found only after an
							// owner was read from its first entry. Each match is placed directly
							// after the first property, ahead of any earlier match.
							propList.AddAfter(propList.First, pd);
						}
						else
						{
							propList.AddLast(pd);
						}
					}
				}

				return new PropertyDescriptorCollection(propList.ToArray());
			}

			static private void SetPropertyVisibility(DynamicShpElementProperty pd, PropertyVisibilities pv)
			{
				// AlwaysVisible adds no attribute.
				if (pv == PropertyVisibilities.InitialHidden)
				{
					pd.AddAttribute(new InitialTableVisibilityAttribute(false));
				}
				else if (pv == PropertyVisibilities.AlwaysHidden)
				{
					pd.AddAttribute(new BrowsableAttribute(false));
				}
			}

			enum PropertyVisibilities
			{
				AlwaysVisible = 0,
				InitialHidden = 1,
				AlwaysHidden = 2,
			}
		}
	}
}
