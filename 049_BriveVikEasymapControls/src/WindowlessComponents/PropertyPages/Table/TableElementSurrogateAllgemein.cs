/*
 * Exposes a table element's data source as an editable property-grid entry and keeps header,
 * caption and filter in step when that source changes. The SourceTable setter notes whether the
 * current header equals the old source's caption. It then assigns the new source and regenerates
 * the header only in that case. Next it refreshes the caption and asks CheckFilter to reapply the
 * previous filter expression. When that expression is rejected, CheckFilter falls back to a
 * reduced filter and queues a notice through the Deferrer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common;
using BriveVik.Data.Common.TypeConverters;
using BriveVik.Data.Common.Winforms.TypeEditors;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using DefaultResourceClass= BriveVik.Common.PropertyGrid.DefaultResourceClass;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Generic;
using BriveVik.Common.TypeConverter;
using BriveVik.WindowlessComponents.Special.Predefined.Table;
using BriveVik.Data.Common.Winforms;
using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Table
{
	using DataSourceEditor = BriveVik.Data.Common.Winforms.TypeEditors.DataSourceEditor;
	[DefaultResourceClass(typeof(PropertyPages_Resources))]
	public class TableElementSurrogateAllgemein : GenericSurrogate
	{
		/// <summary>
		/// Registration runs once per type, before the first instance or static member is used, so
		/// the grid sees the LT property attributes.
		/// </summary>
		static TableElementSurrogateAllgemein(){
			LtPropertySpecTypeDescriptionProvider.Register(typeof (TableElementSurrogateAllgemein));
		}

		public TableElementSurrogateAllgemein(
			WindowlessComponent tabelle
		)
			: base(tabelle)
		{ }

		/// <summary>
		/// Null whenever the wrapped component is not an EMTableElement; SourceTable then reads
		/// null and ignores writes.
		/// </summary>
		public EMTableElement Tabelle => m_wc as EMTableElement;

		public override bool ShowLockChilds => false;
		#region Properties für Quelle der Daten
		/// <summary>
		/// Supplies the candidate sources for the SourceTable editor, named in
		/// LTComponentEnumerator.
		/// </summary>
		public IEnumerable SourceTableEnumerator => ((TableElement)m_wc).AvailableDataSourcesEnumerator;

		private bool SourceTableProp => Tabelle != null;

		[CategoryBezug]
		[LTPropertyRes("Tabelle", Order = 23, Condition = "SourceTableProp")]
		[LTComponentEnumerator("SourceTableEnumerator")]
		[TypeConverter(typeof(DataSourceConverter))]
		[Editor(typeof(DataSourceEditor), typeof(LTTypeEditor))]
		public object SourceTable
		{
			get
			{
				if (Tabelle != null)
					return Tabelle.OriginalDataSource;
				return null;
			}
			set
			{
				// Reassigning the current source is a no-op, so header, caption and filter stay
				// untouched.
				if (value == SourceTable)
					return;
				if (Tabelle != null)
				{
					ILTComponent oldDB = SourceTable as ILTComponent;
					// The header counts as automatic only while it still equals the old source's
					// caption; a header the user changed is kept.
					bool setAutoHeader = oldDB != null && object.Equals(Tabelle.Header, oldDB.Caption);

					// Captured before the new source is assigned so CheckFilter can try to reapply
					// it afterwards.
					string oldFilter = Tabelle.FilterExpression;
					Tabelle.OriginalDataSource= value;

					ILTComponent newDB = value as ILTComponent;
					if (newDB != null && setAutoHeader)
						Tabelle.SetAutoHeader();
					Tabelle.SetAutoCaption();
					CheckFilter(oldFilter);
				}
			}
		}
		#endregion


		private void ShowFilterMessage()
		{
			MessageBox.Show(PropertyPages_Resources.HinweisKannFilterNichtVerwenden, PropertyPages_Resources.HinweisKannFilterNichtVerwendenTitel, MessageBoxButtons.OK);
		}
		private void CheckFilter(string oldFilter)
		{
			try
			{
				Tabelle.FilterExpression = oldFilter;
			}
			catch (Exception)
			{
				// An expression starting with "Visible" is cut back to just "Visible"; any other
				// rejected expression clears the filter.
				if (oldFilter.StartsWith("Visible"))
					Tabelle.FilterExpression = "Visible";
				else
					Tabelle.FilterExpression = null;
				// The notice is queued on the Deferrer at normal priority instead of being shown
				// while the setter is still running.
				Deferrer.EnqueueDeferredAction(ShowFilterMessage, Deferrer.Priority.Normal);
			}
		}
	}
}
