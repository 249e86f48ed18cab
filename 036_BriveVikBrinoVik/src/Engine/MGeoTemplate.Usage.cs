using System;
using System.Linq;
using System.Runtime.InteropServices;
using MelraniaEngine;

namespace BriveVik.BrinoVik
{
    public unsafe partial class MGeoTemplate
    {
        /// <summary>
        /// True when an area text, a free object or a border text of the template refers to the
        /// text style with this ID (border texts hold it in TextDarstIndex, as the layers use it).
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsTextdarstellungUsed(ushort wID)
        {
            foreach (GeoTemplateLayer tl in Template.Layers.Values)
            {
                if (tl.Areatexts.Values.Any(_l => _l.DarstellungID == wID))
                    return true;
                if (tl.FreeObjects.Any(_fo => _fo.Kind == FreeObjectKind.Text && _fo.TextdarstellungID == wID))
                    return true;
                if (tl.Grenztexte.Any(_gt => _gt.m_wTextDarstIndex == wID))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True when an area symbol, a free symbol or a border text of the template refers to the
        /// symbol style with this ID (border texts hold it in SymbolDarstIndex, as the layers use it).
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsSymboldarstellungUsed(ushort wID)
        {
            foreach (GeoTemplateLayer tl in Template.Layers.Values)
            {
                if (tl.Areasymbols.Values.Any(_l => _l.DarstellungID == wID))
                    return true;
                if (tl.FreeObjects.Any(_fo => _fo.Kind != FreeObjectKind.Text && _fo.SymboldarstellungID == wID))
                    return true;
                if (tl.Grenztexte.Any(_gt => _gt.m_wSymbolDarstIndex == wID))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The template level of this template for the level with the ID (or, with bIndex, the
        /// index) in the geography; null if there is no such level.
        /// </summary>
        public MGeoTemplateEbene GetEbene(ushort wEbene, [MarshalAs(UnmanagedType.U1)] bool bIndex)
        {
            MGeoEbene eb = GetMyGeo().GetEbene(wEbene, bIndex);
            return eb == null ? null : eb.GetMyTemplateEbene(this);
        }
    }
}
