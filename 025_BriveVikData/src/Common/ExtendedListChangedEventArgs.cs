using System;
using System.ComponentModel;

namespace BriveVik.Data.Common
{
	/// <summary>
	/// Daten eines ExtendedListChanged-Ereignisses: Art der Änderung, betroffene Zeile und Spalte,
	/// bei Wertänderungen alter und neuer Wert. Über Cancel kann ein Zuhörer eine angekündigte
	/// Änderung ablehnen.
	/// </summary>
	public class ExtendedListChangedEventArgs : EventArgs
	{
		public ExtendedListChangedEventArgs(ExtendedListChangedType type)
			: this(type, null, -1)
		{
		}

		public ExtendedListChangedEventArgs(ExtendedListChangedType type, PropertyDescriptor propertyDescriptor, int rowIndex)
		{
			ExtendedListChangedType = type;
			PropertyDescriptor = propertyDescriptor;
			RowIndex = rowIndex;
		}

		public ExtendedListChangedType ExtendedListChangedType { get; set; }

		/// <summary>
		/// Die betroffene Spalte oder null.
		/// </summary>
		public PropertyDescriptor PropertyDescriptor { get; set; }

		/// <summary>
		/// Die betroffene Zeile oder -1.
		/// </summary>
		public int RowIndex { get; set; }

		public object OldValue { get; set; }

		public object NewValue { get; set; }

		/// <summary>
		/// Von Zuhörern gesetzt, um eine angekündigte Änderung abzulehnen.
		/// </summary>
		public bool Cancel { get; set; }

		/// <summary>
		/// Flache Kopie; abgeleitete Klassen behalten ihren Typ und ihre Daten.
		/// </summary>
		public virtual ExtendedListChangedEventArgs Clone()
		{
			return (ExtendedListChangedEventArgs)MemberwiseClone();
		}

		public override string ToString()
		{
			return string.Format("{0} Row={1} Column={2}", ExtendedListChangedType, RowIndex, PropertyDescriptor?.Name);
		}
	}
}
