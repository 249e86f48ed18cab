/*
 * Holds the graphics target, a draw style of the generic type, an optional template and a
 * visibility level for one draw call. Each value can be read and replaced through a property, and
 * GetUsedTemplate picks the template to use.
 */
namespace BriveVik.BrinoVik
{
    using BriveVik.Drawing;
    using BriveVik.BrinoVik.GeoStyles;
    using System;

    public class MGeoDrawArgs<StyleType>
    {
        private IGraphics m_pGraphics;
        private StyleType m_pDrawStyle;
        private MGeoTemplate m_pTemplate;
        private float m_visibilityLevel;

        public MGeoDrawArgs(IGraphics Graphics, StyleType ManagedDrawStyle, MGeoTemplate Template, float visibilityLevel)
        {
            // Arguments are stored without null checks, so a null template is a valid way to defer
            // to the geo's standard template.
            this.m_pGraphics = Graphics;
            this.m_pDrawStyle = ManagedDrawStyle;
            this.m_pTemplate = Template;
            this.m_visibilityLevel = visibilityLevel;
        }

        public MGeoTemplate GetUsedTemplate(MGeographie geo)
        {
            MGeoTemplate usedTemplate;
            MGeoTemplate template = this.m_pTemplate;
            // An explicit template wins; otherwise the geo's standard template is used, and when
            // both the template and geo are null the result is null.
            if (template != null)
            {
                usedTemplate = template;
            }
            else if (geo != null)
            {
                usedTemplate = geo.GetStandardTemplate();
            }
            else
            {
                usedTemplate = null;
            }
            GC.KeepAlive(this);
            return usedTemplate;
        }

        public IGraphics Graphics
        {
            get
            {
                return this.m_pGraphics;
            }
            set
            {
                this.m_pGraphics = value;
            }
        }

        public StyleType DrawStyle
        {
            get
            {
                return this.m_pDrawStyle;
            }
            set
            {
                this.m_pDrawStyle = value;
            }
        }

        public MGeoTemplate Template
        {
            get
            {
                return this.m_pTemplate;
            }
            set
            {
                this.m_pTemplate = value;
            }
        }

        public float VisibilityLevel
        {
            get
            {
                return this.m_visibilityLevel;
            }
            set
            {
                this.m_visibilityLevel = value;
            }
        }
    }
}
