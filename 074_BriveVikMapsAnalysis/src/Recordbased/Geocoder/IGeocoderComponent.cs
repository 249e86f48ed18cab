using System.ComponentModel;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.ComponentModel.ReadyStatePattern;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Services.Geocoding;

namespace BriveVik.Maps.Analysis.Recordbased.Geocoder
{
	/// <summary>
	/// Bestimmt die Position eines Datensatzes einer Tabelle. Ready meldet, ob die Positionen
	/// schon bestimmt werden können.
	/// </summary>
	public interface IGeocoderComponent : ILTComponent, IReadyState, IGeocoderBase
	{
		IGeoCoordinate GetPosition(ITypedList table, object row);
	}
}
