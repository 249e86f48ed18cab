/*
 * Upgrade step that rewrites the stored column values in each aggregation structure's
 * informational data, passing each value through Hlp.GetColumnCaption against the data source that
 * the data names. Run visits every structure. For each one, the district property store data and
 * the reference data are updated when present and when their data source can still be found by
 * name.
 */
using BriveVik.Data.Common;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems;
using System;
using System.Windows.Forms;
using System.Xml;

namespace BriveVik.Easymap.Aggregation.Components.PropertyPages
{
	internal class UpgradeConvertColumnNamesToColumnCaptions
		: UpgradeFixItem
	{
		/// <summary>
		/// Passes the version bounds 10.0.0 and 10.2.4 to the base class.
		/// </summary>
		public UpgradeConvertColumnNamesToColumnCaptions()
			: base(
			new Version(10, 0, 0), new Version(10, 2, 4)
			)
		{
		}

		protected override void Run(IWin32Window wnd, EMDocument doc, System.Xml.XmlReader reader)
		{
			foreach (var ast in doc.AggregationStructureManager.Strukturen)
			{
				// Structures that are not EMAggregationStructureComponent become null here and are
				// skipped.
				UpdateInformationalColumnNames(ast as EMAggregationStructureComponent, doc);
			}
		}

		public void UpdateInformationalColumnNames(EMAggregationStructureComponent ast, EMDocument doc)
		{
			if (ast == null)
			{
				return;
			}

			// Exceptions are swallowed per structure, so the loop goes on with the next one; if
			// the district update throws, the reference update of that structure is skipped.
			try
			{
				// The as casts choose the overload; a type mismatch gives null, which that
				// overload ignores.
				UpdateInformationalColumnNames(
					ast.InformationalDistrictPropertyStoreInitializationData as InformationalDistrictPropertyStoreInitializationData, doc
					);

				UpdateInformationalColumnNames(
					ast.InformationalReferenceInitializationData as InformationalReferenceInitializationData, doc
					);
			}
			catch
			{ 
			}
		}

		private IDataSource GetDataSource(EMDocument doc, string dsName)
		{
			var ltcomp = doc.FindNamedObject(dsName);
			if (ltcomp == null)
			{
				return null;
			}

			var ds = ltcomp.ToDataSource();
			return ds;
		}

		public void UpdateInformationalColumnNames(InformationalDistrictPropertyStoreInitializationData informData, EMDocument doc)
		{
			// Returns with the columns unchanged when there is no data, no source name, or no
			// object of that name in the document.
			if (informData == null ||
				informData.DataSourceInformation == null || string.IsNullOrEmpty(informData.DataSourceInformation.Name))
			{
				return;
			}

			var ds = GetDataSource(doc, informData.DataSourceInformation.Name);
			if (ds == null)
			{
				return;
			}

			informData.ExternalKeyColumn = Hlp.GetColumnCaption(
				ds, informData.ExternalKeyColumn
				);
			informData.ExternalNameColumn = Hlp.GetColumnCaption(
				ds, informData.ExternalNameColumn
				);
			informData.ExternalFillColumn = Hlp.GetColumnCaption(
				ds, informData.ExternalFillColumn
				);
			informData.ExternalWeightColumn = Hlp.GetColumnCaption(
				ds, informData.ExternalWeightColumn
				);
		}

		public void UpdateInformationalColumnNames(InformationalReferenceInitializationData informData, EMDocument doc)
		{
			// Same guards as the district overload; only the two reference columns are rewritten.
			if (informData == null ||
				informData.DataSourceInformation == null || string.IsNullOrEmpty(informData.DataSourceInformation.Name))
			{
				return;
			}

			var ds = GetDataSource(doc, informData.DataSourceInformation.Name);
			if (ds == null)
			{
				return;
			}

			informData.ExternalRefFromColumn = Hlp.GetColumnCaption(
				ds, informData.ExternalRefFromColumn
				);

			informData.ExternalRefToColumn = Hlp.GetColumnCaption(
				ds, informData.ExternalRefToColumn
				);
		}
	}
}
