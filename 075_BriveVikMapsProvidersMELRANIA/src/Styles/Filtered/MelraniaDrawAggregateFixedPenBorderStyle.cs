/*
 * Decides whether to draw a border by comparing the aggregates on its two sides. Begin stores the
 * layer. PrepareFor maps the border's left and right area indices to area IDs, asks the
 * AggregatedBorderInfos delegate for each side's aggregate, and returns true only when the two
 * differ. Results are cached per area index for the life of the instance.
 */
using System.Collections.Generic;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.BrinoVik;
using BriveVik.BrinoVik.GeoStyles;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Maps.Providers.MELRANIA.Styles.Filtered;

public class MelraniaDrawAggregateFixedPenBorderStyle : MGeoDrawBorderStyle
{
	private MGeoEbene m_Ebene;

	private AggregatedBorderInfoDelegate m_abid;

	private Pen m_pen;

	/// <summary>
	/// Keyed by area index, so the delegate runs once per area; null results are cached as well.
	/// </summary>
	private Dictionary<uint, object> m_testcache = new Dictionary<uint, object>();

	public AggregatedBorderInfoDelegate AggregatedBorderInfos
	{
		get
		{
			return m_abid;
		}
		set
		{
			m_abid = value;
			if (m_abid != null)
			{
				base.AcceptPretest = PretestFlags.arealocations;
			}
		}
	}

	public Pen Pen
	{
		get
		{
			return m_pen;
		}
		set
		{
			m_pen = value;
		}
	}

	public MelraniaDrawAggregateFixedPenBorderStyle()
	{
		base.AcceptPretest = PretestFlags.layer;
	}

	private object GetAggObject(uint n)
	{
		object aggo;
		if (m_testcache.TryGetValue(n, out aggo))
		{
			return aggo;
		}
		string area_id = m_Ebene.IndexToAreaID(n).ToString();
		aggo = AggregatedBorderInfos(area_id);
		m_testcache[n] = aggo;
		return aggo;
	}

	public override bool PrepareFor(uint grenze, out Pen p, out Brush br)
	{
		ushort gri = m_Ebene.GetGrenzInfoTyp(grenze);
		p = null;
		br = null;
		// With no delegate, every border is accepted.
		if (AggregatedBorderInfos == null)
		{
			return true;
		}
		uint iLeft = m_Ebene.GetGrenzInfoKeyLeft(grenze);
		string gbLeft = (iLeft == MGeographie.NullIndex) ? null : m_Ebene.IndexToAreaID(iLeft).ToString();
		uint iRight = m_Ebene.GetGrenzInfoKeyRight(grenze);
		string areaID = (iRight == MGeographie.NullIndex) ? null : m_Ebene.IndexToAreaID(iRight).ToString();
		// A border with a NullIndex side is always drawn.
		if (iLeft == MGeographie.NullIndex || iRight == MGeographie.NullIndex)
		{
			return true;
		}

		object aggLeft = GetAggObject(iLeft);
		object aggRight = GetAggObject(iRight);

		// Example: if both sides map to aggregate "A", Equals is true and the border is skipped.
		// With "A" versus "B", or one side null, it is drawn.
		return !object.Equals(aggLeft, aggRight);
	}

	public override bool Begin(MGeoEbene pEbene, MGeoTemplate pTemplate)
	{
		m_Ebene = pEbene;
		return true;
	}

	public override bool End()
	{
		return true;
	}
}
