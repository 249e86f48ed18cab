/*
 * Adjusts Newtonsoft.Json contracts so DateTimeOffset values get converters: after a
 * DateTimeOffset list or collection contract is created, the next DateTimeOffset contract gets a
 * DateFormatConverter. DateTimeOffset properties on StartEndInterval with no JsonConverter
 * attribute get an IsoDateTimeConverter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace CYRINO.XServer.Client
{
	internal class ContractResolver : DefaultContractResolver
	{
		private bool _Enable;

		protected override JsonContract CreateContract(Type objectType)
		{
			if (_Enable && objectType == typeof(DateTimeOffset))
			{
				// Cleared so only the next DateTimeOffset contract takes the converter. The base
				// resolver caches contracts, so that one contract then serves later DateTimeOffset
				// values.
				_Enable = false;
				JsonContract contract = base.CreateContract(objectType);
				contract.Converter = new DateFormatConverter();
				return contract;
			}
			if ((objectType == typeof(ICollection<DateTimeOffset>)) || (objectType == typeof(List<DateTimeOffset>)))
			{
				// Arms the flag for any DateTimeOffset contract requested after this one.
				_Enable = true;
			}
			return base.CreateContract(objectType);
		}

		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			JsonProperty property = base.CreateProperty(member, memberSerialization);
			if (member is PropertyInfo p)
			{
				if ((p.PropertyType == typeof(DateTimeOffset)) && (p.DeclaringType == typeof(StartEndInterval)))
				{
					var jcattr = member.GetCustomAttribute<JsonConverterAttribute>();
					// A JsonConverter attribute already on the property is kept; only properties
					// without one get the ISO converter.
					if (jcattr == null)
					{
						property.Converter = new IsoDateTimeConverter();
					}
				}
			}
			return property;
		}
	}
}
