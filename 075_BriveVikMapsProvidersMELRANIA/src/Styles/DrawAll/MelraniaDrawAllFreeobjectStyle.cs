/*
 * Filters free objects by whether the point from GetMittelpunkt lies inside an optional mask
 * polygon. Begin casts and stores the layer's free-object template layer, and PrepareFor uses it
 * to look up each object. With no mask or no stored layer, everything passes.
 */
using System;
using BriveVik.Common.Logging;
using BriveVik.Geometry;
using BriveVik.BrinoVik;
using BriveVik.BrinoVik.GeoStyles;

namespace BriveVik.Maps.Providers.MELRANIA.Styles.DrawAll;

internal class MelraniaDrawAllFreeobjectStyle : MGeoDrawFreeobjectStyle
{
	private PolyPolygonF m_maske;

	private MGeoFreeTemplateEbene templEbene;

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

	public MelraniaDrawAllFreeobjectStyle()
	{
		base.IgnoreZoomLevel = true;
		base.AcceptPretest = PretestFlags.layer;
	}

	public override bool PrepareFor(MAreaID freeObject)
	{
		if (m_maske == null || templEbene == null)
		{
			return true;
		}
		MGeoFreeObject freeobj = templEbene.GetFreiesObjekt(freeObject);
		// An ID that the template layer cannot resolve is not drawn.
		if (freeobj == null)
		{
			return false;
		}
		// Any exception from the point lookup or containment test is traced, and the object is
		// then skipped.
		try
		{
			return m_maske.Contains(freeobj.GetMittelpunkt());
		}
		catch (Exception ex)
		{
			Exception exc = ex;
			BriveVik.Common.Logging.TraceHelper.TraceError(exc, true);
			return false;
		}
	}

	public override bool Begin(MGeoEbene pEbene, MGeoTemplate pTemplate)
	{
		templEbene = (MGeoFreeTemplateEbene)pEbene.GetMyTemplateEbene(pTemplate);
		return true;
	}

	public override bool End()
	{
		return true;
	}
}
