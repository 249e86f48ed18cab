using System;
using System.IO;
using BriveVik.Drawing;
using MelraniaEngine;

namespace BriveVik.BrinoVik
{
    /// <summary>Template opening flags (the SY_* flags of the engine).</summary>
    [Flags]
    public enum TemplateOpenFlags : uint
    {
        None = 0,
        Normal = 0,
        SY_R_DATEN = 0x100,
        SY_NO_MAXSCALE = 0x200,
        /// <summary>Value the callers pass as a number (0x20010: read styles only, keep the map's areas).</summary>
        Unknown131088 = 131088
    }

    /// <summary>
    /// A template held in memory (not the map's standard template): read from or written to bytes,
    /// e.g. an .ltt. While it reads, new template layers are reported through OnTemplateCreated.
    /// </summary>
    public unsafe partial class MGeoMemTemplate : MGeoTemplate
    {
        /// <summary>The template that is currently being read (native callback target).</summary>
        internal static MGeoMemTemplate s_pCurrObj;

        public delegate void __Delegate_OnTemplateCreated();

        public event __Delegate_OnTemplateCreated OnTemplateCreated;

        public event Action<MGeoTemplateEbene> TemplateEbeneCreated;

        public MGeoMemTemplate(MGeographie pMngGeo)
            : base(pMngGeo, false)
        {
            GeoTemplate t = new GeoTemplate(pMngGeo.Map);
            SetTemplate(NativeObjects.New<CGeoTemplate>(t), true);
        }

        internal void RaiseOnTemplateCreated(MGeoTemplateEbene templateEbene)
        {
            Action<MGeoTemplateEbene> h = TemplateEbeneCreated;
            if (h != null)
            {
                h(templateEbene);
            }
        }

        /// <summary>Reads the template from bytes the stand-in wrote; false if they cannot be read.</summary>
        public bool BinaryRead(byte[] data, TemplateOpenFlags flags)
        {
            string tmp = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(tmp, data);
                s_pCurrObj = this;
                __Delegate_OnTemplateCreated h = OnTemplateCreated;
                if (h != null)
                {
                    h();
                }
                MelraniaFile.ReadTemplate(Template, tmp);
                foreach (GeoTemplateLayer tl in Template.Layers.Values)
                {
                    Module1.OnTemplateEbeneCreated(NativeObjects.RecordFor<CGeoTemplateEbene>(tl));
                }
                return true;
            }
            catch (MMelraniaException)
            {
                return false;
            }
            finally
            {
                s_pCurrObj = null;
                File.Delete(tmp);
            }
        }

        /// <summary>Replaces the content of this template (styles, template layers, shadow, colours) by a copy of src.</summary>
        public void CopyFrom(MGeoTemplate src)
        {
            if (src == null)
            {
                throw new ArgumentNullException("src");
            }
            MelraniaFile.CopyTemplate(src.Template, Template);
        }

        /// <summary>true if this template holds the same content as other.</summary>
        public bool ContentEquals(MGeoTemplate other)
        {
            if (other == null)
            {
                return false;
            }
            byte[] a = MelraniaFile.TemplateBytes(Template);
            byte[] b = MelraniaFile.TemplateBytes(other.Template);
            if (a.Length != b.Length)
            {
                return false;
            }
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Writes the template to bytes.</summary>
        public bool BinaryWrite(out byte[] data)
        {
            string tmp = Path.GetTempFileName();
            try
            {
                MelraniaFile.WriteTemplate(Template, tmp);
                data = File.ReadAllBytes(tmp);
                return true;
            }
            finally
            {
                File.Delete(tmp);
            }
        }
    }

    /// <summary>What a self-aggregated geography (.refx) takes from its creation controller.</summary>
    public interface MSelfAggregatedGeographieOptions
    {
        /// <summary>Hands the geography being built to the controller.</summary>
        void AllowInitialize(MGeographie geo);

        /// <summary>Number of levels, the brick level (the base map's areas) included.</summary>
        ushort EbenenCount { get; }

        /// <summary>Level of the base map whose areas are the bricks (0: its finest level).</summary>
        ushort SrcBaseEbene { get; }

        string MapDescription { get; }
        string MapStand { get; }
        string GetLayerName(ushort ebene);
        string GetBorderName(ushort ebene);
        string GetPluralName(ushort ebene);
        string GetSingularName(ushort ebene);
        ushort GetStellen(ushort ebene);
        ushort GetStellenGesamt(ushort ebene);
        uint GetDistrictCount(ushort ebene);

        /// <summary>The area of the coarser level that an area of the finer level belongs to (null: none).</summary>
        MAreaID GetZuordnung(ushort ebeneFein, MAreaID aidFein, ushort ebeneGrob);

        string GetAreaName(ushort ebene, MAreaID aid);
        Brush GetAreaColor(ushort ebene, MAreaID aid);
        MGrenzdarstellung GetDefaultGrenzdarstellung(ushort ebene);
        MTextdarstellung GetDefaultTextdarstellung(ushort ebene);
    }
}
