/*
 * Edits a MultiFlaechenfarbung analysis whose data columns use the SeparatedList aggregation mode.
 * Classification reads the geo-selected base table. It unwraps each column's
 * ObjectListTypeConverter for the classify page and wraps it again when applying.
 * MffProperties.Duplicates is set to the inverse of HasUniformHatchWidth after initialisation and
 * after each data column change. Changes to the geo-selected base table also schedule the base
 * editor's deferred final-table update.
 */
using BriveVik.Data.Aggregation;
using BriveVik.Data.Enumerators;
using BriveVik.Maps.Analysis.Data.ResultTables.TypeConverters;
using BriveVik.Maps.Analysis.Recordbased.Editors;
using BriveVik.Maps.Analysis.PropertyPages;
using Lt = BriveVik;

namespace BriveVik.Maps.Analysis.Mapbased.Editors
{
	public class MultiFlaechenfarbungEditor : ClassifiedAnalysisEditor
	{
		public MultiFlaechenfarbungEditor(MultiFlaechenfarbung mf): base(mf)
		{
			// Subscribed only if the table exists now; Dispose detaches the handler before base
			// disposal.
			if(mf.GeoSelectedBaseTable != null)
				mf.GeoSelectedBaseTable.ListChanged += GeoSelectedBaseTable_ListChanged;
		}
		public override void Dispose()
		{
			var mf = Analyse as MultiFlaechenfarbung;
			if(mf?.GeoSelectedBaseTable != null)
				mf.GeoSelectedBaseTable.ListChanged -= GeoSelectedBaseTable_ListChanged;
			base.Dispose();
		}
		protected override void InitializeAnalysisWithDefaults(PropertyPages.IAnalysisEditingController oNav, InitializeAnalysisWithDefaultsReasons reason)
		{
			base.InitializeAnalysisWithDefaults(oNav, reason);
			var mf = Analyse as MultiFlaechenfarbung;
			if(mf != null)
				mf.MffProperties.Duplicates = !mf.HasUniformHatchWidth;
		}
		protected override AggregationMode GetInitialAggregationMode(int i, System.Type dataType)
		{
			// Every column starts as SeparatedList whatever its index or data type;
			// SpecialInitPageKlassifizierung hides the mode selector.
			return AggregationMode.SeparatedList;
		}
		protected override object GetDetailsObject()
		{
			var mf = Analyse as MultiFlaechenfarbung;
			if(mf == null)
				return null;
			mf.Properties.ReferenceComponent = mf.Layer;
			return mf;
		}
		protected override void SpecialInitPageKlassifizierung(PageKlassifizierung pkl)
		{
			base.SpecialInitPageKlassifizierung(pkl);
			pkl.ShowAggregationMode = false;
		}
		protected override TypedData InternalGetCurrentDataForKlassifizierung(int i)
		{
			var mf = Analyse as MultiFlaechenfarbung;
			if(mf == null)
				return null;
			// Offset by FirstDataColumnIndex, so with the default of 1, i = 0 reads column 1.
			return mf.GeoSelectedBaseTable.Columns[FirstDataColumnIndex + i];
		}
		protected override System.ComponentModel.TypeConverter InternalGetConverterForKlassifizierung(int i)
		{
			var tc = m_analysis.GetTypeConverter(i);
			var olTC = tc as ObjectListTypeConverter;
			if(olTC != null)
				return olTC.InnerTypeConverter;
			return tc;
		}
		protected override void InternalApplyConverterFromKlassifizierungConverter(int i, System.ComponentModel.TypeConverter tc)
		{
			// Every data column index is wrapped in
			// ObjectListTypeConverter, the reverse of the unwrapping above.
			if(i >= 0)
				m_analysis.SetTypeConverter(i, new ObjectListTypeConverter(tc));
			else
				base.InternalApplyConverterFromKlassifizierungConverter(i, tc);
		}
		protected override void OnDataColumnChanged(Lt.Maps.Analysis.PropertyPages.PageKlassifizierung pkl)
		{
			base.OnDataColumnChanged(pkl);
			var mf = Analyse as MultiFlaechenfarbung;
			if(mf == null)
				return;
			// HasUniformHatchWidth may differ after a column change, so Duplicates is recomputed
			// here.
			mf.MffProperties.Duplicates = !mf.HasUniformHatchWidth;
		}
		private void GeoSelectedBaseTable_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
		{
			RaiseOnFinalTableChangedDelayed();
		}
		protected override TooltipAutoGenerator CreateTooltipAutoGenerator()
		{
			var tgen = base.CreateTooltipAutoGenerator();
			// Turned off here, since every column of this analysis starts with SeparatedList.
			tgen.RequiresAggregationModes = false;
			return tgen;
		}
	}
}
