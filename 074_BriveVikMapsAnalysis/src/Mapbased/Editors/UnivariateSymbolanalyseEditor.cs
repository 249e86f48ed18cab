/*
 * Editor for classified symbol analyses. The constructor invalidates the size sort of a symbol
 * analysis layer. GetPropertyPages retitles the base classification page. The classify edit
 * control receives extra commands to load and save symbol sets, in addition to the base commands.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using BriveVik.Classify.WinForms.UI.EditCtrlCommands;


using BriveVik.Classify;
using BriveVik.Maps.Analysis.Common.SymbolSets;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Maps.Analysis.Layers;


namespace BriveVik.Maps.Analysis.Mapbased.Editors
{
	public class UnivariateSymbolanalyseEditor : ClassifiedAnalysisEditor
	{
		/// <summary>
		/// The type check skips the sort invalidation for any layer that is not a
		/// SymbolAnalysisLayer.
		/// </summary>
		public UnivariateSymbolanalyseEditor(UnivariateSymbolanalyse sa) : base(sa)
		{
			// bewirken, dass Belegungsunabh. Groessen klassifizierungsreihenfolgeabh. sortiert werden
			if (m_analysis.AnalyseLayer is SymbolAnalysisLayer)
			{
				((SymbolAnalysisLayer)m_analysis.AnalyseLayer).InvalidateSizeSort();
			}
		}

		#region Methods related to IControlPageProvider implementation
		/// <summary>
		/// Retrieves a list of UserControl instances that contain the property pages
		/// provided by this instance.
		/// </summary>
		/// <returns>A list containing the property pages provided by this instance.</returns>
		public override List<UserControl> GetPropertyPages(IAnalysisEditingController oNav)
		{
			List<UserControl> ucs = base.GetPropertyPages(oNav);

			PageKlassifizierung p = null;
			// The title is set only when at least two pages exist and the first one is a
			// PageKlassifizierung. With a single page, nothing is renamed.
			if (ucs.Count > 1)
			{
				p = ucs[0] as PageKlassifizierung;
			}

			if (p != null)
			{
				SetPropertyPageText(p, MapbasedAnalysisEditors_Resources.Symboldefinition);
			}			

			return ucs;
		}
		#endregion Methods related to IControlPageProvider and PropertyExchange implementation

		#region abstract override implementations
		protected override string GetLabellingErlaeuterung()
		{
			return MapbasedAnalysisEditors_Resources.BenutzerDefBeschriftung_Symbole;
		}
		#endregion abstract override implementations

		#region add specialized classify editcontrol commands
		protected override void OnAddCustomClassifyCommands(ISupportsExternalCommands suppExtCmds)
		{
			// Base commands are added first; the load command and then the save command are
			// appended after them.
			base.OnAddCustomClassifyCommands(suppExtCmds);

			EditCtrlCommandLoadSymbolSet.AddToEditorCommands(suppExtCmds);
			EditCtrlCommandSaveSymbolSet.AddToEditorCommands(suppExtCmds);
		}
		#endregion add specialized classify editcontrol commands
	}
}
