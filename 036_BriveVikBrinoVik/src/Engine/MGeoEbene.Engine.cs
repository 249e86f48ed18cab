/*
 * Connects MGeoEbene to the engine's GeoLayer record. Layer reads that record through the native
 * CGeoEbene pointer on every access, and the counts come straight from its area and border lists.
 * GetMyTemplateEbene finds the matching template layer and wraps its native record in a wrapper
 * class chosen by the layer type. MAreaIDs.FromEngine turns an engine key pair into an MAreaID.
 */
using System;
using System.Runtime.InteropServices;
using BriveVik.Drawing;
using MelraniaEngine;

namespace BriveVik.BrinoVik
{
    public partial class MGeoEbene
    {
        internal unsafe GeoLayer Layer
        {
            get { return GetCGeoEbene(true)->Layer; }
        }

        public uint GetAnzahlGebiete()
        {
            CheckUnmanaged();
            return (uint)Layer.Areas.Count;
        }

        public uint GetAnzahlGrenzen()
        {
            CheckUnmanaged();
            return (uint)Layer.Borders.Count;
        }

        public MGeographie GetMyGeo()
        {
            return m_pMgdGeo;
        }

        /// <summary>The template layer of this layer in the given template.</summary>
        public unsafe MGeoTemplateEbene GetMyTemplateEbene(MGeoTemplate tpl)
        {
            if (tpl == null)
            {
                throw new ArgumentNullException("tpl");
            }
            GeoTemplateLayer tl = tpl.Template.GetLayer(Layer);
            CGeoTemplateEbene* p = NativeObjects.RecordFor<CGeoTemplateEbene>(tl);
            // Flaechen layers get the area wrapper that DrawTexts and TextHit cast to,
            // Dekorationen layers get the free-object wrapper, and any other type gets the base
            // class.
            if (Layer.Typ == LayerTypes.Flaechen)
            {
                return new MGeoAreaTemplateEbene(p, tpl);
            }
            if (Layer.Typ == LayerTypes.Dekorationen)
            {
                return new MGeoFreeTemplateEbene(p, tpl);
            }
            return new MGeoTemplateEbene(p, tpl);
        }

    }

    public partial class MGeoAreaTemplateEbene
    {
        internal unsafe MGeoAreaTemplateEbene(CGeoTemplateEbene* p, MGeoTemplate tpl) : base(p, tpl)
        {
        }
    }

    public partial class MGeoFreeTemplateEbene
    {
        internal unsafe MGeoFreeTemplateEbene(CGeoTemplateEbene* p, MGeoTemplate tpl) : base(p, tpl)
        {
        }
    }

    /// <summary>Conversion between MAreaID and the engine's keys.</summary>
    internal static partial class MAreaIDs
    {
        public static MAreaID FromEngine(long key, string keyText)
        {
            // A non-empty text key wins over the number; key 5 with an empty text becomes the
            // numeric MAreaID(5).
            return string.IsNullOrEmpty(keyText) ? new MAreaID(key) : new MAreaID(keyText);
        }
    }
}
