using System;
using System.ComponentModel;
using BriveVik.Common.Collections;

namespace BriveVik.Maps.Analysis.Mapbased.Makros
{
	/// <summary>
	/// Vom Benutzer überschriebene Formateinstellungen einer kartenbasierten Analyse, je
	/// Datenspalte (Index in DataColumnNames) ein TypeConverter.
	/// </summary>
	public class FormatSettingDictionary : NotifyingDictionary<int, TypeConverter>
	{
		/// <summary>
		/// TypeConverter werden als IXmlSerializable-Objekte geschrieben, wie in der alten,
		/// nach Spaltennamen geordneten Fassung.
		/// </summary>
		protected override int GetSerializationMode(Type t)
		{
			if (t == typeof(TypeConverter))
				return SERMODE_XMLSERIALIZABLE;
			return base.GetSerializationMode(t);
		}
	}
}
