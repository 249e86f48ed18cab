using System.Collections.Generic;

namespace BriveVik.Charts.Winforms
{
	/// <summary>
	/// Creates the editor pages of a chart: the data and segment editor of the chart type (when the
	/// options include the data columns or the data usage) and a property page for the look of the
	/// chart.
	/// </summary>
	public static class EditorFactory
	{
		/// <summary>
		/// Charts other than one-dimensional charts get the property page only.
		/// </summary>
		public static IMultiChartEditor[] GetEditor(EditorOptions options, IMultiChart chart)
		{
			var editors = new List<IMultiChartEditor>();
			if (chart is BaseOneDimChart oneDimChart && (options & (EditorOptions.DataColumns | EditorOptions.DataUsage)) != 0)
			{
				// The data editor of the built chart library has no option switches: it always shows
				// its data and segment settings, so options only decide whether it is created.
				BaseOneDimChartEditor editor = chart is SymbolMatrix ? new SymbolMatrixEditor() : new BaseOneDimChartEditor();
				editor.OneDimChart = oneDimChart;
				// The property pages are captioned by their controls' names.
				editor.Name = "Diagramm";
				editors.Add(editor);
			}
			if (chart != null)
			{
				editors.Add(new SimpleChartProperties(chart));
			}
			return editors.ToArray();
		}
	}
}
