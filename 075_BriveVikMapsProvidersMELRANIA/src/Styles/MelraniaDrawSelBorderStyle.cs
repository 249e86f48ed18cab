/*
 * Decides border by border whether to draw the outline of marked areas. Each border's left and
 * right area keys are read from the layer stored in Begin and checked against the marked flags in
 * MCacheFlags. Pen and brush are always null, so the return value alone decides whether a border
 * is drawn.
 */
using System;
using BriveVik.BrinoVik;
using BriveVik.Drawing;
using BriveVik.BrinoVik.GeoStyles;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Maps.Layout.Styles;

namespace BriveVik.Maps.Providers.MELRANIA.Styles
    {
    public class MelraniaDrawSelBorderStyle : MGeoDrawBorderStyle
        {
        public MelraniaDrawSelBorderStyle(MCacheFlags cacheFlags)
            {
            m_cacheFlags = cacheFlags;
            }

        private MGeoEbene m_Ebene;
        private MCacheFlags m_cacheFlags;

        /// <summary>
        /// Without cache flags every border passes. A border with no area on either side is
        /// skipped, and one with a single area is drawn when that area is marked. With two areas it
        /// is drawn only when exactly one is marked: marked/unmarked gives true, marked/marked
        /// gives false.
        /// </summary>
        public override bool PrepareFor(uint gebiet, out Pen p, out Brush br)
            {
            p = null;
            br = null;

            uint lidLeft = m_Ebene.GetGrenzInfoKeyLeft(gebiet);
            uint lidRight = m_Ebene.GetGrenzInfoKeyRight(gebiet);

            if (m_cacheFlags == null)
                {
                return true;
                }

            if (lidLeft == MGeographie.NullIndex && lidRight == MGeographie.NullIndex)
                {
                return false;
                }
            else if (lidLeft == MGeographie.NullIndex)
                {
                return m_cacheFlags.GetMarkedAtomic(lidRight);
                }
            else if (lidRight == MGeographie.NullIndex)
                {
                return m_cacheFlags.GetMarkedAtomic(lidLeft);
                }
            else
                {
                bool flagLeft = m_cacheFlags.GetMarkedAtomic(lidLeft);
                bool flagRight = m_cacheFlags.GetMarkedAtomic(lidRight);

                // die Grenze wird nur dann gezeichnet, wenn 
                // genau einer der beiden Flags gesetzt ist.
                return !(flagLeft == flagRight);
                }
            }
        /// <summary>
        /// Must run before PrepareFor, which reads m_Ebene without a null check.
        /// </summary>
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
    }
