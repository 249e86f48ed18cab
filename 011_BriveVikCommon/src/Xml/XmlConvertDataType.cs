/*
 * Maps between types and the short names stored in DataType attributes, checking the registry
 * first. ToType falls back to Type.GetType and asserts when that fails, and ToString falls back to
 * ShortTypeNames.
 */
using System;
using BriveVik.Common.Logging;


namespace BriveVik.Common.Xml
{
	public static class XmlConvertDataType
	{
		public static Type ToType(string xmlDataType)
		{
			if (String.IsNullOrEmpty(xmlDataType))
			{
				return null;
			}

			Type t;
			if (XmlDataTypeRegistry.TryGetType(xmlDataType, out t))
			{
				return t;
			}

			Type tx = Type.GetType(xmlDataType, false);
			TraceHelper.Assert(tx != null, "Type not found!");
			return tx;
		}

		public static string ToString(Type t)
		{
			if (t == null)
			{
				return null;
			}

			string sx;
			if (XmlDataTypeRegistry.TryGetShortName(t, out sx))
			{
				return sx;
			}

			return ShortTypeNames.GetShortTypeName(t);
		}
	}
}
