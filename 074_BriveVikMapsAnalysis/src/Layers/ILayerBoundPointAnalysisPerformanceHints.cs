namespace BriveVik.Maps.Analysis.Layers
{
	/// <summary>
	/// Like IAnalysis and ILayerBoundPointAnalysis, but optional when in need of better performance.
	/// </summary>
	public interface ILayerBoundPointAnalysisPerformanceHints
	{
		bool DrawsLabels { get; }

		bool DrawsShadows { get; }

		/// <summary>
		/// If always all of a layer's objects have equal symbol size. 
		/// Helps optimize looking up which layer objects are within a given rect.
		/// </summary>
		bool SymbolsHaveEqualSize { get; }

		/// <summary>
		/// Only relevant when symbols differ in size; true means the heights vary as well.
		/// </summary>
		bool SymbolsDifferInHeight { get; }

		/// <summary>
		/// True when symbol appearance depends on a classification of values.
		/// </summary>
		bool UsesClassifiedSymbols { get; }
	}
}
