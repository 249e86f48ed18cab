/*
 * Builds the settings page for diagram components on top of the legend settings surrogate and
 * hides its content properties. The headered grid is passed to the base and also kept locally, so
 * it can be exposed again as a diagram component.
 */
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
	[DefaultResourceClass(typeof(PropertyPages_Resources))]
	internal class DiagramComponentSurrogateEinstellungen : LegendSurrogateEinstellungen
	{
		/// <summary>
		/// Second reference to the same grid handed to the base constructor, kept so Diagramm can
		/// cast it.
		/// </summary>
		global::BriveVik.WindowlessComponents.Special.Predefined.HeaderedGrid m_hg;

		public BaseDiagramComponent Diagramm
		{
			// Safe cast: a headered grid that is not a base diagram component yields null.
			get { return m_hg as BaseDiagramComponent; }
		}

		public DiagramComponentSurrogateEinstellungen(global::BriveVik.WindowlessComponents.Special.Predefined.HeaderedGrid legende) :
			base(legende)
		{
			m_hg = legende;
			// Set after the base constructor has run, so the content properties are hidden for
			// every diagram settings page.
			this.ShowInhaltProperties = false;
		}
		static DiagramComponentSurrogateEinstellungen()
		{
			// Registers this type with the property-spec description provider once, before it is
			// first used.
			LtPropertySpecTypeDescriptionProvider.Register(typeof(DiagramComponentSurrogateEinstellungen));
		}
	}
}
