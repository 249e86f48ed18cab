using System.ComponentModel;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Drawing.Design;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration.LegendComponents;
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
	/// <summary>
	/// Legendenoberfläche bei Einzeldiagrammfarbanalyse
	/// </summary>
	[DefaultResourceClass(typeof(PropertyPages_Resources))]
	public class LegendSurrogateEinzeldiagrammFarbLegende: BaseLegendSurrogate
	{
		
		/// <summary>
		/// Kept as the concrete legend type for direct access to its appearance settings.
		/// </summary>
		protected BriveVik.Maps.Analysis.LegendComponents.LegendKlassifizierung m_legende;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="LegendSurrogateEinzeldiagrammFarbLegende"/> class.
		/// </summary>
		/// <param name = "legende">The legende.</param>
		public LegendSurrogateEinzeldiagrammFarbLegende(BriveVik.Maps.Analysis.LegendComponents.LegendKlassifizierung legende): base(legende)
		{
			m_legende = legende;
		}
		
		/// <summary>
		/// Initializes the <see cref="LegendSurrogateEinzeldiagrammFarbLegende"/> class.
		/// </summary>
		static LegendSurrogateEinzeldiagrammFarbLegende()
		{
            // Register before a grid first reflects over the type, so that the LTPropertyRes
            // attributes take effect.
            BriveVik.Common.PropertyGrid.LtPropertySpecTypeDescriptionProvider.Register(typeof(LegendSurrogateEinzeldiagrammFarbLegende));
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
		
	}
}
