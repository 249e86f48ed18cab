using BriveVik.BrinoVik;
using BriveVik.BrinoVik.GeoStyles;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles;

namespace BriveVik.Maps.Providers.MELRANIA.Styles.Filtered
{
	/// <summary>
	/// Zeichnet die Grenzen mit den Grenzdarstellungen der Vorlage; mit einem Elementfilter nur die Grenzen,
	/// von denen wenigstens eine der angrenzenden Flächen im Filter liegt.
	/// </summary>
	public class MelraniaDrawFilteredBorderStyle : MGeoDrawBorderStyle
	{
		public MelraniaDrawFilteredBorderStyle()
		{
			IgnoreZoomLevel = false;
			AcceptPretest = PretestFlags.Grenzen;
		}

		/// <summary>
		/// Filter auf die Schlüssel der angrenzenden Flächen; null: alle Grenzen.
		/// </summary>
		public IFilter ElementFilter { get; set; }

		/// <summary>
		/// Fehlt die Darstellung für einen Grenztyp, wird die des nächstkleineren Grenztyps verwendet.
		/// </summary>
		public bool UseGrenztypFallback { get; set; }

		/// <summary>
		/// Der Darstellungskontext, in dem gezeichnet wird (null: keiner).
		/// </summary>
		public IStylingContext StylingContext { get; set; }

		public override bool Begin(MGeoEbene pEbene, MGeoTemplate pTemplate)
		{
			Ebene = pEbene;
			Template = pTemplate;
			return pEbene != null && pTemplate != null;
		}

		public override bool End()
		{
			return true;
		}

		/// <summary>
		/// true, wenn die Grenze den Filter passiert (eine der beiden Flächen liegt im Filter).
		/// </summary>
		protected bool PassesFilter(uint grenze)
		{
			if (ElementFilter == null)
				return true;
			uint left = Ebene.GetGrenzInfoKeyLeft(grenze);
			if (left != MGeographie.NullIndex && ElementFilter.Contains(Ebene.IndexToAreaID(left).ToString()))
				return true;
			uint right = Ebene.GetGrenzInfoKeyRight(grenze);
			return right != MGeographie.NullIndex && ElementFilter.Contains(Ebene.IndexToAreaID(right).ToString());
		}

		/// <summary>
		/// Die Grenzdarstellung für den Grenztyp (mit <see cref="UseGrenztypFallback"/> die des nächstkleineren vorhandenen Typs).
		/// </summary>
		protected MGrenzdarstellung GetGrenzdarstellung(ushort grenztyp)
		{
			MGrenzdarstellung gd = Template.GetGrenzdarstellung(grenztyp);
			if (gd != null || !UseGrenztypFallback)
				return gd;
			for (int t = grenztyp - 1; t >= 0 && gd == null; t--)
				gd = Template.GetGrenzdarstellung((ushort)t);
			return gd;
		}

		public override bool PrepareFor(uint grenze, out Pen p, out Brush br)
		{
			p = null;
			br = null;
			if (!PassesFilter(grenze))
				return false;
			MGrenzdarstellung gd = GetGrenzdarstellung(Ebene.GetGrenzInfoTyp(grenze));
			if (gd == null || gd.Invisible)
				return false;
			if (!IgnoreZoomLevel && VisibilityLevel != SpecialVisibilities.Always && VisibilityLevel != SpecialVisibilities.Invalid &&
				(VisibilityLevel < gd.VisibleFrom || VisibilityLevel > gd.VisibleTo))
				return false;
			p = gd.LineStyle;
			br = gd.Highway != 0 ? gd.FillStyle : null;
			return p != null || br != null;
		}
	}
}
