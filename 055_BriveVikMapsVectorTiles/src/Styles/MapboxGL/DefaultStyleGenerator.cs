/*
 * Supplies fallback styles for vector tile layers that have no style of their own. Areal and
 * Linear are static black defaults, built once in the static constructor and shared by every
 * generator. Text and point styles exist only on instances made by Create, which sizes them from
 * the layer's extent and feature count. GetStyles returns the style for the requested type, and
 * sends All requests to the overload that takes only the layer name and scripting context.
 */
using System;
using System.Collections.Generic;

using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.StyleSet;
using BriveVik.Maps.VectorTiles.Properties;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model;
using BriveVik.Maps.VectorTiles.Styles.Scripting;



namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL
{
    public partial class DefaultStyleGenerator : IVectorTileStyleGenerator
    {
        /// <summary>
        /// Shared instance built by the private constructor, so it has no Textual or Punctiform
        /// style and returns empty lists for those types.
        /// </summary>
        public static readonly DefaultStyleGenerator Instance;
        public const string DefaultStyleGeneratorMarker = "DefaultStyleGeneratorMarker";

        static DefaultStyleGenerator()
        {
            Instance = new DefaultStyleGenerator();
            var color = Color.Black;

            Areal = new BasicArealStyle();
            // Half-transparent black fill: alpha 128 of 255.
            Areal.Brush = new SolidBrush(Color.FromArgb(128, color));
            Areal.Name = "Standardfüllung";

            Linear = new BasicLinearStyle();
            // Pen of width 0 for the default line style.
            Linear.Pen = new Pen(color, 0);
            Linear.Name = "Standard-Liniendarstellung";
        }

        private DefaultStyleGenerator()
        {
        }
        public string ID { get; }

        public string TextRepresentation => DefaultStyleGeneratorMarker;

        public IEnumerable<Layout.Styles.IStyle> GetStyles(StyleSelectorArgs args)
        {
            if (args.StyleTypeFilter == StyleTypes.All)
            {
                return InternalGetStyles(args.LayerName, args.ScriptingContext);
            }

            return InternalGetStyles(args.LayerName, args.StyleTypeFilter, args.ScriptingContext);
        }

        public static BasicLinearStyle Linear { get; }
        public static BasicArealStyle Areal { get; }

        public BasicTextualStyle2 Textual { get; private set; }

        public BasicPunctiformStyle Punctiform { get; private set; }

        public SpritesManager SpritesManager { get; }

        public static DefaultStyleGenerator Create(RectangleF layerCoordinateExtent, int featureCount)
        {
            // Size scales with 1/sqrt(feature count): extent height 1000 with 100 features gives
            // 10*10=100, so a font of 10 world units.
            // A feature count of zero is treated as one so the divisor stays positive.
            var area = (float)Math.Sqrt(Math.Max(featureCount, 1));
            var multiplier = 10;

            var height = multiplier * area;
            var width = layerCoordinateExtent.Height / height;
            // Point size uses the extent width the same way as the font uses the height; a width
            // of 2000 with 100 features gives 20.
            var height2 = layerCoordinateExtent.Width / height;

            var res = new DefaultStyleGenerator();
            res.Textual = new BasicTextualStyle2() { Font = new Font("Arial", width, GraphicsUnit.World), Brush = Brushes.Black };
            // The font size is in world units taken from layer coordinates, so the text is
            // measured in document units.
            res.Textual.Unit = Layout.Styles.Units.Document;
            res.Punctiform = new BasicPunctiformStyle();
            var image = new TransparentImage();
            image.ColorizeMode = ColorizeMode.Colorize;
            image.EmbedPicture = true;
            image.FileName = "Vektor-Tile-Default-Image";
            // Registers the built-in default image in the global cache under the FileName set
            // above, so the point style finds its picture by that name.
            GlobalImageCache.PutImage(image.FileName, TransparentImage.DefaultImage);
            res.Punctiform.TransparentImage = image;
            res.Punctiform.Name = Resources.DefaultPointStyle;
            res.Punctiform.Brush = new SolidBrush(Color.Black);
            res.Punctiform.Size = height2;
            return res;
        }

        private IEnumerable<Layout.Styles.IStyle> InternalGetStyles(string layerName, StyleTypes type, IStyleGeneratorScriptingContext scriptingContext)
        {

            switch (type)
            {
                // None returns null, while a missing Text or Punctiform style returns an empty
                // list.
                case StyleTypes.None:
                    return null;

                case StyleTypes.Text:
                    return Textual == null ? new List<Layout.Styles.IStyle>() : new List<Layout.Styles.IStyle>() { Textual };

                case StyleTypes.Areal:
                    // Areal and Linear are the shared static styles, so a change to them affects
                    // every generator.
                    return new List<Layout.Styles.IStyle> { Areal, };

                case StyleTypes.Linear:
                    return new List<Layout.Styles.IStyle> { Linear, };

                case StyleTypes.Punctiform:
                    return Punctiform == null ? new List<Layout.Styles.IStyle>() : new List<Layout.Styles.IStyle> { Punctiform, };

                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
    }
}
