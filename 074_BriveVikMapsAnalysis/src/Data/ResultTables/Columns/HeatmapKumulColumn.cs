/*
 * Declares a read-only double column holding the accumulated heatmap value. It is tied to a
 * Heatmapanalyse and computed by its own property descriptor, and PreventChangeSettings is applied
 * to the class.
 */
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Data;
using BriveVik.Data.Common.Columns;
using BriveVik.Common.Xml;
using BriveVik.Classify;
using BriveVik.Data.Common;
using BriveVik.Data.FormatSettings;

namespace BriveVik.Maps.Analysis.Data.ResultTables.Columns
{
	[PreventChangeSettings]
	internal class HeatmapKumulColumn : CalculatedColumn
	{
		public HeatmapKumulColumn()
			: base(null, ResultTables_Resources.HeatmapKumulColumn, typeof(double))
		{
			HasSettings = true;
			HasIdentity = true;
			ReadOnly = true;
			// The number format starts as the current provider's default format setting for
			// double.
			this.TypeConverter = (System.ComponentModel.TypeConverter)FormatSettingsProvider.Current.GetDefaultFormatSetting(typeof(double));
		} // HeatmapKumulColumn

		public Heatmapanalyse Analyse
		{
			get;
			set;
		} // Analyse

		protected override CalculatedColumnPropertyDescriptor CreateCalculatedColumnPropertyDescriptor()
		{
			return new HeatmapKumulColumnPropertyDescriptor(this);
		} // CreateCalculatedColumnPropertyDescriptor
	} // class HeatmapKumulColumn
} // namespace BriveVik.Maps.Analysis.Data.ResultTables.Columns
