/*
 * Parses an SLD document and lists its rules with readable caption paths. The constructor reads
 * the root element's version attribute and deserialises the text with the 1.0.0 model or, after
 * PatchSldXml resolves localized strings, with the 1.1.0 model. GetRules then walks named layers,
 * user styles, feature type styles and rules through the shared IStyledLayerDescriptor view, with
 * names and titles falling back to the enclosing level.
 */
using BriveVik.Maps.Layout.Styles.SLD.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Xml;

namespace BriveVik.Maps.Layout.Styles.SLD.Internal
{
    internal class SldRuleExplorer
    {
        /// <summary>
        /// The argument is parsed as XML. Any version other than 1.0.0 or 1.1.0, including a
        /// missing attribute, throws NotSupportedException. LayerCount adds user and named layers,
        /// while GetRules walks NamedLayers.
        /// </summary>
        public SldRuleExplorer(string jsonAsText)
        {
            TextRepresentation = jsonAsText;
            if (SLDVersion == "1.0.0")
            {
                var serializer = new XmlSerializer(typeof(SLD.Model100.Sld.StyledLayerDescriptor));
                var reader = new StringReader(TextRepresentation);
                var a = serializer.Deserialize(reader);
                if (a is SLD.Model100.Sld.StyledLayerDescriptor sld)
                {
                    SLD100 = sld;
                    this.LayerCount = (sld.UserLayer?.Count ?? 0) + (sld.NamedLayer?.Count ?? 0);
                }
            }
            else if (SLDVersion == "1.1.0")
            {
                var serializer = new XmlSerializer(typeof(SLD.Model110.Sld.StyledLayerDescriptor));
                string patched = PatchSldXml.Patch110(TextRepresentation);
                var reader = new StringReader(patched);
                var a = serializer.Deserialize(reader);

                if (a is SLD.Model110.Sld.StyledLayerDescriptor sld)
                {
                    SLD110 = sld;
                    this.LayerCount = (sld.UserLayer?.Count ?? 0) + (sld.NamedLayer?.Count ?? 0);
                }
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        public string TextRepresentation { get; private set; }

        public int LayerCount { get; private set; }

        private string _cachedVersion;

        /// <summary>
        /// Cached after the first read; stays null for empty text or a missing attribute, and is
        /// then looked up again on each access.
        /// </summary>
        public string SLDVersion
        {
            get
            {
                if (_cachedVersion == null && !string.IsNullOrEmpty(TextRepresentation))
                {
                    using (var sr = new StringReader(TextRepresentation))
                    {
                        using (var xmlReader = System.Xml.XmlReader.Create(sr))
                        {
                            if (xmlReader.MoveToContent() == XmlNodeType.Element)
                            {
                                _cachedVersion = xmlReader.GetAttribute("version");
                            }
                        }
                    }
                }
                return _cachedVersion;
            }
        }

        private SLD.Model100.Sld.StyledLayerDescriptor SLD100 { get; set; }
        private SLD.Model110.Sld.StyledLayerDescriptor SLD110 { get; set; }

        /// <summary>
        /// The 1.0.0 model wins when set; otherwise the 1.1.0 model, which is null if
        /// deserialisation gave another type.
        /// </summary>
        private IStyledLayerDescriptor StyledLayerDescriptor
        {
            get
            {
                if (SLD100 != null)
                {
                    return SLD100;
                }
                else
                {
                    return SLD110;
                }
            }
        }

        /// <summary>
        /// Skipping null or empty parts means absent titles leave no empty segment between slashes.
        /// </summary>
        private static void AddToPath(StringBuilder sb, string pathPart)
        {
            if (string.IsNullOrEmpty(pathPart))
            {
                return;
            }
            if (sb.Length > 0)
            {
                sb.Append('/');
            }
            sb.Append(pathPart);
        }

        internal class RuleWithPath
        {
            public IRule Rule { get; set; }

            public string OutermostCaption { get; set; }

            public string OutermostTitle { get; set; }

            public string CaptionPath { get; set; }

            public string LayerName { get; set; }
        }

        /// <summary>
        /// Lazy iterator, read only on enumeration. Example with includeLayerInPath: layer Roads,
        /// user style named Default without title, feature type style without name or title, and a
        /// rule titled Main give CaptionPath Roads/Default/Main; without the layer flag it is just
        /// Main.
        /// </summary>
        public IEnumerable<RuleWithPath> GetRules(bool includeLayerInPath)
        {
            if (StyledLayerDescriptor == null)
            {
                yield break;
            }

            foreach (var namedLayer in this.StyledLayerDescriptor.NamedLayers)
            {
                // Level 2: UserStyles
                foreach (var userStyle in namedLayer.UserStyles)
                {
                    var userStyleName = userStyle.Name ?? namedLayer.Name;
                    var userStyleCaption = userStyle.Title ?? userStyleName;

                    // Level 3: FeatureTypeStyles
                    foreach (var featureTypeStyle in userStyle.FeatureTypeStyles)
                    {
                        var featureTypeStyleName = featureTypeStyle.Name ?? userStyleName;
                        var featureTypeStyleCaption = featureTypeStyle.Title ?? featureTypeStyleName;
                        // Counter for untitled rules, restarted for each feature type style.
                        int nNamedRuleCnt = 0;

                        // Level 4: Rules
                        foreach (var rule in featureTypeStyle.Rules)
                        {
                            // ruleTitle falls back through rule name, feature type style title and
                            // name, user style name and layer name; the user style title is not
                            // consulted.
                            var ruleCaption = rule.Name ?? featureTypeStyleCaption;
                            var ruleTitle = rule.Title ?? ruleCaption;
                            StringBuilder sb = new StringBuilder();
                            if (includeLayerInPath)
                            {
                                AddToPath(sb, namedLayer.Name);
                                AddToPath(sb, userStyle.Title ?? userStyle.Name);
                                AddToPath(sb, featureTypeStyle.Title ?? featureTypeStyle.Name);
                            }
                            if (!string.IsNullOrEmpty(ruleTitle))
                            {
                                AddToPath(sb, ruleTitle);
                            }
                            else
                            {
                                // Reached only when that whole chain is null or empty; the
                                // resource text gets a running number, e.g. the second such rule
                                // gets 2.
                                AddToPath(sb, string.Format("{0} {1}", SLD_Internal_Resources.Darstellungsregel, ++nNamedRuleCnt));
                            }

                            // OutermostTitle switches to the layer name, or else the user style
                            // caption, when the layer is part of the path.
                            yield return new RuleWithPath
                            {
                                Rule = rule,
                                CaptionPath = sb.ToString(),
                                OutermostCaption = ruleTitle,
                                OutermostTitle = includeLayerInPath ? (namedLayer.Name ?? userStyleCaption) : ruleTitle,
                                LayerName = namedLayer.Name
                            };
                        }
                    }
                }
            }
        }
    }
}
