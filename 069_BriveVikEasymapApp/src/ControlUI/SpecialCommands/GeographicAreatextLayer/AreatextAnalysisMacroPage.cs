using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.PropertyPages;

namespace BriveVik.Easymap.App.ControlUI.SpecialCommands.GeographicAreatextLayer
{
	/// <summary>
	/// Property page of a data-dependent areatext layer: edits the text (macros and table columns) of
	/// its areatext analysis with the labelling page of the analyses. Built in code.
	/// </summary>
	public class AreatextAnalysisMacroPage : UserControl
	{
		private PageLabelling pageLabelling;
		private AreatextAnalysis m_analysis;

		public AreatextAnalysisMacroPage()
		{
			this.pageLabelling = new PageLabelling();
			this.SuspendLayout();
			this.pageLabelling.Dock = DockStyle.Fill;
			this.pageLabelling.Name = "pageLabelling";
			// The layer draws its labels with its own Textdarstellung style: the analysis gives only their text.
			this.pageLabelling.HideProperties();
			this.Controls.Add(this.pageLabelling);
			this.Name = BriveVik.Maps.Analysis.Mapbased.Editors.MapbasedAnalysisEditors_Resources.LabelPageCaption;
			this.Size = new System.Drawing.Size(400, 320);
			// The labelling page does not shrink below its minimum size; a panel smaller than that scrolls.
			this.MinimumSize = this.pageLabelling.MinimumSize;
			this.ResumeLayout(false);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public EMDocument Document { get; set; }

		/// <summary>
		/// The areatext analysis whose text is edited; changes go straight to the analysis.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public AreatextAnalysis Analysis
		{
			get { return m_analysis; }
			set
			{
				m_analysis = value;
				if (value != null)
				{
					// The label's own columns are its map's macros (the layer's macro support, which
					// AreatextAnalysis.AvailableForLayer asks for); the analysis has no table of its own.
					var macroSupport = value.Layer?.LogicalLayer as BriveVik.Data.Matching.ILocalizableMacroSupport;
					if (macroSupport != null)
					{
						pageLabelling.MacroTranslation = macroSupport.GetMacroTranslation();
						pageLabelling.AvailableMacros = macroSupport.PredefinedMacros;
					}
					pageLabelling.Analyse = value;
				}
			}
		}
	}
}
