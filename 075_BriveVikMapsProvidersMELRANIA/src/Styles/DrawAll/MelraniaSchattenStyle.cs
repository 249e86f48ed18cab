/*
 * Fills areas with one shadow brush and a transparent pen. The brush comes from the constructor.
 * If that was null, Begin creates one from the template's Schattenfarbe and keeps it for later
 * calls.
 */
using BriveVik.Drawing;
using BriveVik.BrinoVik;
using BriveVik.BrinoVik.GeoStyles;

namespace BriveVik.Maps.Providers.MELRANIA.Styles.DrawAll;

public class MelraniaSchattenStyle : MGeoDrawBorderStyle
{
	private SolidBrush m_sb;

	public MelraniaSchattenStyle(SolidBrush sb)
	{
		base.IgnoreZoomLevel = true;
		base.AcceptPretest = PretestFlags.arealocations;
		m_sb = sb;
	}

	public override bool PrepareFor(uint gebiet, out Pen p, out Brush br)
	{
		p = Pens.Transparent;
		br = m_sb;
		return true;
	}

	public override bool Begin(MGeoEbene pEbene, MGeoTemplate pTemplate)
	{
		if (m_sb == null)
		{
			m_sb = new SolidBrush(pTemplate.Schattenfarbe);
		}
		return true;
	}

	public override bool End()
	{
		return true;
	}
}
