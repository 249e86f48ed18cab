/*
 * Presents a vector tile feature in the property grid. It shows fixed read-only rows for tile
 * path, layer, version, matched style, style types and geometry type, plus one read-only row per
 * feature attribute. The static constructor installs a custom description provider. Its type
 * descriptor takes the regular properties, finds the surrogate behind the first of them and
 * appends a DynamicVectorTileFeatureProperty for each entry in that component's FeatureAttributes.
 * Each such descriptor looks its value up again by key in the same dictionary on every GetValue
 * call.
 */
using System;
using System.ComponentModel;
using BriveVik.Maps.Layout.Styles.StyleSet;
using StyleSet = BriveVik.Maps.Layout.Styles.StyleSet;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.PropertyGrid.Diagnostics;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
	[DefaultResourceClass(typeof(PropertyPages_Resources))]
	public class VectorTileFeatureComponentEinstellungen : GenericSurrogate
	{
		private EMVectorTileFeatureComponent m_vs;

		static VectorTileFeatureComponentEinstellungen()
		{
			var myType = typeof(VectorTileFeatureComponentEinstellungen);
			// AddProvider routes descriptor lookups for this type through
			// DynamicVectorTileFeaturePropertyDescriptionProvider, which is what lets
			// GetProperties add per-feature rows.
			TypeDescriptor.AddProvider(new DynamicVectorTileFeaturePropertyDescriptionProvider(myType), myType);
		}

		public VectorTileFeatureComponentEinstellungen(
			EMVectorTileFeatureComponent vs
		)
			: base(vs)
		{
			// Rejected here because every property getter dereferences m_vs without a check.
			if (vs == null)
				throw new System.ArgumentNullException(nameof(vs));
			m_vs = vs;
		}

		/// <summary>
		/// Other surrogates in this project also return 0 here.
		/// </summary>
		public override int ShowBezeichnung => 0;
		public override bool ShowSichtbarkeit => false;

		[CategoryRes("Kachel", 10)]
		[LTPropertyRes("Pfad", Order = 1, Condition = "ShowExtendedProperties")]
		public string TileName => m_vs.TileName;

		[CategoryRes("Kachel", 10)]
		[LTPropertyRes("Ebene", Order = 2)]
		public string Layer => m_vs.LayerName;

		/// <summary>
		/// Condition member: the Version row is tied to the same ShowExtendedProperties switch as
		/// the Pfad row.
		/// </summary>
		private bool ShowLayerVersion => ShowExtendedProperties;

		[CategoryRes("Kachel", 10)]
		[LTPropertyRes("Version", Order = 3, Condition = "ShowLayerVersion")]
		public uint? LayerVersion => m_vs.LayerVersion;

		[CategoryRes("Darstellung", 9)]
		[LTPropertyRes("MatchedStyle", Order = 3)]
		public string MatchedStyle => m_vs.MatchedStyle;

		[CategoryRes("Darstellung", 9)]
		[LTPropertyRes("Darstellungsart", Order = 4)]
		[TypeConverter(typeof(StyleSet.StyleTypeConverter))]
		public StyleSet.StyleTypes StyleTypes => m_vs.StyleTypes;

		[CategoryRes("Element", 8)]
		[LTPropertyRes("GeometryType", Order = 3)]
		public string GeometryType
		{
			get
			{
				// Maps the tile geometry enum to localized text; every value other than Point,
				// LineString and Polygon yields GeometryType_Unknown.
				switch (m_vs.GeometryType)
				{
					case Maps.Providers.OgcApi.Tiles.VectorTiles.GeometryType.Point:
						return PropertyPages_Resources.GeometryType_Point;


					case Maps.Providers.OgcApi.Tiles.VectorTiles.GeometryType.LineString:
						return PropertyPages_Resources.GeometryType_Line;


					case Maps.Providers.OgcApi.Tiles.VectorTiles.GeometryType.Polygon:
						return PropertyPages_Resources.GeometryType_Polygon;


					default:
						return PropertyPages_Resources.GeometryType_Unknown;
				}
			}
		}

		/// <summary>
		/// Provider installed by the static constructor; it only swaps in the dynamic type
		/// descriptor and leaves the rest to LtPropertySpecTypeDescriptionProvider.
		/// </summary>
		private class DynamicVectorTileFeaturePropertyDescriptionProvider : LtPropertySpecTypeDescriptionProvider
		{
			public DynamicVectorTileFeaturePropertyDescriptionProvider(System.Type t)
				: base(t)
			{ }

			public override ICustomTypeDescriptor GetTypeDescriptor(System.Type objectType, object instance)
			{
				// Wraps the descriptor from _baseProvider so the dynamic descriptor can extend its
				// property list.
				return new DynamicVectorTileFeaturePropertyTypeDescriptor(this, _baseProvider.GetTypeDescriptor(objectType, instance), objectType);
			}


			protected class DynamicVectorTileFeaturePropertyTypeDescriptor : LtPropertySpecTypeDescriptor
			{
				public DynamicVectorTileFeaturePropertyTypeDescriptor(DynamicVectorTileFeaturePropertyDescriptionProvider provider, ICustomTypeDescriptor descriptor, System.Type objectType)
					: base(provider, descriptor, objectType)
				{ }

				public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
				{
					// The regular attribute-driven rows come first; attribute rows are appended
					// after them in dictionary enumeration order.
					var normalProps = base.GetProperties(attributes);
					object firstObject = null;
					if (normalProps.Count > 0)
					{
						try
						{
							// The owning surrogate is taken from the first regular property; with
							// no properties, or when the lookup throws, no attribute rows are
							// added.
							firstObject = GetPropertyOwner(normalProps[0]);
						}
						catch
						{
							firstObject = null;
						}
					}
					// Each step yields null on a type mismatch, which leaves only the regular
					// properties.
					var vectorTileFeatureEinstellungen = firstObject as VectorTileFeatureComponentEinstellungen;
					var component = vectorTileFeatureEinstellungen?.WindowlessComponent;
					var vectorTileFeatureComponent = component as EMVectorTileFeatureComponent;
					var tileFeature = vectorTileFeatureComponent?.FeatureAttributes;
					if (tileFeature != null)
					{
						foreach (var attribute in tileFeature)
						{
							// The row type is the runtime type of the attribute value, and a null
							// value is typed as string; for example, a value of type long gives a
							// long row.
							normalProps.Add(new DynamicVectorTileFeatureProperty(attribute.Key, attribute.Value?.GetType() ?? typeof(string)));
						}
					}
					return normalProps;
				}
			}
		}

		[UIPropertyAttribute()]
		internal class DynamicVectorTileFeatureProperty : PropertyDescriptor
		{
			private string m_propertyName;
			private System.Type m_propertyType;

			public DynamicVectorTileFeatureProperty(string propertyName, System.Type propertyType)
				: base("DynProp" + propertyName, null)
			{
				m_propertyName = propertyName;
				m_propertyType = propertyType;
			}

			private static string BeautifyName(string s)
			{
				if (string.IsNullOrEmpty(s))
					return s;
				// Display text comes from the ToInitialCaps extension; null or empty keys are
				// returned unchanged.
				s = s.ToInitialCaps();
				return s;
			}

			public override string DisplayName => BeautifyName(m_propertyName);
			public override string Name => m_propertyName;
			public override bool CanResetValue(object component) => false;
			public override System.Type ComponentType => typeof(Maps.Providers.OgcApi.Tiles.VectorTiles.IVectorTileFeature);
			/// <summary>
			/// Nine tab characters are prepended to the Daten resource text; in grids that sort
			/// categories by name, such leading whitespace changes where the category lands.
			/// </summary>
			public override string Category => new string('\t', 9) + PropertyPages_Resources.Daten;
			public override object GetValue(object component)
			{
				// The component must be this surrogate, or the cast throws; if its component is
				// not an EMVectorTileFeatureComponent, the row shows null.
				var pe = ((VectorTileFeatureComponentEinstellungen)component)?.WindowlessComponent as EMVectorTileFeatureComponent;
				if (pe == null)
					return null;
				object val;
				// The value is fetched fresh on each call, so a key no longer present in the
				// dictionary shows as null.
				if (pe.FeatureAttributes.TryGetValue(m_propertyName, out val))
					return val;
				return null;
			}
			/// <summary>
			/// Attribute rows are display-only: setting or resetting throws NotSupportedException,
			/// and nothing is serialized.
			/// </summary>
			public override bool IsReadOnly => true;
			public override System.Type PropertyType => m_propertyType;
			public override void ResetValue(object component) { throw new System.NotSupportedException(); }
			public override void SetValue(object component, object value) { throw new System.NotSupportedException(); }
			public override bool ShouldSerializeValue(object component) => false;
		}
	}
}
