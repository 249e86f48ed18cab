using BriveVik.Data.Common.Views;

namespace BriveVik.Easymap.Aggregation.Data.LinkedReferenceIntegrityCheckedDataSource_Internal
{
	/// <summary>
	/// View der inneren Datenquelle einer <see cref="LinkedReferenceIntegrityCheckedDataSource"/>
	/// </summary>
	internal class LinkedReferenceIntegrityCheckedDataSourceInnerView : DefaultView
	{
		/// <summary>
		/// Exists so the inner source's view has its own type, distinct from the default view.
		/// </summary>
		public LinkedReferenceIntegrityCheckedDataSourceInnerView() : base()
		{
		}
	}
}
