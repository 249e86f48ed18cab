using System.ComponentModel;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Drawing.Design;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration.LegendComponents;
using System.Reflection;
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
	/// <summary>
	/// Legendenoberfläche bei Diagrammfarbanalyse
	/// </summary>
	[DefaultResourceClass(typeof(PropertyPages_Resources))]
	public class LegendSurrogateDiagrammFarbLegende: BaseLegendSurrogate
	{
		
		
		
		/// <summary>
		/// Kept as the concrete legend type for direct access to the legend's appearance settings.
		/// </summary>
		protected BriveVik.Maps.Analysis.LegendComponents.LegendKlassifizierung m_legende;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="LegendSurrogateDiagrammFarbLegende"/> class.
		/// </summary>
		/// <param name = "legende">The legende.</param>
		public LegendSurrogateDiagrammFarbLegende(BriveVik.Maps.Analysis.LegendComponents.LegendKlassifizierung legende): base(legende)
		{
			m_legende = legende;
		}
		
		/// <summary>
		/// Initializes the <see cref="LegendSurrogateDiagrammFarbLegende"/> class.
		/// </summary>
		static LegendSurrogateDiagrammFarbLegende()
		{
            // Register before a grid first reflects over the type, so that the LTPropertyRes
            // attributes take effect.
            BriveVik.Common.PropertyGrid.LtPropertySpecTypeDescriptionProvider.Register(typeof(LegendSurrogateDiagrammFarbLegende));
        }
		
		/// <summary>
		/// Gets or sets the def rect element appearance.
		/// </summary>
		/// <value>The def rect element appearance.</value>
		[BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendInhalt.CategoryDarstellung]
		[BriveVik.Common.PropertyGrid.LTPropertyRes("FormDerFarbflaechen", Order = 20)]
		[TypeConverter(typeof(SymbolAnalysisRectElementAppearanceTypeConverter))]
		public RectElementAppearance DefRectElementAppearance
		{
			get
			{
				return m_legende.DefRectElementAppearance;
			}
			set
			{
				m_legende.DefRectElementAppearance = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the show nonempty segments only.
		/// </summary>
		/// <value>The show nonempty segments only.</value>
		[BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendInhalt.CategoryDarstellung]
		[TypeConverterAttribute(typeof(Common.TypeConverter.BoolDefaultTypeConverter))]
		[BriveVik.Common.PropertyGrid.LTPropertyRes("NurBesetzteSegmente", Order = 25)]
		public bool ShowNonemptySegmentsOnly
		{
			get
			{
				// This property is looked up by name at run time because not every legend instance
				// passed in exposes it. A missing property reads as false.
				PropertyInfo pi = m_legende.GetType().GetProperty("ShowNonemptySegmentsOnly", BindingFlags.Public | BindingFlags.Instance);
				return pi != null && (bool)pi.GetValue(m_legende, null);
			}
			set
			{
				PropertyInfo pi = m_legende.GetType().GetProperty("ShowNonemptySegmentsOnly", BindingFlags.Public | BindingFlags.Instance);
				// Writes are dropped silently when the concrete legend has no such property. The
				// property must be public, instance and writable, otherwise SetValue throws.
				if (pi != null)
				{
					pi.SetValue(m_legende, value, null);
				}
			}
		}
		
	}
}
