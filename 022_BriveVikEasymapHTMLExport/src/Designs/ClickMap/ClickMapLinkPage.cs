/*
 * Edits one layer definition's link format through a single text box. The box is filled from the
 * definition each time the page is activated and written back when the page is applied. The
 * definition object passed in is changed directly and holds whatever was last applied.
 */
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.HTMLExport.Properties;

namespace BriveVik.Easymap.HTMLExport.Designs.ClickMap
{
    /// <summary>
    /// Wizard page of a click map layer: edits the link format (the layer definition's text
    /// format). The design's "LayerDefinitionSettingsCaption"/"...Description" replace the
    /// default caption and description when set.
    /// </summary>
    internal class ClickMapLinkPage : WizardPage
    {
        private readonly LayerDefinition m_LayerDefinition;
        private readonly Label m_Label;
        private readonly TextBox m_TextFormat;

        public ClickMapLinkPage(HTMLExportDesign design, LayerDefinition layerDefinition)
        {
            m_LayerDefinition = layerDefinition;

            // A null or empty caption or description from the design falls back to the resource
            // text.
            Caption = string.IsNullOrEmpty(design.LayerDefinitionSettingsCaption)
                ? Resources.LinkFormatCaption : design.LayerDefinitionSettingsCaption;
            Description = string.IsNullOrEmpty(design.LayerDefinitionSettingsDescription)
                ? Resources.LinkFormatDescription : design.LayerDefinitionSettingsDescription;

            m_Label = new Label();
            m_Label.AutoSize = true;
            m_Label.Location = new System.Drawing.Point(12, 15);
            m_Label.Text = Resources.LinkFormatLabel;

            m_TextFormat = new TextBox();
            m_TextFormat.Location = new System.Drawing.Point(12, 35);
            m_TextFormat.Width = 360;
            // Anchored on the right as well, the box widens with the page from its starting width
            // of 360 pixels.
            m_TextFormat.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;

            Controls.Add(m_Label);
            Controls.Add(m_TextFormat);

            CanFinish = true;
        }

        protected override void OnPageActivating()
        {
            m_TextFormat.Text = m_LayerDefinition.TextFormat ?? string.Empty;
            base.OnPageActivating();
        }

        protected override bool OnPageApply(ApplyReasons r)
        {
            // An empty box stores an empty format, for which ClickMap.BuildHref writes "#" instead
            // of a link.
            m_LayerDefinition.TextFormat = m_TextFormat.Text;
            return base.OnPageApply(r);
        }
    }
}
