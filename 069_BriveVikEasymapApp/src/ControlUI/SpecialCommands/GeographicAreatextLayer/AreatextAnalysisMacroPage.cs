using System.ComponentModel;
using System.Linq;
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
			this.pageLabelling.Dock = DockStyle.Top;
			this.pageLabelling.Name = "pageLabelling";
			// The analysis has no table (the label's columns are its map's macros): Tabelle, Spalte and Aggregat act on
			// nothing. They are hidden, and each row below moves up by the space they leave above it.
			var hidden = this.pageLabelling.Controls.Cast<Control>().Where(c => new[] { "label1", "textBoxTabelle", "horizontalRule3", "label6", "cbSpalte", "label7", "cbAggregat", "button1" }.Contains(c.Name)).ToArray();
			var shown = this.pageLabelling.Controls.Cast<Control>().Except(hidden).ToArray();
			var free = hidden.Select(c => new { From = c.Top, To = shown.Where(s => s.Top > c.Top).Min(s => s.Top) }).ToArray();
			foreach (var c in shown)
				c.Top -= Enumerable.Range(0, c.Top).Count(y => free.Any(f => f.From <= y && y < f.To));
			foreach (var c in hidden)
				c.Visible = false;
			// The layer draws its labels with its own Textdarstellung style: the analysis gives only their text. The cut
			// takes the labelling page below its minimum height.
			this.pageLabelling.MinimumSize = new System.Drawing.Size(this.pageLabelling.MinimumSize.Width, 0);
			this.pageLabelling.HideProperties();
			this.Controls.Add(this.pageLabelling);
			this.Name = BriveVik.Maps.Analysis.Mapbased.Editors.MapbasedAnalysisEditors_Resources.LabelPageCaption;
			// The page is as tall as the labelling page cut above its hidden properties; a panel narrower than the
			// labelling page's minimum width scrolls.
			this.Size = new System.Drawing.Size(this.pageLabelling.MinimumSize.Width, this.pageLabelling.Height);
			this.MinimumSize = this.Size;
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
