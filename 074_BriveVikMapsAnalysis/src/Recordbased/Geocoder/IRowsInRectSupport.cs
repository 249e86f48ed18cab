using System.ComponentModel;
using BriveVik.Maps.Providers;
using System.Collections.Generic;

namespace BriveVik.Maps.Analysis.Recordbased.Geocoder
{
#pragma warning disable 1591

	/// <summary>
	/// Repräsentiert eine Komponente, die eine Datenabfrage anhand einer Geobounds unterstützt.
	/// </summary>
	public interface IRowsInRectSupport
	{
		/// <summary>Gibt true zurück, wenn die Funktionalität GetRowIndicesInRect für die angegebene Datenquelle zur Verfügung steht.</summary>
		/// <returns>Gibt true zurück, wenn die Funktionalität GetRowIndicesInRect für die angegebene Datenquelle zur Verfügung steht.</returns>
		bool IsGetRowIndicesInRectAvailable(ITypedList table);

		/// <summary>Liefert die Objekt-Ids von Datensätzen, die sich innerhalb der gegebenen geografischen Rechtecks befinden.</summary>
		/// <param name="table">Die Tabelle.</param>
		/// <param name="rect">Das Rechteck.</param>
		IEnumerable<int> GetRowIndicesInRect(ITypedList table, IGeoBounds rect);
	}
}
