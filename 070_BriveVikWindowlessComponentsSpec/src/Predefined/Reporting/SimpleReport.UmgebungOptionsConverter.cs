using BriveVik.Common.TypeConverter;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	/// <summary>
	/// Ein <see cref="KlartextTypeConverter"/> zur Konversion in und aus XML-konforme Repräsentation und 
	/// Klartext von <see cref="SimpleReportUmgebungOptions"/>.
	/// </summary>
	public class SimpleReportUmgebungOptionsConverter : KlartextTypeConverter
	{
		/// <summary>
		/// Erstellt einen neuen <c>SimpleReportUmgebungOptionsConverter</c>.
		/// </summary>
		public SimpleReportUmgebungOptionsConverter() : base(
			new object[] { SimpleReportUmgebungOptions.Hide, SimpleReportUmgebungOptions.Show, SimpleReportUmgebungOptions.ShowPartial },
			new string[] { Reporting_Resources.Ausblenden, Reporting_Resources.Zeigen, Reporting_Resources.TeilweiseZeigen })
        { }
    }
}
