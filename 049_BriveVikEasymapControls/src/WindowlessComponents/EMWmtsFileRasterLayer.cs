/*
 * A raster layer type that adds nothing to EMSpecialRasterLayer but its own type.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Logging;
using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
	public class EMWmtsFileRasterLayer : EMSpecialRasterLayer
	{
		public EMWmtsFileRasterLayer() : base()
        { }

	}
}
