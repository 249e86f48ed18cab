/*
 * Filters area symbols by a mask. Begin casts and stores the layer's area template layer.
 * PrepareFor fetches each area's symbol point and allows drawing only when the mask contains it,
 * and with no mask or layer every area passes.
 */
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.BrinoVik;
using BriveVik.BrinoVik.GeoStyles;

namespace BriveVik.Maps.Providers.MELRANIA.Styles.DrawAll;

internal class MelraniaDrawAllSymbolStyle : MGeoDrawSymbolStyle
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
			if (m_maske != null)
			{
				base.AcceptPretest = PretestFlags.arealocations;
			}
		}
	}

	public MelraniaDrawAllSymbolStyle()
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
		// The ushort output is discarded, because only the position matters for the mask test.
		templEbene.GetAreasymbol(gebiet, out PointF pt, out ushort _);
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
