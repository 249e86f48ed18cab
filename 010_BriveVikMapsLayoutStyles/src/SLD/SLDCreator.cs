/*
 * Turns a sequence of style templates into an SLD XML string. ToSld builds an object model through
 * BuildXmlModel, which binds a scripting context, turns each template into one rule through
 * ToRules, and unbinds the context afterwards. The model is then serialized with se, sld and ogc
 * prefixes. Colour, opacity, width and font values must evaluate to constants against the SLD test
 * context, because the FromScripting helpers throw when they do not. Only filter expressions are
 * translated into OGC predicates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Data.Common.Scripting;
using BriveVik.Maps.Layout.LabelPlacement;
using BriveVik.Maps.Layout.Styles.SLD.Common;
using BriveVik.Maps.Layout.Styles.SLD.Internal;
using BriveVik.Maps.Layout.Styles.SLD.Model110.Se;
using BriveVik.Maps.Layout.Styles.SLD.Model110.Sld;
using BriveVik.Maps.Layout.Styles.SLD.Scripting;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel;

namespace BriveVik.Maps.Layout.Styles.SLD
{
    /// <summary>
    /// Holds the templates, the scripting context provider and the names given to the generated
    /// UserStyle and FeatureTypeStyle; set those names and LineWidth0MeansHairline before calling
    /// ToSld.
    /// </summary>
    public class SldCreator
    {
        /// <summary>
        /// When true, an area border or line stroke width that evaluates to exactly 0 is written as
        /// 0.001 instead; font sizes ignore this setting.
        /// </summary>
        public bool LineWidth0MeansHairline { get; set; } = true;

        /// <summary>
        /// Both arguments are required. The template sequence is stored as given and is enumerated
        /// only when ToSld runs.
        /// </summary>
        public SldCreator(IEnumerable<IStyleTemplate> styleTemplates, IScriptingContextProvider scriptingContextProvider)
        {
            if (styleTemplates == null)
                throw new ArgumentNullException(nameof(styleTemplates));

            if (scriptingContextProvider == null)
                throw new ArgumentNullException(nameof(scriptingContextProvider));

            StyleTemplates = styleTemplates;
            ScriptingContextProvider = scriptingContextProvider;
        }

        public IEnumerable<IStyleTemplate> StyleTemplates { get; private set; }
        public IScriptingContextProvider ScriptingContextProvider { get; private set; }
        public string UserStyleName { get; set; }
        public string FeatureTypeStyleName { get; set; }

        /// <summary>
        /// Serializes through a StringWriter, whose encoding is UTF-16, so the XML declaration in
        /// the returned string names utf-16. Any conversion exception from BuildXmlModel passes
        /// through unchanged.
        /// </summary>
        public string ToSld()
        {
            var styledLayerDescriptor = BuildXmlModel();
            var namespaces = new XmlSerializerNamespaces();
            // Registering these prefixes makes the output use se:, sld: and ogc: rather than
            // prefixes chosen by the serializer.
            namespaces.Add("se", "http://www.opengis.net/se");
            namespaces.Add("sld", "http://www.opengis.net/sld");
            namespaces.Add("ogc", "http://www.opengis.net/ogc");
            var serializer = new XmlSerializer(typeof(StyledLayerDescriptor));
            var stringwriter = new StringWriter();
            serializer.Serialize(stringwriter, styledLayerDescriptor, namespaces);
            stringwriter.Flush();
            string sld = stringwriter.ToString();
            return sld;
        }

        /// <summary>
        /// Evaluates against the SLD test scripting context. Any exception yields false with the
        /// default of T, so an expression that cannot be reduced to a constant is detected by the
        /// failure.
        /// </summary>
        internal static bool TryConvertToConstant<T>(ScriptingExpression<T> scriptingExpression, out T tConstant)
        {
            try
            {
                tConstant = scriptingExpression.Eval(Converter.GetSldTestScriptingContext());
                return true;
            }
            catch
            {
                tConstant = default(T);
                return false;
            }
        }

        /// <summary>
        /// XmlConvert writes numbers independently of culture, so 0.5 stays "0.5" where a
        /// comma-decimal culture's ToString would give "0,5". Other types fall back to ToString,
        /// and a null constant gives null.
        /// </summary>
        private static string FormatForXml<T>(T tConstant)
        {
            if (typeof(T) == typeof(double))
                return XmlConvert.ToString((double)(object)tConstant);

            if (typeof(T) == typeof(int))
                return XmlConvert.ToString((int)(object)tConstant);

            return tConstant?.ToString();
        }

        /// <summary>
        /// Builds the named SVG parameter from the constant value of the expression. Only the
        /// Expression text is copied into a fresh object before evaluation. If evaluation fails, it
        /// throws NotImplementedException, which aborts the whole conversion.
        /// </summary>
        private static SvgParameterType FromScriptingExpression<T>(ScriptingExpression<T> scriptingExpression, string cssParameterName)
        {
            T tConstant;
            var scriptingExpressionTemp = new ScriptingExpression<T>()
            {
                Expression = scriptingExpression.Expression,
            };
            if (TryConvertToConstant(scriptingExpressionTemp, out tConstant))
                return new SvgParameterType()
                {
                    Text = new string[] { FormatForXml(tConstant), },
                    Name = cssParameterName,
                };

            throw new NotImplementedException("Ausdrücke sind nicht unterstützt");
        }

        /// <summary>
        /// Rewrites the opacity expression with AppendAlphaToSldOpacity before evaluating it, so
        /// the emitted value is the result of that rewrite rather than the raw template value.
        /// </summary>
        private static SvgParameterType FromScriptingOpacityExpression(ScriptingExpression<double> scriptingExpression, string cssParameterName)
        {
            var scriptingExpressionTemp = new ScriptingExpression<double>()
            {
                Expression = scriptingExpression.Expression.AppendAlphaToSldOpacity(),
            };
            return FromScriptingExpression(scriptingExpressionTemp, cssParameterName);
        }

        /// <summary>
        /// The hairline check evaluates the original expression, before unit reconversion. A
        /// constant 0 becomes 0.001 with no reconversion applied, while any other value, for
        /// example 2, is emitted only after AppendSldUnitReconversion for sldUnit.
        /// </summary>
        private static SvgParameterType FromScriptingWidthValueExpression(ScriptingExpression<double> scriptingExpression, SLDUnits sldUnit, string cssParameterName, bool value0MeansHairline)
        {
            double d;
            if (value0MeansHairline && TryConvertToConstant(scriptingExpression, out d))
                if (d == 0)
                    return FromScriptingExpression(new ScriptingExpression<double>(0.001), cssParameterName);

            var scriptingExpressionTemp = new ScriptingExpression<double>()
            {
                Expression = scriptingExpression.Expression.AppendSldUnitReconversion(sldUnit),
            };

            return FromScriptingExpression(scriptingExpressionTemp, cssParameterName);
        }

        /// <summary>
        /// Applies the same reconversion as the overload above but has no hairline case, and wraps
        /// the result as a ParameterValueType for the halo radius and line placement distances. The
        /// text comes from the evaluated constant, and the expression part is copied from the
        /// intermediate SVG parameter.
        /// </summary>
        private static ParameterValueType FromScriptingWidthValueExpression(ScriptingExpression<double> scriptingExpression, SLDUnits sldUnit)
        {
            var scriptingExpressionTemp = new ScriptingExpression<double>()
            {
                Expression = scriptingExpression.Expression.AppendSldUnitReconversion(sldUnit),
            };

            var svgParameter = FromScriptingExpression(scriptingExpressionTemp, "stroke-width");
            var parameterValue = new ParameterValueType()
            {
                Text = svgParameter.Text,
            };

            ((IUnionValueOrExpression)parameterValue).SetExpression(svgParameter.Expression);
            return parameterValue;
        }

        /// <summary>
        /// Yields exactly one rule per template as an iterator, so its body runs only while
        /// BuildXmlModel enumerates it inside the try block where the context is bound. Templates
        /// that are not area, line or text templates yield a rule with a name, scales and a filter
        /// but no symbolizer.
        /// </summary>
        private IEnumerable<RuleType> ToRules(IStyleTemplate styleTemplate, IScriptingContext scriptingContext)
        {
            // The ToString name is the fallback for templates that are not BaseStyleTemplate; a
            // null template gives a null name and, further down, a rule with no symbolizer.
            var ruleType = new RuleType
            {
                Name = styleTemplate?.ToString()
            };

            // Stays Undefined for templates without a unit. Converter maps it to the SLD unit used
            // for every width reconversion and for the uom below.
            Units unit = Units.Undefined;

            if (styleTemplate is BaseStyleTemplate baseStyleTemplate)
            {
                ruleType.Name = baseStyleTemplate.Name;
                unit = baseStyleTemplate.Unit;

                // A minimum of 0 and a maximum of int.MaxValue mean unbounded and leave the
                // denominators unspecified. For example, min 0 and max 50000 emit only
                // MaxScaleDenominator 50000.
                if (baseStyleTemplate.ScaleDenominatorMin > 0)
                {
                    ruleType.MinScaleDenominator = (double)baseStyleTemplate.ScaleDenominatorMin;
                    ruleType.MinScaleDenominatorSpecified = true;
                }

                if (baseStyleTemplate.ScaleDenominatorMax < int.MaxValue)
                {
                    ruleType.MaxScaleDenominator = (double)baseStyleTemplate.ScaleDenominatorMax;
                    ruleType.MaxScaleDenominatorSpecified = true;
                }

                if (!string.IsNullOrWhiteSpace(baseStyleTemplate.FilterExpressionObject.Expression))
                {
                    // Parses with the bound scripting context. A null result means the expression
                    // has no SLD form, and the whole conversion is aborted.
                    var filterOgcUnifiedOpType = OgcExpressionParser.ToOGCPredicate(scriptingContext, baseStyleTemplate.FilterExpressionObject.Expression);
                    if (filterOgcUnifiedOpType == null)
                        throw new NotImplementedException($"Der Filterausdruck {baseStyleTemplate.FilterExpressionObject.Expression} kann nicht in das SLD-Format umgesetzt werden.");

                    var filterType = new Model110.Ogc.FilterType();

                    // A comparison operator takes precedence over a logic operator; if the parser
                    // filled neither, the rule gets a FilterType with neither set.
                    if (filterOgcUnifiedOpType.OgcComparisonOp != null)
                        filterType.ComparisonOps = filterOgcUnifiedOpType.OgcComparisonOp;
                    else if (filterOgcUnifiedOpType.OgcLogicOp != null)
                        filterType.LogicOps = filterOgcUnifiedOpType.OgcLogicOp;

                    ruleType.Filter = filterType;
                }
            }

            var sldUnit = Converter.GetSldStyleUnit(unit);
            string uom = Converter.SLDUnitsToUom(sldUnit);

            if (styleTemplate is AreaStyleTemplate areaStyleTemplate)
            {
                var polygonSymbolizeType = new PolygonSymbolizerType();

                polygonSymbolizeType.Fill = new FillType();

                polygonSymbolizeType.Fill.SvgParameter.Add(FromScriptingExpression(areaStyleTemplate.FillColorExpressionObject, "fill"));
                polygonSymbolizeType.Fill.SvgParameter.Add(FromScriptingOpacityExpression(areaStyleTemplate.FillOpacityExpressionObject, "fill-opacity"));

                polygonSymbolizeType.Stroke = new StrokeType();
                // Only the border width gets hairline handling; colour and opacity are evaluated
                // as plain constants.
                polygonSymbolizeType.Stroke.SvgParameter.Add(FromScriptingWidthValueExpression(areaStyleTemplate.BorderStyle.StrokeWidthExpressionObject, sldUnit, "stroke-width", LineWidth0MeansHairline));
                polygonSymbolizeType.Stroke.SvgParameter.Add(FromScriptingExpression(areaStyleTemplate.BorderStyle.StrokeColorExpressionObject, "stroke"));
                polygonSymbolizeType.Stroke.SvgParameter.Add(FromScriptingOpacityExpression(areaStyleTemplate.BorderStyle.StrokeOpacityExpressionObject, "stroke-opacity"));

                ruleType.Symbolizer.Add(polygonSymbolizeType);
            }
            else if (styleTemplate is LineStyleTemplate lineStyleTemplate)
            {
                LineSymbolizerType lineSymbolizerType = new LineSymbolizerType();

                lineSymbolizerType.Stroke = new StrokeType();
                lineSymbolizerType.Stroke = new StrokeType();
                // Same stroke parameters as the area border: width with hairline handling, then
                // colour, then opacity.
                lineSymbolizerType.Stroke.SvgParameter.Add(FromScriptingWidthValueExpression(lineStyleTemplate.StrokeWidthExpressionObject, sldUnit, "stroke-width", LineWidth0MeansHairline));
                lineSymbolizerType.Stroke.SvgParameter.Add(FromScriptingExpression(lineStyleTemplate.StrokeColorExpressionObject, "stroke"));
                lineSymbolizerType.Stroke.SvgParameter.Add(FromScriptingOpacityExpression(lineStyleTemplate.StrokeOpacityExpressionObject, "stroke-opacity"));

                ruleType.Symbolizer.Add(lineSymbolizerType);
            }
            else if (styleTemplate is TextStyleTemplate textStyleTemplate)
            {
                var textSymbolizer = new TextSymbolizerType();

                textSymbolizer.Font.Add(FromScriptingExpression(textStyleTemplate.FontNameExpressionObject, "font-family"));
                // Font size passes false, so a size of 0 is reconverted and emitted as evaluated
                // instead of becoming 0.001.
                textSymbolizer.Font.Add(FromScriptingWidthValueExpression(textStyleTemplate.FontSizeExpressionObject, sldUnit, "font-size", false));

                // A single font style expression feeds two parameters: AppendToSldFontStyle and
                // AppendToSldFontWeight each derive their own value from it.
                var scriptingExpressionTemp = new ScriptingExpression<string>()
                {
                    Expression = textStyleTemplate.FontStyleExpressionObject.Expression.AppendToSldFontStyle(),
                };
                textSymbolizer.Font.Add(FromScriptingExpression(scriptingExpressionTemp, "font-style"));

                scriptingExpressionTemp = new ScriptingExpression<string>()
                {
                    Expression = textStyleTemplate.FontStyleExpressionObject.Expression.AppendToSldFontWeight(),
                };
                textSymbolizer.Font.Add(FromScriptingExpression(scriptingExpressionTemp, "font-weight"));

                textSymbolizer.Fill = new FillType();
                textSymbolizer.Fill.SvgParameter.Add(FromScriptingExpression(textStyleTemplate.FontColorExpressionObject, "fill"));
                textSymbolizer.Fill.SvgParameter.Add(FromScriptingOpacityExpression(textStyleTemplate.FontOpacityExpressionObject, "fill-opacity"));

                // The test compares expression text, so only the exact text "0.0" suppresses the
                // halo. Any other text produces a halo whose radius is reconverted to the SLD
                // unit.
                if (textStyleTemplate.HaloWidthExpressionObject.Expression != "0.0")
                {
                    HaloType haloType = new HaloType();

                    haloType.Fill = new FillType();
                    haloType.Fill.SvgParameter.Add(FromScriptingExpression(textStyleTemplate.HaloColorExpressionObject, "fill"));
                    haloType.Fill.SvgParameter.Add(FromScriptingOpacityExpression(textStyleTemplate.HaloOpacityExpressionObject, "fill-opacity"));

                    haloType.Radius = FromScriptingWidthValueExpression(textStyleTemplate.HaloWidthExpressionObject, sldUnit);

                    textSymbolizer.Halo = haloType;
                }


                // Without tagged text content, no Label is set. Otherwise the content is passed
                // through InternalToExternal and stored as the label text.
                if (!string.IsNullOrEmpty(textStyleTemplate.TaggedTextContentExpression))
                {
                    var sldExpression = textStyleTemplate.TaggedTextContentExpression.InternalToExternal();
                    textSymbolizer.Label = new ParameterValueType()
                    {
                        Text = new string[] { sldExpression }
                    };
                }

                // Only FollowLine placement is exported; other placement locations leave
                // LabelPlacement unset. Gap, initial gap and perpendicular offset are reconverted
                // like widths, and a followLine vendor option with the value "true" is added.
                if (textStyleTemplate.LinearLabelPlacementOptions != null)
                {
                    if (textStyleTemplate.LinearLabelPlacementOptions.AutoPlacementLocation == AutoPlacementLocations.FollowLine)
                    {
                        textSymbolizer.LabelPlacement = new Model110.Se.LabelPlacementType();

                        var linePlacement = new LinePlacementType();
                        linePlacement.Gap = FromScriptingWidthValueExpression(textStyleTemplate.LinearLabelPlacementOptions.GapExpressionObject, sldUnit);
                        linePlacement.InitialGap = FromScriptingWidthValueExpression(textStyleTemplate.LinearLabelPlacementOptions.InitialGapExpressionObject, sldUnit);
                        linePlacement.PerpendicularOffset = FromScriptingWidthValueExpression(textStyleTemplate.LinearLabelPlacementOptions.PerpendicularOffsetExpressionObject, sldUnit);

                        textSymbolizer.LabelPlacement.LinePlacement = linePlacement;

                        textSymbolizer.VendorOptions.Add(new VendorOption()
                        {
                            Name = "followLine",
                            Value = XmlConvert.ToString(true),
                        });
                    }
                }


                ruleType.Symbolizer.Add(textSymbolizer);
            }

            // Stamps the unit of measure on every symbolizer of this rule; a null uom leaves Uom
            // untouched.
            if (uom != null)
                ruleType.Symbolizer.Foreach(_s => _s.Uom = uom);

            yield return ruleType;
        }

        /// <summary>
        /// Builds a single named layer that holds one user style and one feature type style. The
        /// rules of all templates are added to it in template order.
        /// </summary>
        private StyledLayerDescriptor BuildXmlModel()
        {
            var sld = new StyledLayerDescriptor();

            var namedLayer = new NamedLayer();
            sld.NamedLayer.Add(namedLayer);

            var userStyle = new UserStyle
            {
                Name = UserStyleName,
            };

            namedLayer.UserStyle.Add(userStyle);


            var featureTypleStyle = new FeatureTypeStyleType
            {
                Name = FeatureTypeStyleName,
            };

            userStyle.FeatureTypeStyle.Add(featureTypleStyle);

            // The context is bound for filter parsing across all templates. If any conversion
            // throws, the context is still unbound before the exception propagates.
            var scriptingContext = ScriptingContextProvider.BindScriptingContext();

            try
            {
                foreach (var styleTemplate in StyleTemplates)
                {
                    foreach (var ruleType in ToRules(styleTemplate, scriptingContext))
                        featureTypleStyle.Rule.Add(ruleType);
                }
            }
            finally
            {
                ScriptingContextProvider.UnbindScriptingContext(scriptingContext);
            }

            return sld;
        }
    }
}
