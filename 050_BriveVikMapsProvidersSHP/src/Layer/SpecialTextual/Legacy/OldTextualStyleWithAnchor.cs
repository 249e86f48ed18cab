/*
 * Reads an obsolete textual style that stores a labelling anchor alongside the base textual style
 * settings. It applies that anchor as the vertical and horizontal label alignment of
 * StyleGeneratorDefaults; writing is not supported.
 */
using System.Diagnostics;
using System.Xml;

using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Common.Graphics.Labelling;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.StyleSet;

#pragma warning disable 618 // is obsolete -> we do not care

namespace BriveVik.Maps.Providers.SHP.Layer.SpecialTextual.Legacy
{
    [System.Obsolete]
	internal class OldTextualStyleWithAnchor 
		: BriveVik.Maps.Layout.Styles.BasicTextualStyle
        , ICanApplyToStyleGeneratorDefaults
	{
        /// <summary>
        /// Gibt an, an welcher Stelle bzgl. der generierten Boundaries
        /// gezeichnet wird, Standard ist AnchorStyles.Bottom
        /// </summary>
        private AnchorStyles LabellingAnchor { get; set; } = AnchorStyles.Bottom;

		public override void ReadXml(XmlReader reader)
		{
	        Debug.Assert(reader.NodeType == XmlNodeType.Element);
            var helper = new LTXmlReaderHelper(reader);
            this.LabellingAnchor = helper.GetEnumValue<AnchorStyles>("LabellingAnchor");
            helper.ReadElements(base.ReadXml);
		}

		public override void WriteXml(XmlWriter writer)
		{
		    throw new System.NotSupportedException();
		}

        public void Apply(StyleGeneratorDefaults styleGeneratorDefaults, double coordinatesPerMeter)
        {
            // Both alignments come from the same anchor through LabellingHelper, so one
            // AnchorStyles value fixes the label's position in both directions.
            styleGeneratorDefaults.LabelVAlign = LabellingHelper.GetVerticalAlignment(this.LabellingAnchor);
            styleGeneratorDefaults.LabelHAlign = LabellingHelper.GetHorizontalAlignment(this.LabellingAnchor);
        }
    }
}
#pragma warning restore 618
