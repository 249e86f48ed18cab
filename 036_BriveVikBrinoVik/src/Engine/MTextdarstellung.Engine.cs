/*
 * Holds a text style and makes copies of it. The default constructor sets a 10-unit Arial font,
 * black on white, transparent, visible from 0 without an upper limit. The pointer constructor
 * looks up the managed style registered under the native record's handle and copies its fields.
 * Clone(MGeographie) adjusts sizes on a shallow copy, and GetAsCTextdarstellung registers a
 * shallow copy as a native record.
 */
using System;
using BriveVik.Drawing;
using MelraniaEngine;

namespace BriveVik.BrinoVik
{
    public partial class MTextdarstellung
    {
        public MTextdarstellung()
        {
            m_strLegendentext = "";
            m_strComment = "";
            m_wVisibleFrom = 0f;
            m_wVisibleTo = SpecialVisibilities.Unlimited;
            m_lfSchriftart = new Font("Arial", 10f, FontStyle.Regular, GraphicsUnit.World);
            m_crVg = Color.Black;
            m_crHg = Color.White;
            m_crVgLocked = Color.Black;
            m_crHgLocked = Color.White;
            m_bTransparent = true;
        }

        /// <summary>Copy of a native text style.</summary>
        internal unsafe MTextdarstellung(CTextdarstellung* pTd)
            : this()
        {
            // If the pointer is null or no style is found for its handle, the defaults set by
            // this() stay in place.
            MTextdarstellung src = pTd == null ? null : NativeObjects.Get<MTextdarstellung>(pTd->m_handle);
            if (src != null)
            {
                CopyFrom(src);
            }
        }

        /// <summary>
        /// m_lfSchriftart is assigned by reference, so both styles share one Font object.
        /// </summary>
        private void CopyFrom(MTextdarstellung src)
        {
            m_wID = src.m_wID;
            m_strLegendentext = src.m_strLegendentext;
            m_strComment = src.m_strComment;
            m_wVisibleFrom = src.m_wVisibleFrom;
            m_wVisibleTo = src.m_wVisibleTo;
            m_lfSchriftart = src.m_lfSchriftart;
            m_crVg = src.m_crVg;
            m_crHg = src.m_crHg;
            m_crVgLocked = src.m_crVgLocked;
            m_crHgLocked = src.m_crHgLocked;
            m_bTransparent = src.m_bTransparent;
            m_bBorder = src.m_bBorder;
            m_bShadow = src.m_bShadow;
            m_bHalo = src.m_bHalo;
            m_bInvisible = src.m_bInvisible;
            m_bBorderShadow = src.m_bBorderShadow;
        }

        public virtual object Clone()
        {
            // MemberwiseClone makes a shallow copy, so the clone shares the Font and the strings
            // with this style.
            MTextdarstellung td = (MTextdarstellung)MemberwiseClone();
            return td;
        }

        /// <summary>A copy whose sizes are adjusted to the storable raster of the geography.</summary>
        public object Clone(MGeographie pGeo)
        {
            MTextdarstellung td = (MTextdarstellung)Clone();
            // Only the copy is adjusted; the style this is called on keeps its sizes.
            td.AdjustSizesToRaster(pGeo);
            return td;
        }

        /// <summary>
        /// The native form of this style: the font as it is, its size already on the geography's
        /// raster (MGeographie.GetStorableDarstellungSize, steps of the Darstellungsmapping).
        /// </summary>
        private unsafe CTextdarstellung* GetAsCTextdarstellung()
        {
            // Because a separate shallow copy is passed, later field assignments on this style do
            // not change the object handed over.
            return NativeObjects.New<CTextdarstellung>((MTextdarstellung)MemberwiseClone());
        }
    }
}
