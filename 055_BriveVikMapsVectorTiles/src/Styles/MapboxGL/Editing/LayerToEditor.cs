/*
 * Exposes one layer of a shared Mapbox GL style document to a property grid as typed, editable
 * properties. Each property reads and writes the JSON directly in the shared JObject through a
 * path that selects the layer by its id, so editors and clones over the same SharedJson see each
 * other's edits. Getters turn JSON values into brushes, colors, sizes and zoom levels, and return
 * a sentinel (null, Color.Empty, float.MinValue, float.MaxValue or 0) when a value is missing or
 * can't be parsed. The Condition attributes use those sentinels to show either the editable row or
 * a read-only row with the complex-expression text. Setters raise PropertyChanging before and
 * PropertyChanged after a write, while replacing the whole document raises StyleChanged instead.
 * Edit commands switch between the default and expert display modes, which decide whether the raw
 * JSON, filter and zoom rows appear.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml.Schema;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Graphics.TypeEditors;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.StyleSet;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Maps.Providers.OgcApi.ComponentModel;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Attributes;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.JSONStyle;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Editing.EditCommands;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON;

#nullable disable
namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Editing
{
    /// <summary>
    /// Ein Layer, umgewandelt so das der Editor ("Style-Tool") sie benutzen kann
    /// </summary>
    [DefaultResourceClass(typeof(Styles.MapboxGL.Editing.Editing_Resources))]
    [UnitProperty(nameof(Unit))]
    public class LayerToEditor
        : ILayerEditor, IEditCommands
    {
        #region Json-Properties
        /// <summary>
        /// Property names of the Mapbox GL layer JSON; VISIBLE and NONE are the two values written
        /// to layout.visibility.
        /// </summary>
        private const string ID = "id";
        private const string LAYERS = "layers";
        private const string PAINT = "paint";
        private const string FILTER = "filter";
        private const string LAYOUT = "layout";
        private const string FILL_COLOR = "fill-color";
        private const string FILL_OPACITY = "fill-opacity";
        private const string MINZOOM = "minzoom";
        private const string MAXZOOM = "maxzoom";
        private const string VISIBILITY = "visibility";
        private const string TYPE = "type";
        private const string LINE_COLOR = "line-color";
        private const string LINE_OPACITY = "line-opacity";
        private const string LINE_WIDTH = "line-width";
        private const string SOURCE_LAYER = "source-layer";
        private const string TEXT_FONT = "text-font";
        private const string TEXT_COLOR = "text-color";
        private const string TEXT_OPACITY = "text-opacity";
        private const string TEXT_SIZE = "text-size";
        private const string VISIBLE = "visible";
        private const string NONE = "none";
        #endregion
        /// <summary>
        /// Holder of the whole style document. JsonObject reads Shared on every access, so a
        /// document replaced through JsonAsText is seen by all later reads of every editor sharing
        /// this holder.
        /// </summary>
        private readonly SharedJson _shared;
        /// <summary>
        /// Runs once for the type, before its first use, and registers LayerToEditor with the
        /// property-spec description provider so that provider describes this type's properties.
        /// </summary>
        static LayerToEditor()
        {
            Common.PropertyGrid.LtPropertySpecTypeDescriptionProvider
                .Register(typeof(LayerToEditor));
        }
        /// <summary>
        /// The parsed layer. Only the kind checks (HasText, IsLine and the others) and DisplayType
        /// come from it; every editable value comes from the JSON.
        /// </summary>
        private readonly Layer _layer;
        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;
        public event EventHandler StyleChanged;
        /// <summary>
        /// The copy shares the same layer and the same SharedJson, so edits on either change the
        /// same document. It gets a new Guid, and PropertyDisplayMode and ServiceProvider start at
        /// their defaults.
        /// </summary>
        public object Clone()
        {
            return new LayerToEditor(_layer, Name, _shared);

        }
        /// <inheritdoc />
        public IServiceProvider ServiceProvider { get; set; }
        /// <summary>
        /// Beschreibt die optische Darstellung im PropertyGrid
        /// </summary>
        public enum PropertyDisplayModes
        {
            /// <summary>
            /// Standard-Darstellung die für die meisten Nutzer ausreicht. Und/Oder simplere Stylings möglich macht
            /// </summary>
            Default,
            /// <summary>
            /// Expertenmodus der im Json mehr Möglichkeiten zur Darstellung und Manipulation beinhaltet. Dies ist schwerer zu bedienen.
            /// </summary>
            Expert
        }
        /// <summary>
        /// Beschreibt die optische Darstellung im PropertyGrid
        /// </summary>
        public PropertyDisplayModes PropertyDisplayMode { get; set; }
        
        /// <summary>
        /// Condition for the raw JSON row, and part of the filter and zoom conditions.
        /// </summary>
        private bool ShowInExpertMode => PropertyDisplayMode == PropertyDisplayModes.Expert;
        [LTPropertyRes(nameof(Editing_Resources.Name))]
        [CategoryAllgemein]
        [ReadOnly(true)]
        public string Name { get; set; }
        /// <summary>
        /// Sizes are reported in pixels; the UnitProperty attribute on the class points at this
        /// property.
        /// </summary>
        public Units Unit => Units.Pixel;
        #region IStyle
        public JObject JsonObject => _shared.Shared;
        /// <summary>
        /// Created per instance, so a clone has a different Guid from its source.
        /// </summary>
        private readonly Guid _guid = Guid.NewGuid();
        public Guid Guid => _guid;
        /// <summary>
        /// The layer is edited in its Mapbox JSON; sizes there are pixels and are not scaled.
        /// </summary>
        public void Scale(float fakX, float fakY)
        {
        }
        /// <summary>
        /// The editor is a view on the shared style document and is not stored as XML.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }
        public void ReadXml(System.Xml.XmlReader reader)
        {
            // Both XML members throw, so any XML serialization of an editor fails with
            // NotSupportedException.
            throw new NotSupportedException();
        }
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// The layer's ID becomes both the display name and the id used to find the layer in the
        /// JSON.
        /// </summary>
        public LayerToEditor(Layer layer, SharedJson jsonObject) : this(layer, layer.ID, jsonObject)
        {
        }
        private LayerToEditor(Layer layer, string name, SharedJson jsonObject)
        {
            _layer = layer;
            Name = name;
            _shared = jsonObject;
            //Selects the layer in the dictionary layer -> array
            JsonPath = new object[] { LAYERS, new ValueTuple<string, string>(ID, name) };
            // Type is read once here from the layer's type field. The fill and line conditions use
            // this stored value, so a later change of type in the JSON does not update them.
            Type = JSONDataConverter.ToMapBoxStyleType(JSONDataConverter.ToJValueInvariantString(JsonObject.GetValue(JSONDataConverter.Append(JsonPath, TYPE))));
        }
      
        
        /// <summary>
        /// Whole style document as text. The setter replaces the shared document, affecting every
        /// editor on the same SharedJson, and raises StyleChanged rather than PropertyChanged;
        /// invalid JSON throws from JObject.Parse before anything changes.
        /// </summary>
        public string JsonAsText
        {
            get => JsonObject.ToString();
            set
            {
                _shared.Shared = JObject.Parse(value);
                RaiseStyleSet();
            }
        }
        #endregion
        #region object
        public override string ToString() => Name;
        #endregion
        #region Json-Methoden
        /// <summary>
        /// Path of this layer inside the style document: the layers array, then the entry whose id
        /// equals Name. Other paths append keys to it, e.g. layers, (id, name), paint, fill-color.
        /// </summary>
        private object[] JsonPath { get; }


        #endregion
        #region
        [LTPropertyRes(nameof(Editing_Resources.Layer))]
        [CategoryAllgemein]
        [ReadOnly(true)]
        public string SourceLayer => JsonObject.GetValue(JSONDataConverter.Append(JsonPath, SOURCE_LAYER))?.ToString();
        #endregion




        #region Typ
        [LTPropertyRes(nameof(Editing_Resources.StyleType))]
        [CategoryAllgemein]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(StyleTypeConverter))]
        [ReadOnly(true)]
        public StyleTypes DisplayType => Layer.ToDisplayType(_layer);

        public MapBoxStyleTypes Type { get; set; }
        #endregion

        [LTPropertyRes(nameof(Editing_Resources.StyleAsJson), Order = 0, Condition = nameof(ShowInExpertMode))]
        [CategoryLayoutJson]
        [Editor(typeof(MultilineTextEditor), typeof(LTTypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public string StyleAsJson
        {
            // Text of this layer's JSON object only, not of the whole document.
            get => (JsonObject.GetValue(JsonPath)).ToString();
            set
            {
                // Parsing happens before PropertyChanging, so invalid text throws without raising
                // events. The id is then forced back to Name because JsonPath finds the layer by
                // id; an edited id would make every later lookup miss this layer.
                JObject newJOb = JObject.Parse(value);
                newJOb[ID] = Name;
                RaisePropertyChanging();
                JsonObject.SetOrDeleteIfIsNullValue(newJOb, JsonPath);
                RaisePropertyChanged();
            }
        }
        #region Filter
        /// <summary>
        /// The filter row appears only in expert mode and only when the layer already has a filter,
        /// so no filter can be added from an empty row.
        /// </summary>
        bool ShowFilter => ShowInExpertMode && !string.IsNullOrEmpty(Filter);
        [LTPropertyRes(nameof(Editing_Resources.Filter), Order = 1, Condition = nameof(ShowFilter))]
        [CategoryConditions]
        [Editor(typeof(MultilineTextEditor), typeof(LTTypeEditor))]
        public string Filter
        {
            get => GetFilterInner();
            set
            {
                RaisePropertyChanging();
                // Empty or null text becomes null instead of being parsed, since JToken.Parse
                // rejects an empty string; any other text must be valid JSON, such as a filter
                // array.
                JsonObject.SetOrDeleteIfIsNullValue(string.IsNullOrEmpty(value) ? null : JToken.Parse(value), JsonPath.Append(FILTER));
                RaisePropertyChanged();
            }
        }

        private string GetFilterInner()
        {
            var source = JsonObject.GetValue(JsonPath.Append(FILTER)).ToJValueInvariantString();
            return source;
        }
        #endregion

        [LTPropertyRes("Sichtbar", Order = 2)]
        [CategoryConditions]
        [TypeConverter(typeof(BoolVisibleTypeConverter))]
        public bool IsVisible
        {
            // Only the literal value none counts as hidden; any other value reads as visible.
            get => JsonObject.GetValue(JsonPath.Append(LAYOUT, VISIBILITY)).ToJValueInvariantString() != NONE;
            set
            {
                // When the value is unchanged, nothing is written and no events fire.
                if (value != IsVisible)
                {
                    RaisePropertyChanging();
                    if (value)
                    {
                        JsonObject.SetOrDeleteIfIsNullValue(VISIBLE, JsonPath.Append(LAYOUT, VISIBILITY));
                    }
                    else
                    {
                        JsonObject.SetOrDeleteIfIsNullValue(NONE, JsonPath.Append(LAYOUT, VISIBILITY));
                    }
                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// A missing maxzoom reads as float.MaxValue, so the row is hidden unless the layer sets a
        /// limit and expert mode is on.
        /// </summary>
        private bool ShowMax() => MaxZoom != float.MaxValue && ShowInExpertMode;
        [LTPropertyRes("MaxZoom", Order = 5, Condition = nameof(ShowMax))]
        [CategoryConditions]
        [TypeConverter(typeof(ZoomlevelConverterF))]
        public float MaxZoom
        {
            get
            {
                var jT = JsonObject.GetValue(JsonPath.Append(MAXZOOM));
                // Parsed with the invariant culture, so a stored 14.5 reads as 14.5 even where the
                // UI culture uses a decimal comma.
                if (jT != null) return float.Parse(jT.ToJValueInvariantString(), CultureInfo.InvariantCulture);
                return float.MaxValue;
            }
            set
            {
                RaisePropertyChanging();
                JsonObject.SetOrDeleteIfIsNullValue(value, JsonPath.Append(MAXZOOM));
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Mirror of ShowMax, with float.MinValue standing for a missing minzoom.
        /// </summary>
        private bool ShowMin() => MinZoom != float.MinValue && ShowInExpertMode;
        [LTPropertyRes("MinZoom", Order = 6, Condition = nameof(ShowMin))]
        [CategoryConditions]
        [TypeConverter(typeof(ZoomlevelConverterF))]
        public float MinZoom
        {
            get
            {
                var jT = JsonObject.GetValue(JsonPath.Append(MINZOOM));
                if (jT != null) return float.Parse(jT.ToJValueInvariantString(), CultureInfo.InvariantCulture);
                return float.MinValue;
            }
            set
            {
                RaisePropertyChanging();
                JsonObject.SetOrDeleteIfIsNullValue(value, JsonPath.Append(MINZOOM));
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Writes null to each listed key under the given base within this layer, e.g.
        /// paint/fill-color and paint/fill-opacity. Also used for the line keys.
        /// </summary>
        void SetFillToNull(object @base, object[] fields)
        {
            fields.Foreach(path => JsonObject.SetOrDeleteIfIsNullValue(null, JsonPath.Append(@base, path)));
        }

        /// <summary>
        /// Clears fill color and opacity between one pair of change events. CallerMemberName fills
        /// in the calling method, so these events carry the name SetFillToNullInner rather than
        /// Fill.
        /// </summary>
        void SetFillToNullInner()
        {
            RaisePropertyChanging();
            SetFillToNull(PAINT, [FILL_COLOR, FILL_OPACITY]);
            RaisePropertyChanged();
        }

        /// <summary>
        /// Fill rows apply to fill, fill-extrusion and circle layers, judged by the stored Type.
        /// </summary>
        bool ShowFill() => Type == MapBoxStyleTypes.Fill || Type == MapBoxStyleTypes.FillExtrusion || Type == MapBoxStyleTypes.Circle;
        /// <summary>
        /// For those layer types exactly one fill row is shown: the brush editor when the getter
        /// can build a brush, otherwise the read-only error row.
        /// </summary>
        bool ShowFillAsBrush() => ShowFill() && Fill != null;
        bool ShowFillAsError() => ShowFill() && Fill == null;
        
        [TypeConverter(typeof(BrushRGBTypeConverter))]
        [LTPropertyRes(nameof(Editing_Resources.Fill), Order = 10, Condition = nameof(ShowFillAsBrush))]
        [CategoryLayout]
        [Editor(typeof(BrushEditor), typeof(LTTypeEditor))]
        [PropertyChangeActionNameRes(nameof(Editing_Resources.Fill))]
        public Brush Fill
        {
            get
            {
                // A missing fill-opacity is read as 1. If the opacity or the color can't be
                // parsed, for instance when it is an expression array, the getter returns null,
                // which switches the grid to FillError. A parsable color with no opacity gives a
                // SolidBrush of that color with the alpha for opacity 1.
                if(JSONDataConverter.TryParseOpacity(
                JsonObject.GetValue(JsonPath.Append(PAINT, FILL_OPACITY)).SetIfNull("1")
                .ToJValueInvariantString()
                , out var op))
                {
                    var x = JsonObject.GetValue(JsonPath.Append(PAINT, FILL_COLOR));
                  if(Converters.TryParseColor(JSONDataConverter.ToJValueInvariantString(x.SetIfNull("")), out Color color))
                    {
                        color = color.ToColorWithAlpha(op);
                        return new SolidBrush(color);
                    }
                }
                return null;
            }
            set
            {
                // A NonParsableBrush, a null brush and a transparent brush all clear both fill
                // keys instead of writing them.
                if (value is NonParsableBrush || value == null || value.IsTransparent())
                {
                    SetFillToNullInner();
                    return;
                }
                try
                {
                    RaisePropertyChanging();
                    // Item1 is written as the color and Item2 as the opacity. If the conversion
                    // throws ArgumentException, the keys are cleared after PropertyChanging was
                    // already raised for Fill.
                    var tup = value.ToJsonColorAndOpacity();
                    JsonObject.SetOrDeleteIfIsNullValue(tup.Item1, JsonPath.Append(PAINT, FILL_COLOR));
                    JsonObject.SetOrDeleteIfIsNullValue(tup.Item2, JsonPath.Append(PAINT, FILL_OPACITY));
                    RaisePropertyChanged();
                }
                catch (ArgumentException)
                {
                    SetFillToNullInner();
                }
            }
        }
       
        [TypeConverter(typeof(BrushRGBTypeConverter))]
        [LTPropertyRes(nameof(Editing_Resources.Fill), Order = 10, Condition = nameof(ShowFillAsError))]
        [CategoryLayout]
        public string FillError => Editing_Resources.ComplexExpression; 

        /// <summary>
        /// Clears line-color and line-opacity, with the same event naming as SetFillToNullInner.
        /// </summary>
        void SetPaintToNullInner()
        {
            RaisePropertyChanging();
            SetFillToNull(PAINT, [LINE_COLOR, LINE_OPACITY]);
            RaisePropertyChanged();
        }
        /// <summary>
        /// Circle layers show both the fill and the line rows.
        /// </summary>
        bool ShowLine() => Type == MapBoxStyleTypes.Line || Type == MapBoxStyleTypes.Circle;
        /// <summary>
        /// Color.Empty from the getter marks a line color that can't be parsed and selects the
        /// error row.
        /// </summary>
        bool ShowLineColorAsError() => ShowLine() && LineColor == Color.Empty;
        bool ShowLineColor() => ShowLine() && LineColor != Color.Empty;
        [LTPropertyRes("LineColor", Order = 3, Condition = nameof(ShowLineColor))]
        [CategoryLayout]
        [TypeConverter(typeof(ColorRGBTypeConverter))]
        [Editor(typeof(ColorAllowTransparencyDropDownEditor), typeof(LTTypeEditor))]
        [PropertyChangeActionNameRes("LineColor")]
        public Color LineColor
        {
            get
            {
                // Read like Fill: a missing opacity means 1, and an unparsable color or opacity
                // returns Color.Empty.
                if (JSONDataConverter.TryParseOpacity(
                                                JsonObject.GetValue(JsonPath.Append(PAINT, LINE_OPACITY)).SetIfNull("1")
                                                .ToJValueInvariantString()
                                                , out var op)
                    )
                {
                    var x = JsonObject.GetValue(JsonPath.Append(PAINT, LINE_COLOR));
                    string colorStr = JSONDataConverter.ToJValueInvariantString(x.SetIfNull(""));
                    if (Converters.TryParseColor(colorStr, out Color color))
                    {
                        color = color.ToColorWithAlpha(op);
                        return color;
                    }
                }
                return Color.Empty;
            }
            set
            {
                // Setting Color.Empty removes the line color and opacity instead of writing them.
                if (value == Color.Empty)
                {
                    SetPaintToNullInner();
                    return;
                }
                try
                {
                    RaisePropertyChanging();
                    // The color is wrapped in a zero-width Pen only to reuse the pen conversion;
                    // its width part is not written, Item1 is the color and Item2 the opacity.
                    var pen = new Pen(value, 0);
                    var obs = pen.ToJsonWidthColorAndOpacity();
                    JsonObject.SetOrDeleteIfIsNullValue(obs.Item2, JsonPath.Append(PAINT, LINE_OPACITY));
                    JsonObject.SetOrDeleteIfIsNullValue(obs.Item1, JsonPath.Append(PAINT, LINE_COLOR));
                    RaisePropertyChanged();
                }
                catch (ArgumentException)
                {
                    SetPaintToNullInner();
                }
            }
        }

        [LTPropertyRes("LineColor", Order = 3, Condition = nameof(ShowLineColorAsError))]
        [CategoryLayout]
        public string LineColorError => Editing_Resources.ComplexExpression;

        /// <summary>
        /// float.MinValue from the getter marks a width that can't be parsed.
        /// </summary>
        bool ShowLineWidthAsError() => ShowLine() && LineWidth == float.MinValue;

        bool ShowLineWidthDefault() => ShowLine() && LineWidth != float.MinValue;

        [LTPropertyRes(nameof(Editing_Resources.LineWidth), Order = 2, Condition = nameof(ShowLineWidthDefault))]
        [CategoryLayout]
        [TypeConverter(typeof(LineWidthConverter))]
        [Editor(typeof(LineWidthEditor),typeof(LTTypeEditor))]
        [PropertyChangeActionNameRes(nameof(Editing_Resources.LineWidth))]
        public float LineWidth
        {
            get
            {
                if (JSONDataConverter.TryParseFloat(
                               JsonObject.GetValue(JsonPath.Append(PAINT, LINE_WIDTH)).SetIfNull("1")
                               .ToJValueInvariantString()
                               , out var width)
                   )
                {
                 // A missing line-width is read as 1 before conversion to point size; an
                 // unparsable one, such as an expression, returns float.MinValue.
                 return Converter.ToPointSize(width);
                }
                return float.MinValue;
            }
            set
            {
                if (value == float.MinValue)
                {
                    SetPaintToNullInner();
                    return;
                }
                try
                {
                    RaisePropertyChanging();
                    // The width is converted back with FromPointSize and written as a JSON value.
                    var json = Converter.FromPointSize(value).ToJson();
                    JsonObject.SetOrDeleteIfIsNullValue(json, JsonPath.Append(PAINT, LINE_WIDTH));
                    RaisePropertyChanged();
                }
                catch (ArgumentException)
                {
                    SetPaintToNullInner();
                }
            }
        }

        [LTPropertyRes(nameof(Editing_Resources.LineWidth), Order = 2, Condition = nameof(ShowLineWidthAsError))]
        [CategoryLayout]
        public string LineWidthError => Editing_Resources.ComplexExpression;


        /// <summary>
        /// The font row appears only for text layers that have a text-font entry.
        /// </summary>
        bool ShowFont() => HasText && Font != null;
        [LTPropertyRes(nameof(Editing_Resources.Font), Order = 3, Condition = nameof(ShowFont))]
        [CategoryLayout]
        public string Font
        {
            get
            {
                // text-font is a list of names. Each entry is turned into text, passed through the
                // font-name substitution, and turned back into one display string by the same
                // helper.
                var fn = JsonObject.GetValue(JsonPath.Append(LAYOUT, TEXT_FONT))?.Select(s => s.ToString());
                if (fn == null) return null;
                var fns = ParseFontArray.FontNameSubstitution.GetSubstitutedFontName(fn);
                return ParseFontArray.FontNameSubstitution.ToString(fns);
            }
        }

        /// <summary>
        /// A FontSize of 0 selects the error row; a missing text-size is parsed as 0 before
        /// conversion.
        /// </summary>
        bool ShowFontSize() => HasText && FontSize != 0;
        bool ShowFontSizeError() => HasText && FontSize == 0;
        [LTPropertyRes("FontSize", Order = 4, Condition = nameof(ShowFontSize))]
        [CategoryLayout]
        [PropertyChangeActionNameRes("FontSize")]
        public float FontSize
        {
            get
            {
                // Unparsable values, such as expressions, return 0 as well.
                if (JSONDataConverter.TryParseFloat(
                    JsonObject.GetValue(JsonPath.Append(LAYOUT, TEXT_SIZE)).SetIfNull("0")
                    .ToJValueInvariantString()
                    , out var size))
                {
                    return Converter.ToPointSize(size);
                }
                return 0;
            }
            set
            {
                // Unlike LineWidth, this setter writes every value, with no empty case and no
                // ArgumentException handling.
                RaisePropertyChanging();
                JsonObject.SetOrDeleteIfIsNullValue(Converter.FromPointSize(value), JsonPath.Append(LAYOUT, TEXT_SIZE));
                RaisePropertyChanged();
            }
        }
        [LTPropertyRes("FontSize", Order = 4, Condition = nameof(ShowFontSizeError))]
        [CategoryLayout]
        public string FontSizeError => Editing_Resources.ComplexExpression;

        bool ShowFontColor()
        {
            // Color.Empty from the getter selects the error row instead of the color editor.
            if (HasText) return FontColor.IsEmpty == false;
            return false;
        }
        bool ShowFontColorError()
        {
            if (HasText) return FontColor.IsEmpty == true;
            return false;
        }
        [LTPropertyRes("FontColor", Order = 5, Condition = nameof(ShowFontColor))]
        [CategoryLayout]
        [TypeConverter(typeof(ColorRGBTypeConverter))]
        [Editor(typeof(ColorAllowTransparencyDropDownEditor), typeof(LTTypeEditor))]
        [PropertyChangeActionNameRes("FontColor")]
        public Color FontColor
        {
            get
            {
                // text-opacity and text-color are read from paint; a missing opacity means 1, and
                // an unparsable pair returns Color.Empty.
                if( JSONDataConverter.TryParseOpacity(
                                                JsonObject.GetValue(JsonPath.Append(PAINT, TEXT_OPACITY)).SetIfNull("1")
                                                .ToJValueInvariantString()
                                                , out var op)
                   )
                {
                    var x = JsonObject.GetValue(JsonPath.Append(PAINT, TEXT_COLOR));
                  if(  Converters.TryParseColor(JSONDataConverter.ToJValueInvariantString(x.SetIfNull(""))
                                , out Color color))
                    {
                        color = color.ToColorWithAlpha(op);
                        return color;
                    }
                }
               
                return Color.Empty;

            }
            set
            {
                RaisePropertyChanging();
                // Uses the same zero-width Pen conversion as LineColor, but has no Color.Empty
                // case and no exception handling.
                var pen = new Pen(value, 0);
                var obs = pen.ToJsonWidthColorAndOpacity();
                JsonObject.SetOrDeleteIfIsNullValue(obs.Item2, JsonPath.Append(PAINT, TEXT_OPACITY));
                JsonObject.SetOrDeleteIfIsNullValue(obs.Item1, JsonPath.Append(PAINT, TEXT_COLOR));
                RaisePropertyChanged();
            }
        }
        [LTPropertyRes("FontColor", Order = 5, Condition = nameof(ShowFontColorError))]
        [CategoryLayout]
        public string FontColorError => Editing_Resources.ComplexExpression;

        #region Helfer
        /// <summary>
        /// Hält den Namen der zuletzt geänderten Eigenschaft und den alten Wert
        /// </summary>
        public ValueTuple<string, object> LastChangingPropertyNameAndValue { get; set; }
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so a property setter needs no
        /// argument.
        /// </summary>
        void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName]string name="")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        void RaisePropertyChanging([System.Runtime.CompilerServices.CallerMemberName]string name="")
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(name));
        }
        /// <summary>
        /// Raised only when the whole document is replaced through JsonAsText.
        /// </summary>
        void RaiseStyleSet([System.Runtime.CompilerServices.CallerMemberName] string name = "")
        {
            StyleChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion
        #region Layer-Style ermitteln
        /// <summary>
        /// Layer kind checks come from the parsed Layer; HasText gates every font row.
        /// </summary>
        public bool HasText => _layer.IsText;
        public bool IsLine => _layer.IsLine;
        public bool IsArea => _layer.IsPolygon;
        public bool IsBackground => _layer.IsBackground;
        public bool IsSymbol => _layer.IsSymbol;
        #endregion
        #region IEditCommands
        CommandCollection IEditCommands.GetEditCommands(IServiceProvider context)
        {
            // Offers two commands, one per display mode. Each gets this editor as StyleSurrogate
            // together with the mode it selects, which decides the conditional rows the grid
            // shows.
            return [
                new SwitchPropertyEditModeCommand(Editing_Resources.Standardansicht, PropertyDisplayModes.Default){StyleSurrogate=this},
                new SwitchPropertyEditModeCommand(Editing_Resources.Expertenansicht, PropertyDisplayModes.Expert){StyleSurrogate=this}];
        }
        #endregion
    }
}
