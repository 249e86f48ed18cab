/*
 * Draws the areas of a layer with a pen and brush chosen by the owning area layer. For each area
 * that passes the optional element filter, it raises AreaPaint with the area's ID, and the
 * handlers fill in the pen, the brush and whether these must be disposed. Begin stores the layer,
 * so it must run before PrepareFor.
 */
using System;
using BriveVik.Maps.Layout.Styles;
using BriveVik.BrinoVik;
using BriveVik.BrinoVik.GeoStyles;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.MELRANIA.Styles.Filtered
{
    class MelraniaDrawFilteredAreaStyle : MGeoDrawAreaStyle
    {
		 
		public MelraniaDrawFilteredAreaStyle(MelraniaAreaLayer melraniaAreaLayer, IStylingContext stylingContext)
		 {
			m_melraniaAreaLayer = melraniaAreaLayer;
			m_stylingContext = stylingContext;
		 }

		 public override bool Begin(MGeoEbene pEbene, MGeoTemplate pTemplate)
		 {
			 m_eb = pEbene;
			 return true;
		 }

		 public override bool End()
		 {
			 return true;
		 }

		 public override bool PrepareFor(uint nArea, out Pen p, out Brush br, out bool shouldDisposeObjects)
		 {
			p = null; br = null;
			shouldDisposeObjects = false;
			// Returning false skips the area. The filter is tested against the MAreaID itself,
			// while handlers get it as a string formatted with GetStellenGesamt.
			if (m_elementFilter != null)
			{
				MAreaID id = m_eb.IndexToAreaID(nArea);
				if (!m_elementFilter.Contains(id))
					return false;
			}
			 
			 String info = m_eb.IndexToAreaID(nArea).ToString((int)m_eb.GetStellenGesamt());

		  AreaPaintEventArgs e = new AreaPaintEventArgs(m_stylingContext, info, nArea, m_eb.GetAreaGstv(nArea));
		  m_melraniaAreaLayer.AreaPaint(this, e);
		  p = e.Pen;
		  br = e.Brush;
		  // With no handler changes, p and br are whatever the event args hold, and true is still
		  // returned.
		  shouldDisposeObjects = e.ShouldDisposeObjects;
		  return true;
		 }

		 /// <summary>
		 /// Delegates to the static check of MelraniaAreaStyle.
		 /// </summary>
		 public override bool UsesAlphaTransparency(Brush br)
		{
			return MelraniaAreaStyle.UsesAlphaTransparencyS(br);
		}

        #region Eigenschaften
        /// <summary>
        /// Null draws every area.
        /// </summary>
        public IFilter ElementFilter
        {
            get { return m_elementFilter; }
            set { m_elementFilter = value; }
        }
        #endregion

        #region Felder
        private MelraniaAreaLayer m_melraniaAreaLayer;
        private IStylingContext m_stylingContext;
        private MGeoEbene m_eb;
        private IFilter m_elementFilter;
        #endregion

    }
}
