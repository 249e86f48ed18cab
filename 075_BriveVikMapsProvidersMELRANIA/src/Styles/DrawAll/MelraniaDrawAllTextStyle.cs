/*
 * Filters area texts by a mask. Begin stores the area template layer cast from the layer, and
 * PrepareFor passes an area only if the mask contains the point returned by GetAreatext. Without a
 * mask or stored layer, every area passes.
 */
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.BrinoVik;
using BriveVik.BrinoVik.GeoStyles;

namespace BriveVik.Maps.Providers.MELRANIA.Styles.DrawAll;

public class MelraniaDrawAllTextStyle : MGeoDrawTextStyle
{
	private PolyPolygonF m_maske;

	private MGeoAreaTemplateEbene templEbene;

	public PolyPolygonF Mask
	{
		get
		{
			return m_maske;
		}
		set
		{
			m_maske = value;
			// Setting a null mask leaves AcceptPretest unchanged.
			if (m_maske != null)
			{
				base.AcceptPretest = PretestFlags.arealocations;
			}
		}
	}

	public MelraniaDrawAllTextStyle()
	{
		base.IgnoreZoomLevel = true;
		base.AcceptPretest = PretestFlags.layer;
	}

	public override bool PrepareFor(uint gebiet)
	{
		if (m_maske == null || templEbene == null)
		{
			return true;
		}
		templEbene.GetAreatext(gebiet, out PointF pt);
		return m_maske.Contains(pt);
	}

	public override bool Begin(MGeoEbene pEbene, MGeoTemplate pTemplate)
	{
		templEbene = (MGeoAreaTemplateEbene)pEbene.GetMyTemplateEbene(pTemplate);
		return true;
	}

	public override bool End()
	{
		return true;
	}
}
