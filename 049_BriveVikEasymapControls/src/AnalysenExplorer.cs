using BriveVik.Common.ComponentModel;
using BriveVik.Common.Help;
using BriveVik.Maps.Analysis.Layers;

namespace BriveVik.Easymap.Controls
{
	/// <summary>
	/// Content explorer restricted to analyses: it shows the analysis layers and the containers
	/// (maps, compound layers) that hold analyses somewhere below them. Everything the content
	/// explorer hides stays hidden.
	/// </summary>
	[LTHelp("AnalysenExplorer")]
	public class AnalysenExplorer : InhaltExplorer
	{
		public AnalysenExplorer()
		{
		}

		protected override bool IsComponentHidden(ILTComponent parent, ILTComponent c)
		{
			if (base.IsComponentHidden(parent, c))
				return true;
			return !ContainsAnalysis(c);
		}

		/// <summary>
		/// True for an analysis layer and for a container with an analysis layer among its
		/// (not deleted) descendants.
		/// </summary>
		private static bool ContainsAnalysis(ILTComponent c)
		{
			if (c is IAnalysisLayer)
				return true;
			if (c is ILTContainer container && container.Items != null)
			{
				foreach (ILTComponent child in container.Items)
				{
					if (child != null && !child.Deleted && ContainsAnalysis(child))
						return true;
				}
			}
			return false;
		}
	}
}
