using System;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Drawing;

namespace BriveVik.Easymap.HTMLExport.Designs.ClickMap
{
    /// <summary>
    /// Design that turns the exported map image into an image map: every element of an
    /// interactive layer becomes a clickable area whose link is the layer definition's text
    /// format with its tags (for example "[Key]/index.htm") replaced for that element.
    /// </summary>
    public class ClickMap : HTMLExportDesign
    {
        public ClickMap()
        {
        }

        public override LayerDefinition CreateLayerDefinition()
        {
            return new ClickMapLayerDefinition(this);
        }

        public override WizardPage[] GetLayerDefinitionPages(LayerDefinition layerDefinition)
        {
            return new WizardPage[] { new ClickMapLinkPage(this, layerDefinition) };
        }

        /// <summary>
        /// The link of an area; a definition without text format gets no link ("#").
        /// </summary>
        protected override string BuildHref(LayerDefinition ldef, object key, PointF[] coords)
        {
            if (string.IsNullOrEmpty(ldef.TextFormat))
                return "#";

            return ldef.ReplaceTags(ldef.TextFormat, key);
        }

        /// <summary>
        /// "_blank" opens the link in a new window when the design asks for it.
        /// </summary>
        protected override string BuildTarget(LayerDefinition ldef, object key, PointF[] coords)
        {
            return ShowInNewWindow ? "_blank" : "_self";
        }

        protected override string BuildOnClick(LayerDefinition ldef, object key, PointF[] coords)
        {
            return string.Empty;
        }

        protected override string BuildMouseEnter(LayerDefinition ldef, object key, PointF[] coords)
        {
            return string.Empty;
        }

        protected override string BuildMouseLeave(LayerDefinition ldef, object key, PointF[] coords)
        {
            return string.Empty;
        }
    }
}
