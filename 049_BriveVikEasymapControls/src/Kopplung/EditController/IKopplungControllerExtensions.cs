using System.Diagnostics;
using System.Linq;
using Trace = System.Diagnostics.Trace;

namespace BriveVik.Easymap.Controls.Kopplung.EditController
{
	public static class IKopplungControllerExtensions
	{
		/// <summary>
		/// Einzelne Kopplung hinzufügen, falls diese noch fehlt. Kann bei Migration auf ein bereits angepaßtes Projekt passieren.
		/// Nimmt eine IRowValue und keine IIdentifierPartFlagsProvider, weil diese potentiell bereits eine IStructuralKopplung sein kann. 
		/// </summary>
		public static void EnsureExistsRowValue(this IEMEditingController controller, IStructuralKopplungDefinition rv)
		{
			// Matches through KopplungDefinitionEqualityComparer rather than by reference, so a
			// definition equal under that comparer is not added a second time.
			if (controller.KopplungController.GetRowValues(controller).Contains(rv, KopplungDefinitionEqualityComparer.Instance))
				return;

			Trace.TraceInformation("Eine neue Kopplung muss angelegt werden. Darf nur bei Alt-Kartenmappen vorkommen.");
			controller.KopplungController.AddRowValue(rv);
		}
	}
}
