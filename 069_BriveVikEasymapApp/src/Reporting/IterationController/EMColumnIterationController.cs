using System;
using System.Linq;
using System.Xml;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.Reporting.Internal;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;
using Veränderungen = BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers.Internal.Veränderungen;

namespace BriveVik.Easymap.App.Reporting.IterationController
{
	/// <summary>
	/// Spaltenreport: one page per iterated column of the table. The iteration column (an
	/// expression column "...ColumnReport([Name;Reports\Caption;...])") shows the current column's
	/// values; with UseEinheitsklassifizierung the classifications of the report's analyses are
	/// frozen, so all pages share one legend.
	/// </summary>
	public class EMColumnIterationController : ColumnIterationController, IEditingMetaDescription
	{
		public EMColumnIterationController()
		{
		}

		/// <summary>
		/// Freeze the classes of the analyses for all pages (one legend over all columns).
		/// </summary>
		public bool UseEinheitsklassifizierung { get; set; }

		public string ObjectDescription => IterationController_Resources.Spaltenreport;

		public string EditHints => IterationController_Resources.SpaltenreportDesc;

		/// <summary>
		/// Data type of the iteration column: double or bool when all iterated columns have that
		/// type, otherwise string (every value shown as text).
		/// </summary>
		public Type IterationColumnDataType
		{
			get
			{
				IDataSource ds = DataSource.ToDataSource();
				Type[] types = IteratedColumnNames
					.Select(name => ds?.Columns[name]?.DataType)
					.Where(t => t != null)
					.Distinct()
					.ToArray();
				if (types.Length == 1 && (types[0] == typeof(double) || types[0] == typeof(bool)))
				{
					return types[0];
				}
				return typeof(string);
			}
		}

		/// <summary>
		/// The iteration column names the report by its caption ("Reports\Caption"): a renamed
		/// report is renamed in the column's expression too.
		/// </summary>
		public void OnCaptionChanged(string oldCaption, string newCaption)
		{
			if (string.IsNullOrEmpty(oldCaption) || oldCaption == newCaption)
			{
				return;
			}
			var col = ItColumn;
			if (col == null || string.IsNullOrEmpty(col.Expression))
			{
				return;
			}
			string oldReference = "Reports\\" + oldCaption + "]";
			string newReference = "Reports\\" + newCaption + "]";
			string oldReferenceWithName = "Reports\\" + oldCaption + ";";
			string newReferenceWithName = "Reports\\" + newCaption + ";";
			string expression = col.Expression.Replace(oldReference, newReference).Replace(oldReferenceWithName, newReferenceWithName);
			if (expression != col.Expression)
			{
				col.Expression = expression;
			}
		}

		protected override void InternalPreparePage(PreparePageArgs args, Veränderungen v)
		{
			if (UseEinheitsklassifizierung)
			{
				WindowlessContainer master = args.GetReport(this)?.Master;
				if (master != null)
				{
					ReportKlassifizierungHelper.SetKlassifizierungenToBenutzerdefiniert(master, null, v);
				}
			}
			base.InternalPreparePage(args, v);
		}

		public override void ReadXml(XmlReader reader)
		{
			var ext = new LTXmlReaderHelper(reader);
			UseEinheitsklassifizierung = ext.GetAttribute(nameof(UseEinheitsklassifizierung), UseEinheitsklassifizierung);
			ext.ReadElements(base.ReadXml);
		}

		public override void WriteXml(XmlWriter writer)
		{
			var ext = new LTXmlWriterHelper(writer);
			ext.WriteAttributeString(nameof(UseEinheitsklassifizierung), UseEinheitsklassifizierung);
			ext.WriteBaseClass(base.WriteXml);
		}
	}
}
