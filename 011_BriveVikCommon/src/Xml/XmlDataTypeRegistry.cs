/*
 * Keeps a two-way map between short XML type names and types. The static constructor fills both
 * dictionaries with the built-in names and then lets an optional configured registry add more.
 * Every registration goes through RegisterType, which keeps both directions in step.
 */
using System;
using System.Collections.Generic;
using BriveVik.Common.Collections;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml.Special;


namespace BriveVik.Common.Xml
{
	public static class XmlDataTypeRegistry
	{
		internal static Dictionary<string, Type> RegisteredTypes;

		internal static Dictionary<Type, string> RegisteredTypeNames;

		static XmlDataTypeRegistry()
		{
			RegisteredTypes = new Dictionary<string, Type>();
			RegisteredTypeNames = new Dictionary<Type, string>();
			RegisterDefaultTypes();

			GlobalConfig.XmlSerializerRegistry?.RegisterXmlSerializer();
		}

		static void RegisterDefaultTypes()
		{
			RegisterType("Byte", typeof(byte));
			RegisterType("Boolean", typeof(bool));
			RegisterType("DateTime", typeof(DateTime));
			RegisterType("Decimal", typeof(decimal));
			RegisterType("Double", typeof(double));
			RegisterType("Guid", typeof(Guid));
			RegisterType("Int16", typeof(short));
			RegisterType("Int32", typeof(int));
			RegisterType("Int64", typeof(long));
			RegisterType("Single", typeof(float));
			RegisterType("String", typeof(string));
			RegisterType("UInt16", typeof(ushort));
			RegisterType("UInt32", typeof(uint));
			RegisterType("UInt64", typeof(ulong));
			RegisterType("DateTimeOffset", typeof(TimeSpan));
			RegisterType("ByteArray", typeof(ByteArraySerializer));
			RegisterType("SerializableDictionary", typeof(SerializableDictionary));
			RegisterType("DictionaryEntry", typeof(SerializableDictionaryEntry));
			RegisterType("PropertyBag", typeof(PropertyBag));
			RegisterType("PropertyBagEntry", typeof(PropertyBag.PropertyBagEntry));
			RegisterType("LTComponentCollection", (typeof(LTComponentCollection)));
			RegisterType("ObjectArray", (typeof(object[])));
			RegisterType("DbNull", typeof(DBNull));
			RegisterType("Object", typeof(object));
		}

		public static void RegisterType(string shortName, Type t)
		{
			Type oldType;
			string oldName;
			// When a name moves to a different type, the old type's reverse entry is dropped only
			// if it still points to this name. After RegisterType("A", x) then RegisterType("A",
			// y), "A" resolves to y and x has no short name; had x since been registered as "B",
			// it would keep "B".
			if (RegisteredTypes.TryGetValue(shortName, out oldType) && oldType != t
				&& RegisteredTypeNames.TryGetValue(oldType, out oldName) && oldName == shortName)
				RegisteredTypeNames.Remove(oldType);
			RegisteredTypes[shortName] = t;
			// Registering one type under a second name makes the newer name its short name, while
			// the older name still resolves to the type.
			RegisteredTypeNames[t] = shortName;
		}

		public static bool TryGetType(string shortName, out Type t)
		{
			// Lookup is case-sensitive, since the dictionary uses the default string comparer.
			return RegisteredTypes.TryGetValue(shortName, out t);
		}

		public static bool TryGetShortName(Type t, out string shortName)
		{
			return RegisteredTypeNames.TryGetValue(t, out shortName);
		}
	}
}
