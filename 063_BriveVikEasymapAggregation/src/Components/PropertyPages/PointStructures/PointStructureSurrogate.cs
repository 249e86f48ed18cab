/*
 * Wraps an EMPointStructure for the property grid. The three name fields write through to the
 * structure, and they ignore empty input. The coordinate system, editability and point count are
 * read-only and computed from the structure on each read. The static constructor registers the
 * type with LtPropertySpecTypeDescriptionProvider once, so the category and order attributes
 * apply. Order values group the fields as 10 to 12, 20 to 21 and 30.
 */
using System.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Easymap.Aggregation.Components.PointStructures;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Components.PropertyPages.PointStructures
{
    /// <summary>
    /// Allgemeine Eigenschaften einer Punktstruktur (Kundenebene) im Eigenschaftenfenster.
    /// </summary>
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    public class PointStructureSurrogate
    {
        protected EMPointStructure m_struktur;

        static PointStructureSurrogate()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(PointStructureSurrogate));
        }

        public PointStructureSurrogate(EMPointStructure struktur) { m_struktur = struktur; }

        [CategoryRes(typeof(PropertyPages_Resources), "Bezeichnung")]
        [LTPropertyRes("Bezeichnung", Order = 10)]
        public string Caption
        {
            get { return m_struktur.Caption; }
            // Empty names are ignored, so the grid never clears the caption.
            set { if (!string.IsNullOrEmpty(value)) m_struktur.Caption = value; }
        }

        [CategoryRes(typeof(PropertyPages_Resources), "Bezeichnung")]
        [LTPropertyRes("EinStandort", Order = 11)]
        public string NameSingular
        {
            get { return m_struktur.GetEntityName(EntityNameArgs.Singular); }
            // As with Caption, empty input leaves the singular name unchanged.
            set { if (!string.IsNullOrEmpty(value)) m_struktur.SetEntityName(EntityNameArgs.Singular, value); }
        }

        [CategoryRes(typeof(PropertyPages_Resources), "Bezeichnung")]
        [LTPropertyRes("MehrereStandorte", Order = 12)]
        public string NamePlural
        {
            get { return m_struktur.GetEntityName(EntityNameArgs.Plural); }
            // Empty input leaves the plural name unchanged.
            set { if (!string.IsNullOrEmpty(value)) m_struktur.SetEntityName(EntityNameArgs.Plural, value); }
        }

        [CategoryRes(typeof(PropertyPages_Resources), "Struktur")]
        [LTPropertyRes("Koordinatensystem", Order = 20)]
        [ReadOnly(true)]
        public string ProjectionSettings
        {
            // Missing projection settings show as an empty field instead of causing a call on
            // null.
            get { return m_struktur.ProjectionSettings == null ? null : m_struktur.ProjectionSettings.ToString(); }
        }

        [CategoryRes(typeof(PropertyPages_Resources), "Struktur")]
        [LTPropertyRes("Aenderbar", Order = 21)]
        [ReadOnly(true)]
        public bool Aenderbar
        {
            // Inverts ReadOnly, so a read-only structure shows false here.
            get { return !m_struktur.ReadOnly; }
        }

        [CategoryRes(typeof(PropertyPages_Resources), "Statistik")]
        [LTPropertyRes("AnzahlStandorte", Order = 30)]
        [ReadOnly(true)]
        public uint AnzahlStandorte
        {
            // Counts the current elements on each read, so after the reload command the grid shows
            // the new number.
            get { return m_struktur.GetElementCount(); }
        }
    }
}
