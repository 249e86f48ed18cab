using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Linq;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.CalculatedData
{
	/// <summary>
	/// Scripting context of one row of an Easymap table: a FilterRow that also knows the document,
	/// so expressions can reach the document's tables and layers.
	/// </summary>
	public class EMFilterRow : FilterRow
	{
		public EMFilterRow(EMDocument document, IDataSource dataSource)
			: base(dataSource)
		{
			Document = document;
		}

		/// <summary>
		/// The document the row's table belongs to; may be null for tables outside a document.
		/// </summary>
		public EMDocument Document { get; private set; }

		/// <summary>
		/// The tag by which expressions name a component of the document (a table or a layer):
		/// its name and, as the text shown to the user, its caption.
		/// </summary>
		public static Tag GetTagForLTComponent(EMDocument document, ILTComponent component)
		{
			if (component == null)
				return null;
			return new Tag(component.Name, component.Caption, null);
		}
	}
}
