/*
 * Supplies fallback styles for a layer that has none of its own. A static constructor builds one
 * half-transparent black area style and one black line style, and every generator shares these two
 * objects. Create also builds a text style and a point-symbol style whose sizes depend on the
 * layer extent and the feature count. GetStyles returns either the style for one requested type
 * or, for MaskAll, the styles of all four types joined in a fixed order. The shared Instance is
 * not built through Create, so it has no text or symbol style.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Drawing;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Layout.Styles.StyleSet
{
    public class DefaultStyleGenerator : IStyleGenerator
    {
        /// <summary>
        /// Built by the private constructor, so Textual and Punctiform stay null; text and symbol
        /// requests on it return empty lists.
        /// </summary>
        public static readonly DefaultStyleGenerator Instance = new DefaultStyleGenerator();

        /// <summary>
        /// TextRepresentation returns this constant, so every default generator has the same text
        /// form.
        /// </summary>
        public const string DefaultStyleGeneratorMarker = "DefaultStyleGeneratorMarker";

        private DefaultStyleGenerator()
        {
        }

        /// <summary>
        /// Runs once before the type is first used. It builds the two styles that Instance and
        /// every generator from Create return.
        /// </summary>
        static DefaultStyleGenerator()
        {
            var idleColor = Color.Black;

            // Alpha 128 out of 255 makes the fill black at about half opacity.
            Areal = new BasicArealStyle
            {
                Brush = new SolidBrush(Color.FromArgb(128, idleColor)),
                Name = Styles_Resources.Standardfüllung
            };

            Linear = new BasicLinearStyle
            {
                Pen = new Pen(idleColor, 0),
                Name = Styles_Resources.StandardLiniendarstellung
            };
        }

        /// <summary>
        /// Static, so all generators hand out the same objects; changing the pen or brush on one
        /// changes it for all of them.
        /// </summary>
        public static BasicLinearStyle Linear { get; }
        public static BasicArealStyle Areal { get; }

        /// <summary>
        /// Only Create sets this. On Instance it stays null, and the Text case then returns an
        /// empty list.
        /// </summary>
        public BasicTextualStyle2 Textual { get; private set; }

        public BasicPunctiformStyle Punctiform { get; private set; }

        /// <summary>
        /// Text height and symbol size are the extent divided by 10·√featureCount. For example, an
        /// extent 5000 wide and 2000 high with 100 features gives a divisor of 100, a font height
        /// of 20 and a symbol size of 50.
        /// </summary>
        public static DefaultStyleGenerator Create(RectangleF layerCoordinateExtent, int featureCount)
        {
            // A feature count of zero is treated as one so the divisor stays positive.
            float randomSteps = (float) Math.Sqrt(Math.Max(featureCount, 1));
            float randomDistance = 10 * randomSteps;

            // Height sets the font and width sets the symbol, with the same divisor, so a wide,
            // flat extent gives small text and large symbols.
            float fontHeight = layerCoordinateExtent.Height/randomDistance;
            float symbolSize = layerCoordinateExtent.Width/randomDistance;

            DefaultStyleGenerator result = new DefaultStyleGenerator();
            result.Textual = new BasicTextualStyle2()
            {
                Font = new Font("Arial", fontHeight, GraphicsUnit.World),
                Brush = Brushes.Black,
                Unit = Units.Graphics
            };

            result.Punctiform = new BasicPunctiformStyle()
            {
                TransparentImage = new TransparentImage()
                {
                    ColorizeMode = ColorizeMode.Multiply,
                    EmbedPicture = true,
                    FileName = "Vektor-Tile-Default-Image"
                },
                Name = Styles_Resources.StandardPunktstil,
                Brush = new SolidBrush(Color.Black),
                Size = symbolSize
            };

            // Stores TransparentImage.DefaultImage in the global cache under the symbol's
            // FileName, so that name is the cache key. Every call to Create stores it again.
            GlobalImageCache.PutImage(result.Punctiform.TransparentImage.FileName, TransparentImage.DefaultImage);

            return result;
        }

        public string ID { get; }

        public string TextRepresentation => DefaultStyleGeneratorMarker;

        public IEnumerable<IStyle> GetStyles(StyleSelectorArgs args)
        {
            // MaskAll goes to the overload that collects every type. Any other filter value goes
            // to the single-type switch.
            if (args.StyleTypeFilter == StyleTypes.MaskAll)
            {
                return InternalGetStyles(args.LayerName, args.ScriptingContext);
            }
            else
            {
                return InternalGetStyles(args.LayerName, args.StyleTypeFilter, args.ScriptingContext);
            }
        }

        private IEnumerable<IStyle> InternalGetStyles(string layerName, StyleTypes type,
                                                      IStyleGeneratorScriptingContext scriptingContext)
        {
            switch (type)
            {
                // None returns null rather than an empty list, so a caller that asks for one type
                // must check for null.
                case StyleTypes.None:
                    return null;

                case StyleTypes.Text:
                    if (Textual == null)
                        return new List<IStyle>();
                    return new List<IStyle>() {Textual};

                case StyleTypes.Areal:
                    return new List<IStyle>() {Areal};

                case StyleTypes.Line:
                    return new List<IStyle>() {Linear};

                case StyleTypes.Symbol:
                    if (Punctiform == null)
                        return new List<IStyle>();
                    return new List<IStyle>() {Punctiform};

                default:
                    // Any value that has no case above, including combined values other than
                    // MaskAll, throws here.
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Joins the styles in the order Areal, Line, Symbol, Text. Instance yields [Areal,
        /// Linear], and a generator from Create yields four styles. None is left out, so no null
        /// reaches AddRange.
        /// </summary>
        private IEnumerable<IStyle> InternalGetStyles(string layerName, IStyleGeneratorScriptingContext scriptingContext)
        {
            StyleTypes[] allTypes =
            {
                StyleTypes.Areal,
                StyleTypes.Line,
                StyleTypes.Symbol,
                StyleTypes.Text
            };

            return allTypes.Aggregate(new List<IStyle>(),
                                      (result, type) =>
                                      {
                                          // Each step copies the list built so far before
                                          // appending, so the seed list and earlier results stay
                                          // unchanged.
                                          List<IStyle> internalResult = new List<IStyle>(result);
                                          internalResult.AddRange(InternalGetStyles(layerName, type, scriptingContext));

                                          return internalResult;
                                      }
                                );
        }
    }
}
