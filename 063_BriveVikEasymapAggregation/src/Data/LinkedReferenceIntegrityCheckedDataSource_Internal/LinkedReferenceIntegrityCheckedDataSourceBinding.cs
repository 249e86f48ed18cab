using System;

using BriveVik.Easymap.App.DataBinding.DataSourceDependencies;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;

using BriveVik.Common.ComponentModel;

using BriveVik.Data.Common;

using Exception = System.Exception;

namespace BriveVik.Easymap.Aggregation.Data.LinkedReferenceIntegrityCheckedDataSource_Internal
{
	/// <summary>
	/// DatenQuellen-Bindung für Umwandlung einer normalen Datentabelle in eine verknüpfte Zuordnungstabelle mit interner Beziehungssicherungsvorgang
	/// </summary>
	[BoundProperty(nameof(BindFrom), BindingType.BindTo)]
	[BoundProperty(nameof(BindTo), BindingType.BindFrom)]
	[System.Diagnostics.DebuggerDisplay("Caption={Caption}, Type={GetType()}")]
	public class LinkedReferenceIntegrityCheckedDataSourceBinding : DataSourceDependencyBinding
	{		
		/// <summary>
		/// Standardkonstruktor der Bindung.
		/// </summary>
		public LinkedReferenceIntegrityCheckedDataSourceBinding() : base()
		{
		}

		/// <summary>
		/// Konstruktor mit den Parametern doc und lds
		/// </summary>
		/// <param name="doc">Dokument, in dem der Bindung erstellt wird</param>
		/// <param name="lds">Verknüpfte Quelle, die an ihre Basistabelle gebunden wird</param>
		public LinkedReferenceIntegrityCheckedDataSourceBinding(EMDocument doc, LinkedReferenceIntegrityCheckedDataSource lds) : base()
		{
			Document = doc;
			// Binding runs from the linked source to its base table; lds and its base table must
			// be set, or this throws.
			BindFrom = lds.Name;
			BindTo = lds.BaseTable.Name;
			if(BindFrom != null && BindTo != null)
			{
				Caption = string.Format("Spezielle Datenquellenbindung {0}->{1}", lds.BaseTable.Caption, lds.Caption);
			}
		}
		
		protected override void SetInnerDataSource(DataSource ds, ILTComponent innerDs)
		{
			LinkedReferenceIntegrityCheckedDataSource d = ds as LinkedReferenceIntegrityCheckedDataSource;
			if(d == null)
			{
				// Only a linked reference integrity checked source can receive the inner source;
				// any other type aborts binding.
				throw new Exception("28456398265");
			}
			d.BaseTable = InnerDataSource;
		}
	}
}
