/*
 * Copies layout from one area text layer to another: the wording (Name), the representative point
 * and the text display styles, each chosen by a flag in LayoutKopierenOps. KopierenAvailable lets
 * callers test the layer types first, and Kopieren returns false unless both are area text layers.
 * When styles are copied, every source style is cloned into the destination under fresh ids. An
 * old-to-new id map then lets each matched element point at its copied style. Elements are matched
 * by Key, and source elements with no counterpart in the destination are left alone.
 */
using System;
using System.Collections.Generic;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.MELRANIA.Element;
using BriveVik.Maps.Providers.MELRANIA.Layer;

namespace BriveVik.Easymap.Melrania.Customizing
{
    public class LayoutKopierenOps
    {
        public bool WortlautKopieren;
        public bool PositionKopieren;
        public bool DarstellungKopieren;
    }

    public static class LayoutKopieren
    {
        public static bool KopierenAvailable(ILogicalLayer lDst, ILogicalLayer lSrc)
        {
            if (lDst is MelraniaAreatextLayer && lSrc is MelraniaAreatextLayer)
                return true;
            return false;
        }

        public static bool Kopieren(ILogicalLayer lDst, ILogicalLayer lSrc,
                                    LayoutKopierenOps ops)
        {

            MelraniaAreatextLayer lAreatextDst = lDst as MelraniaAreatextLayer;
            MelraniaAreatextLayer lAreatextSrc = lSrc as MelraniaAreatextLayer;
            
            if (lAreatextDst != null && lAreatextSrc != null)
                return KopierenAreatextLayer(lAreatextDst, lAreatextSrc, ops);
            else
                return false;
        }

        private static ushort GetNextUnusedTdID(MGeoTemplate t)
        {
            ushort id = 1;
            while (t.GetTextdarstellung(id) != null)
                ++id;
            return id;
        }

        private static bool KopierenAreatextLayer(
            MelraniaAreatextLayer lDst, MelraniaAreatextLayer lSrc,
            LayoutKopierenOps ops)
        {
            Dictionary<ushort, ushort>
                dictTextdarstOldNew = new Dictionary<ushort, ushort>();

            // Styles are copied before the element loop because that loop needs the finished id
            // map.
            if (ops.DarstellungKopieren)
            {
                List<MTextdarstellung> tdDst = lDst.Textdarstellungen;
                List<MTextdarstellung> tdSrc = lSrc.Textdarstellungen;
                // The first free id is one above the highest destination id, e.g. ids 1, 4 and 2
                // give 5. With no destination styles, numbering starts at 1.
                ushort iTdFreeId = 0;
                
                for (int i = 0; i < tdDst.Count; ++i)
                    iTdFreeId = Math.Max(iTdFreeId, tdDst[i].m_wID);
                ++iTdFreeId;
                
                for (int i = 0; i < tdSrc.Count; ++i)
                {
                    MTextdarstellung mtdCloned = 
                        (MTextdarstellung)tdSrc[i].Clone();

                    // Ids are handed out consecutively, so existing destination styles are never
                    // overwritten, only appended to.
                    mtdCloned.m_wID = iTdFreeId++;
                    tdDst.Add(mtdCloned);
                    // If two source styles share an id, the later clone wins the mapping.
                    dictTextdarstOldNew[tdSrc[i].m_wID] = mtdCloned.m_wID;
                }
                lDst.Textdarstellungen = tdDst;
            }

            for (uint i = 0; i < lSrc.Elements.Count; ++i)
            {
                MelraniaAreatextElement areatextSrc = 
                lSrc.Elements[i] as MelraniaAreatextElement;
                object key = areatextSrc.Key;
                MelraniaAreatextElement eleDst = 
                lDst.Elements[key] as MelraniaAreatextElement;
                // Source elements whose Key is absent from the destination are skipped without
                // error.
                if (eleDst != null)
                {
                    if (ops.WortlautKopieren)
                    {
                        eleDst.Name = areatextSrc.Name;
                    }
                    if (ops.PositionKopieren)
                    {
                        eleDst.RepresentativePoint = 
                        areatextSrc.RepresentativePoint;
                    }
                    if (ops.DarstellungKopieren)
                    {
                        ushort iNewTdID;

                        // An element keeps its current style when its source style id was not
                        // among the cloned styles.
                        if (dictTextdarstOldNew.TryGetValue(
                                    areatextSrc.Darstellung, out iNewTdID))
                        {
                            eleDst.Darstellung = iNewTdID;
                        }
                    }
                } 
            }

            return true;
        }
    }
}
