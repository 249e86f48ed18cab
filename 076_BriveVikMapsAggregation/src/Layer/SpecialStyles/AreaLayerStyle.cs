/*
 * Extends the fill-only area style with a hatch width and a hatch style for areas assigned to
 * several districts. The hatch properties appear in the property grid only while the layer sets
 * ShowHatchProperties. Changes raise changing and changed notifications. Copying passes all three
 * values, and XML stores only the width and the style.
 */
using System.ComponentModel;
using System.Xml;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Layout.Styles.Special;

namespace BriveVik.Maps.Aggregation.Layer.SpecialStyles
{
    /// <summary>
    /// Area style of the district layers: adds how areas assigned to several districts are hatched.
    /// </summary>
    public class AreaLayerStyle : FillTypeOnlyStyle
    {
        /// <summary>
        /// These defaults match the fallbacks in ReadXml, so a new style and a style read from XML
        /// without these attributes are the same.
        /// </summary>
        private float m_hatchWidth = 5.0f;
        private HatchStyle m_hatchStyle = HatchStyle.BackwardDiagonal;

        /// <summary>
        /// Set by the layer: the hatch properties matter only where districts can overlap.
        /// </summary>
        public bool ShowHatchProperties { get; set; }

        [CategoryDarstellungMehrfachzuordnung]
        [LTPropertyRes("Schraffurbreite", Order = 2, Condition = nameof(ShowHatchProperties))]
        public float HatchWidth
        {
            get { return m_hatchWidth; }
            set
            {
                // Assigning an equal value returns early, so it raises no notifications. The
                // changing notification comes before the field changes and the changed
                // notification after.
                if (m_hatchWidth == value)
                    return;
                RaisePropertyChanging();
                m_hatchWidth = value;
                RaisePropertyChanged();
            }
        }

        [CategoryDarstellungMehrfachzuordnung]
        [LTPropertyRes("Schraffurart", Order = 1, Condition = nameof(ShowHatchProperties))]
        [Editor(typeof(WideHatchStyleEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(ReadOnlyHatchStyleConverter))]
        public HatchStyle HatchStyle
        {
            get { return m_hatchStyle; }
            set
            {
                // Same no-op guard and notification order as HatchWidth.
                if (m_hatchStyle == value)
                    return;
                RaisePropertyChanging();
                m_hatchStyle = value;
                RaisePropertyChanged();
            }
        }

        protected override void CopyMembers(FillTypeOnlyStyle dst)
        {
            // The fields are set directly, bypassing the setters, so the destination raises no
            // change events. A destination of another style type keeps only the base members.
            var als = dst as AreaLayerStyle;
            if (als != null)
            {
                als.m_hatchWidth = m_hatchWidth;
                als.m_hatchStyle = m_hatchStyle;
                als.ShowHatchProperties = ShowHatchProperties;
            }
            base.CopyMembers(dst);
        }

        public override void ReadXml(XmlReader reader)
        {
            var r = new LTXmlReaderHelper(reader);
            // A missing attribute falls back to the default. For example, without HatchWidth the
            // width becomes 5.0.
            m_hatchWidth = r.GetAttribute(nameof(HatchWidth), 5.0f);
            // The style is stored as its integer value and cast back to the enum.
            m_hatchStyle = (HatchStyle)r.GetAttribute(nameof(HatchStyle), (int)HatchStyle.BackwardDiagonal);
            r.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            var w = new LTXmlWriterHelper(writer);
            // Written as plain attributes before the base class content, which is the order
            // ReadXml expects.
            w.WriteAttributeString(nameof(HatchWidth), m_hatchWidth);
            w.WriteAttributeString(nameof(HatchStyle), (int)m_hatchStyle);
            w.WriteBaseClass(base.WriteXml);
        }
    }
}
