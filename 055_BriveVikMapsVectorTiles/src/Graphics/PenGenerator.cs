/*
 * Builds the Pen for a Mapbox GL line layer from the layer's paint properties, evaluated at a
 * fixed display zoom against one feature's properties. MakePen reads the feature properties from
 * the scripting context and compares them by content with those of its previous call. When they
 * match, it reuses the previous pen, so consecutive features with equal attributes share one Pen
 * object. Otherwise it evaluates width, opacity, color and dash array through
 * ParsingTileParameters. It then converts the width from CSS pixels to world size through the
 * given graphics before it creates the pen.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL;
using static BriveVik.Maps.VectorTiles.Styles.MapboxGL.JSONStyle.Converter;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON;
using BriveVik.Maps.VectorTiles.Styles.Scripting;



namespace BriveVik.Maps.VectorTiles.Graphics
{
    /// <summary>
    /// Holds mutable cache state in _oldParameters and _oldPen, so one instance reuses the pen of
    /// its last call for one layer at one display zoom.
    /// </summary>
    internal class PenGenerator
    {
        private readonly Layer _style;
        private readonly ColorTranslation _colorTranslation;
        private readonly Matrix _transformToConsider;
        /// <summary>
        /// Properties of the last feature a pen was built for; null until the first MakePen call,
        /// so the first call builds a pen unless the context's properties are also null.
        /// </summary>
        private IReadOnlyDictionary<string, object> _oldParameters;
        private Pen _oldPen;

        public float DisplayZoom { get; }

        public PenGenerator(Layer style, float displayZoom, ColorTranslation colorTranslation, Matrix transformToConsider)
        {
            _style = style;
            DisplayZoom = displayZoom;
            _colorTranslation = colorTranslation;
            _transformToConsider = transformToConsider;
        }

        /// <summary>
        /// Entries are compared by key and by the string form of their values, so an int 1 and a
        /// string "1" count as equal; two nulls are equal, one null is not.
        /// </summary>
        public static bool HaveSameContents(IReadOnlyDictionary<string, object> left, IReadOnlyDictionary<string, object> right)
        {
            if (ReferenceEquals(left, right))
            {
                return true;
            }

            if (left == null || right == null)
            {
                return false;
            }

            if (left.Count != right.Count)
            {
                return false;
            }

            foreach (var leftEntry in left)
            {
                if (!right.TryGetValue(leftEntry.Key, out var rightValue))
                {
                    return false;
                }

                if (leftEntry.Value.ToString() != rightValue.ToString())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Piecewise-linear lookup over points sorted by x; outside the first and last x the end y
        /// values are returned unchanged.
        /// </summary>
        public class LinearInterpolator
        {
            private readonly List<(float, float)> _points;

            public LinearInterpolator(IEnumerable<(float,float)> points)
            {
                if (points == null)
                {
                    throw new ArgumentNullException(nameof(points));
                }

                _points = points.OrderBy(p => p.Item1).ToList();
                if (_points.Count < 2)
                {
                    throw new ArgumentException("At least two PointFs are required for interpolation.");
                }
            }

            public float Interpolate(float x)
            {
                if (x <= _points[0].Item1)
                {
                    return _points[0].Item2;
                }
                else if (x >= _points[_points.Count - 1].Item1)
                {
                    return _points[_points.Count - 1].Item2;
                }
                else
                {
                    for (int i = 0; i < _points.Count() - 1; i++)
                    {
                        var current = _points[i];
                        var next = _points[i + 1];

                        // Example with points (0,0) and (10,200): x=2.5 gives t=0.25 and
                        // 0+0.25*200=50.
                        if (x >= current.Item1 && x < next.Item1)
                        {
                            float t = (x - current.Item1) / (next.Item1 - current.Item1);
                            float t2 = current.Item2 + (t * (next.Item2 - current.Item2));
                            return t2;
                        }
                    }
                }

                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// The interpolated value is cast straight to byte, dropping the fraction, so 50.9 becomes
        /// 50.
        /// </summary>
        public static byte GetBlurAlpha(LinearInterpolator interpolator, float blur)
        {
            return (byte)interpolator.Interpolate(blur);
        }

        public Pen MakePen(VectorTileRenderScriptingContext context, IGraphics g)
        {
            // Cache hit: the feature properties equal those of the previous call, so the previous
            // pen instance is returned as is and callers share it.
            if (HaveSameContents(context.FeatureProperties, _oldParameters))
            {
                return _oldPen;
            }

            var parameters = new ParsingTileParameters(DisplayZoom, context.FeatureProperties);
            var blur = _style.Paint?.LineBlur?.GetValue(parameters) ?? 0;
            // Opacity defaults to 1 when not set; an opacity of 0.5 gives 127.5, truncated to
            // alpha 127.
            var alpha = (byte)((_style.Paint.LineOpacity?.GetValue(parameters) ?? 1) * 255);
            var color = Color.FromArgb(alpha, _style.Paint.LineColor.GetValue(parameters));
            var width = GetWidth(_transformToConsider, parameters);
            float[] dashPattern = null;
            if (_style.Paint?.LineDash != null)
            {
                dashPattern = _style.Paint.LineDash.GetValue(parameters);
            }


            var zoomSizeForLine = Renderer.CSSPixelToWorldSize(width, Units.Display, g);
            var pen = new Pen(color.Apply(_colorTranslation), zoomSizeForLine);

            // Dash lengths are multiples of the line width. Zeros are dropped. A single remaining
            // length becomes a near-zero dash followed by that gap, which the round caps draw as
            // dots. Example with width 2: [3,0,1] becomes [3,1] and then [6,2]; [4] becomes
            // [0.001,4] and then [0.002,8]. If nothing remains, the pen stays solid.
            if (dashPattern != null && width != 0f)
            {
                dashPattern = dashPattern.Where(w => w != 0).ToArray();
                if (dashPattern.Length == 1)
                {
                    dashPattern = new[] { 0.001f, dashPattern[0] };
                }
                dashPattern = dashPattern.Select(w => w * width).ToArray();

                if (dashPattern.Length > 1)
                {
                    pen.DashPattern = dashPattern;
                    pen.DashStyle = DashStyle.Custom;
                    pen.EndCap = LineCap.Round;
                    pen.StartCap = LineCap.Round;
                    pen.DashCap = DashCap.Round;
                }
            }

            // The stored key is the parameters' TileParameters, which the next call compares
            // against the context's feature properties.
            _oldParameters = parameters.TileParameters;
            _oldPen = pen;

            return pen;
        }

        public float GetWidth(Matrix transformToConsider, ParsingTileParameters parameters)
        {
            var zoomWidth = _style.Paint?.LineWidth?.GetValue(parameters) ?? 0;

            return zoomWidth;
        }
    }
}
