/*
 * Filters border texts and their symbols against an optional mask polygon. Begin stores the
 * layer's template layer. Each later PrepareForText or PrepareForSymbol call passes the location
 * at the given point index only if the mask contains it. Without a mask, or before Begin has
 * stored a template layer, everything passes.
 */
using BriveVik.Geometry;
using BriveVik.BrinoVik;
using BriveVik.BrinoVik.GeoStyles;

namespace BriveVik.Maps.Providers.MELRANIA.Styles.DrawAll;

internal class MelraniaDrawAllBordertextStyle : MGeoDrawGrenztextStyle
{
	private PolyPolygonF m_maske;

	private MGeoTemplateEbene templEbene;

	public PolyPolygonF Mask
	{
		get
		{
			return m_maske;
		}
		set
		{
			m_maske = value;
			// A non-null mask switches the pretest to area locations. Setting null leaves the
			// previous pretest in place.
			if (m_maske != null)
			{
				base.AcceptPretest = PretestFlags.arealocations;
			}
		}
	}

	public MelraniaDrawAllBordertextStyle()
	{
		base.IgnoreZoomLevel = true;
		base.AcceptPretest = PretestFlags.layer;
	}

	public override bool PrepareForText(MGrenztext gt, int nPointIndex)
	{
		if (m_maske == null || templEbene == null)
		{
			return true;
		}
		return m_maske.Contains(gt.m_locations[nPointIndex].Point);
	}

	public override bool PrepareForSymbol(MGrenztext gt, int nPointIndex)
	{
		if (m_maske == null || templEbene == null)
		{
			return true;
		}
		return m_maske.Contains(gt.m_locations[nPointIndex].Point);
	}

	public override bool Begin(MGeoEbene pEbene, MGeoTemplate pTemplate)
	{
		templEbene = pEbene.GetMyTemplateEbene(pTemplate);
		return true;
	}

	public override bool End()
	{
		return true;
	}
}
