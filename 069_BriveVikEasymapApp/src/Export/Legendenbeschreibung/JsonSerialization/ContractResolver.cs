using BriveVik.Common.Collections;
using BriveVik.Common.Logging;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace BriveVik.Easymap.App.Export.Legendenbeschreibung.JsonSerialization
{
	/// <summary>
	/// ContractResolver für die Serialisierung der Legendenbeschreibung.
	/// </summary>
	internal class ContractResolver : CamelCasePropertyNamesContractResolver
	{
		/// <summary>
		/// Gets or sets whether the entries of the extended properties property are exported as own properties of the object.
		/// Default: true.
		/// </summary>
		public bool ExportExtendedPropertiesAsOwnProperties { get; set; } = true;
		/// <summary>
		/// Gets or sets a predicate to filter the extended properties property, e.g. the <see cref="Common.KeyElements.LayerTable.ExtendedProperties"/>.
		/// Default: looks  for a <see cref="PropertyInfo"/> whose <see cref="PropertyInfo.Name"/> equals "ExtendedProperties" and whose (puplic, instance) PropertyType is <see cref="PropertyBag"/>.
		/// </summary>
		public Predicate<PropertyInfo> IsExtendedPropertiesProperty { get; set; } = DefaultIsExtendedPropertiesProperty;

		public LegendDescriptionSerializationSettings LegendDescriptionSerializationSettings { get; set; }

		/// <summary>
		/// Both the name and the exact type PropertyBag must match; a subclass of PropertyBag does
		/// not.
		/// </summary>
		private static bool DefaultIsExtendedPropertiesProperty(PropertyInfo pi)
		{
			return pi?.Name == "ExtendedProperties" && pi.PropertyType == typeof(PropertyBag);
		}

		/// <summary>
		/// Creates properties for the given <see cref="JsonObjectContract"/> by introspecting the Type for properties.
		/// </summary>
		protected override JsonObjectContract CreateObjectContract(Type objectType)
		{
			var contract = base.CreateObjectContract(objectType);
			if (ExportExtendedPropertiesAsOwnProperties)
			{
				// The bag's entries are emitted through the extension data getter, which writes
				// each entry as a field of the owning object.
				var extensionDataPropertyInfo = GetExtensionDataPropertyInfo(objectType);
				if (extensionDataPropertyInfo != null)
				{
					contract.ExtensionDataGetter = GetExtensionData;
					contract.ExtensionDataValueType = typeof(object);
				}
			}

			return contract;
		}

		/// <summary>Looks for the Property that matches <see cref="IsExtendedPropertiesProperty"/>.</summary>
		private PropertyInfo GetExtensionDataPropertyInfo(Type objectType)
		{
			if (IsExtendedPropertiesProperty == null)
			{
				return null;
			}

			// The first public instance property that matches the predicate is used; further
			// matches are ignored.
			var pi = objectType.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(_pd => IsExtendedPropertiesProperty(_pd)).FirstOrDefault();
			return pi;
		}

		private IEnumerable<KeyValuePair<object, object>> GetExtensionData(object obj)
		{
			var p = GetExtensionDataPropertyInfo(obj?.GetType());
			var extDat = p?.GetValue(obj) as PropertyBag;
			// Keys go through the naming strategy, so bag entries are camel-cased like ordinary
			// properties; a missing bag yields null and nothing is written.
			return extDat?.Select(_kvp => new KeyValuePair<object, object>(NamingStrategy.GetDictionaryKey(_kvp.Key), _kvp.Value));
		}

		/// <summary>Returns the Properties to be serialized.</summary>
		protected override List<MemberInfo> GetSerializableMembers(Type objectType)
		{
			if (!ExportExtendedPropertiesAsOwnProperties)
			{
				return base.GetSerializableMembers(objectType);
			}

			var list = base.GetSerializableMembers(objectType);
			var extProp = GetExtensionDataPropertyInfo(objectType);
			// The bag property itself is removed from the members so it is not written a second
			// time as a nested object.
			var l2 = list.Where(_mi => _mi != extProp).ToList();
			return l2;
		}

		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			DataMemberAttribute dataMemberAttribute = member.GetCustomAttribute<DataMemberAttribute>();
			var prop = base.CreateProperty(member, memberSerialization);
			// A non-empty DataMember name replaces the default name and is still run through the
			// camel-case resolution.
			if (!string.IsNullOrEmpty(dataMemberAttribute?.Name) && (dataMemberAttribute.Name != prop.PropertyName))
			{
				prop.PropertyName = GetResolvedPropertyName(dataMemberAttribute.Name);
			}

			// Any earlier ShouldSerialize is overwritten here, which is why the assert expects
			// none.
			TraceHelper.Assert(prop.ShouldSerialize == null);
			prop.ShouldSerialize = ShouldSerialize;
			// Set after the general rule so the bag property stays hidden even when the bag is not
			// empty.
			if (ExportExtendedPropertiesAsOwnProperties && IsExtendedPropertiesProperty(member as PropertyInfo))
			{
				prop.ShouldSerialize = _o => false;
			}			
			
			// These run last so they can override the name, the converter or ShouldSerialize set
			// above.
			CustomTagTypeJsonConverter.CheckApplyCustomTagTypeJsonConverter(prop);
			DisplayPropertiesTransformation.TransformDisplayPropertiesMember(member, prop);
			return prop;
		}

		private static bool ShouldSerialize(object obj)
		{
			// Empty collections are left out; strings are also IEnumerable, so an empty string is
			// left out as well.
			if (obj is IEnumerable enumerable)
			{
				var isEmpty = enumerable.Cast<object>().IsEmpty();
				return !isEmpty;
			}

			return true;
		}
	}
}
