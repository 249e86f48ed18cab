using BriveVik.BrinoVik;
using BriveVik.BrinoVik.GeoStyles;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Maps.Providers.MELRANIA.Styles.PartialPaint;

namespace BriveVik.Maps.Providers.MELRANIA.Styles.Filtered
{
	/// <summary>
	/// Zeichnet die Gebietstexte einer Beschriftungsebene; mit Elementfilter nur die der Flächen im Filter,
	/// mit Maske nur die, deren Ankerpunkt in der Maske liegt.
	/// </summary>
	public class MelraniaDrawFilteredTextStyle : MGeoDrawTextStyle, IStyleSupportPartialPaint
	{
		private MGeoAreaTemplateEbene m_templEbene;

		public MelraniaDrawFilteredTextStyle(MelraniaAreatextLayer layer)
		{
			Layer = layer;
			IgnoreZoomLevel = false;
			AcceptPretest = PretestFlags.layer;
		}

		public MelraniaAreatextLayer Layer { get; private set; }

		/// <summary>
		/// Filter auf die Schlüssel der Flächen; null: alle.
		/// </summary>
		public IFilter ElementFilter { get; set; }

		/// <summary>
		/// Maske, in der die Ankerpunkte liegen müssen; null: keine.
		/// </summary>
		public PolyPolygonF Mask { get; set; }

		public PartialPaintSupport PartialPaintSupport { get; set; }

		public override bool Begin(MGeoEbene pEbene, MGeoTemplate pTemplate)
		{
			Ebene = pEbene;
			Template = pTemplate;
			m_templEbene = pEbene.GetMyTemplateEbene(pTemplate) as MGeoAreaTemplateEbene;
			return m_templEbene != null;
		}

		public override bool PrepareFor(uint gebiet)
		{
			if (PartialPaintSupport != null && !PartialPaintSupport.QueryContinue(gebiet))
				return false;
			if (ElementFilter != null && !ElementFilter.Contains(Ebene.IndexToAreaID(gebiet).ToString()))
				return false;
			if (Mask != null)
			{
				PointF pt;
				m_templEbene.GetAreatext(gebiet, out pt);
				return Mask.Contains(pt);
			}
			return true;
		}

		public override bool End()
		{
			m_templEbene = null;
			return true;
		}
	}

	/// <summary>
	/// Wie <see cref="MelraniaDrawFilteredTextStyle"/>; die Texte gehen vor dem Zeichnen durch den
	/// <see cref="MelraniaAreatextLayer.AreaTextPaint"/>-Handler der Ebene, der sie ändern kann.
	/// </summary>
	public class MelraniaDrawFilteredModifiedTextStyle : MelraniaDrawFilteredTextStyle
	{
		public MelraniaDrawFilteredModifiedTextStyle(MelraniaAreatextLayer layer)
			: base(layer)
		{
		}

		public override bool RequestModifyText(uint gebiet)
		{
			return Layer.AreaTextPaint != null;
		}

		public override bool OnSetText(uint gebiet, ref string pText)
		{
			AreaTextPaintHandler h = Layer.AreaTextPaint;
			if (h == null)
				return false;
			string key = Ebene.IndexToAreaID(gebiet).ToString((int)Ebene.GetStellenGesamt());
			AreaTextPaintEventArgs e = new AreaTextPaintEventArgs(key, gebiet);
			e.Text = pText;
			if (!h(Layer, e))
				return false;
			pText = e.Text;
			return true;
		}
	}
}
