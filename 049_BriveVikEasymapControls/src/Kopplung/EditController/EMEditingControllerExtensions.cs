using System.Collections.Generic;
using Trace = System.Diagnostics.Trace;

using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;
using System.Linq;

namespace BriveVik.Easymap.Controls.Kopplung.EditController
{
	public static class EMEditingControllerExtensions
	{
		/// <summary>
		/// Setz die Überprüfung zusammen. Mache es über einen Extension-Methode. 
		/// Das erlaubt ein Type-Inferring und macht nicht der Kopplungscontroller verantwortlich für die Überprüfung, welche
		/// Arten von IStructuralKopplungDefinition überhaupt vom Controller aufgesammelt werden.
		/// 
		/// Später werden im Kopplungscontroller evtl. weitere IRowValues unterstützt (beispielsweise IRowvalueSets). Für den Anwender von GetRowValues kann aber die
		/// Unterschiede zu RowValue vernachlässigt werden. 
		/// </summary>
		public static IEnumerable<IStructuralKopplungDefinition> GetRowValues(this IEMEditingController editingController)
		{
			// The editing controller is passed back in, so the Kopplung controller can read from
			// it.
			return editingController.KopplungController.GetRowValues(editingController);
		}

		/// <summary>
		/// Returns the union of the covered areas of all maps from GetMaps(). Returns null when
		/// there are no maps.
		/// </summary>
		public static IGeoBounds CalcAllOverUsedGeographicBounds(this IEMEditingController editingController)
		{
			IGeoBounds result = null;
			foreach (var m in editingController.GetMaps())
			{
				IGeoBounds covered = new GeoBounds(m.CoveredGeographicArea, BriveVik.Projection.SpatialReference.LatLonWGS84);
				// The first map seeds the result, because there is nothing to union it with yet.
				if (result == null)
					result = covered;
				else
					result = CoordinateOperations.Union(result, covered);
			}
			return result;
		}
	}
}
