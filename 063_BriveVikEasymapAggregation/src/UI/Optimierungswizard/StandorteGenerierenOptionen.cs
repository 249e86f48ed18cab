/*
 * Public enum of three options; KeineGenerieren is listed first, so it is the zero default.
 */
namespace BriveVik.Easymap.Aggregation.UI.Optimierungswizard {
	public enum StandorteGenerierenOptionen {
		KeineGenerieren,
		BestehendeErsetzen,
		NeueEbeneErzeugen
	}
}
