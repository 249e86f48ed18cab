/*
 * Border style that draws nothing itself. The constructor makes it ignore the zoom level and
 * pretest by layer. Begin and End only return true, and PrepareFor raises a failed trace assertion
 * and hands back a null pen and brush.
 */
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.BrinoVik;
using BriveVik.BrinoVik.GeoStyles;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.MELRANIA.Styles.DrawAll;

public class MelraniaDrawAllBorderStyle : MGeoDrawBorderStyle
{
	public MelraniaDrawAllBorderStyle()
	{
		base.IgnoreZoomLevel = true;
		base.AcceptPretest = PretestFlags.layer;
	}

	public override bool PrepareFor(uint gebiet, out Pen p, out Brush br)
	{
		TraceHelper.Assert(false, "Sollte hier nie hinkommen", false);
		p = null;
		br = null;
		return true;
	}

	public override bool Begin(MGeoEbene pEbene, MGeoTemplate pTemplate)
	{
		return true;
	}

	public override bool End()
	{
		return true;
	}
}
