/*
 * General property-page surrogate for a UserDefinedMercatorRasterLayer. It registers itself with
 * LtPropertySpecTypeDescriptionProvider, keeps the layer in a protected internal field and reports
 * ShowLockChilds as false.
 */
using BriveVik.Common.PropertyGrid;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
	[DefaultResourceClass(typeof(PropertyPages_Resources))]
	public class UserDefinedMercatorRasterLayerSurrogatesAllgemein : GenericSurrogate
	{
		static UserDefinedMercatorRasterLayerSurrogatesAllgemein()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(UserDefinedMercatorRasterLayerSurrogatesAllgemein));
		}

		protected internal UserDefinedMercatorRasterLayer m_rasterLayer;

		public UserDefinedMercatorRasterLayerSurrogatesAllgemein(
			UserDefinedMercatorRasterLayer rasterLayer)
			: base(rasterLayer)
		{
			m_rasterLayer = rasterLayer;
		}

		public override bool ShowLockChilds => false;
	}
}
