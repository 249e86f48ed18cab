/*
 * Builds a style generator from SLD text. SldRuleExplorer reads the rules, and Converter turns
 * each rule into style templates filtered by style type. The templates are then wrapped, together
 * with the explorer's layer count, in a TemplateStyleGenerator.
 */
using BriveVik.Maps.Layout.Styles.SLD.Internal;
using BriveVik.Maps.Layout.Styles.StyleSet;
using System.Collections.Generic;
using StyleTemplates = BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates;

namespace BriveVik.Maps.Layout.Styles.SLD
{
    public class SldStyleGeneratorFactory
    {
        /// <summary>
        /// Each rule is converted with its localized caption and layer name. One rule may yield any
        /// number of templates, and the templates keep the order in which the explorer returns the
        /// rules.
        /// </summary>
        public static IStyleGenerator CreateFromSld(string sldDefinition, StyleTypes styleTypeFilter)
        {
            var searchRule = new SldRuleExplorer(sldDefinition);
            var converter = new Converter();
            var styleTemplates = new List<StyleTemplates.IStyleTemplate>();

            var layerCount = searchRule.LayerCount;

            foreach (var r in searchRule.GetRules(false))
                foreach (var t in converter.ToStyleTemplate(r.Rule, Converter.GetLocalizedCaption(r.CaptionPath), r.LayerName, styleTypeFilter))
                    styleTemplates.Add(t);

            return new TemplateStyleGenerator(styleTemplates, layerCount);
        }

        public static IStyleGenerator CreateFromSld(string sldDefinition)
        {
            return CreateFromSld(sldDefinition, StyleTypes.MaskAll);
        }
    }
}
