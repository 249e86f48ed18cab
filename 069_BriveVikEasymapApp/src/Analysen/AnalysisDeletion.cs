/*
 * Deletes an analysis from a document only if DocumentHelper.CanDeleteComponent approves, and
 * tells the caller whether the deletion took place.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using static BriveVik.Easymap.App.Doc.RunningObjectTable;

namespace BriveVik.Easymap.App.Analysen
{
    internal static class AnalysisDeletion
	{
		/// <summary>
		/// Löscht die gegebene Analyse, sofern der Benutzer zustimmt.
		/// </summary>
		public static bool DeleteAnalysis(BriveVik.Maps.Analysis.Analysis analysis, EMDocument doc)
		{
			var args = new DependencyTreeArgs(doc.RunningObjectTable);
			var dependencies = doc.RunningObjectTable.GetDependencyTree((ILTComponent)analysis, args);
			// If the check refuses, DeleteComponent is not called and the caller gets false.
			if (!DocumentHelper.CanDeleteComponent(doc, analysis, Analysen.Analysen_Resources.CanDeleteAnalysis))
				return false;
			DocumentHelper.DeleteComponent(doc, analysis);
			return true;
		}
	}
}
