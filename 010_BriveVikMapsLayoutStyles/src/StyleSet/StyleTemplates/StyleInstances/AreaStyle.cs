/*
 * Turns an area template into a fill brush and an optional border pen for one scripting context,
 * then passes both to a BasicArealStyle to get a renderer. The base constructor calls the
 * overridden Eval first, which reads fill color, opacity, pattern and the template's brush cache.
 * The constructor body builds the border LineStyle only after that. The brush is built lazily on
 * first read and is shared through that cache when the cache reports a constant.
 */
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles.Renderer;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.StyleInstances.Internal;
using System.Xml.Schema;
using BriveVik.Common.Graphics;
using Helper = BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.StyleInstances.Internal.Helper;
using System;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.StyleInstances
{
    internal class AreaStyle : BaseStyle, IArealStyle
    {
        /// <summary>
        /// Taken from the template in Eval and consulted only when IsConstant returns true.
        /// </summary>
        private GraphicsObjectCache<Brush> _brushCashe;
        private Brush _brush;

        public AreaStyle(AreaStyleTemplate template, IStyleGeneratorScriptingContext scriptingContext)
            : base(template, scriptingContext)
        {
            if (template.BorderStyle != null)
            {
                // Runs after Eval has finished, because the base constructor calls Eval first. If
                // CreateStyle returns something other than a LineStyle, the as-cast leaves
                // BorderStyle null and Pen returns null.
                BorderStyle = template.BorderStyle.CreateStyle(scriptingContext) as LineStyle;
            }
        }

        protected override void Eval(BaseStyleTemplate template, IStyleGeneratorScriptingContext scriptingContext)
        {
            base.Eval(template, scriptingContext);
            var lst = (AreaStyleTemplate) template;
            BrushColor = Helper.ToColor(scriptingContext, lst.FillColorExpressionObject, lst.FillOpacityExpressionObject);
            FillPattern = lst.FillPattern;
            _brushCashe = lst.BrushCache;
        }

        private Color BrushColor { get; set; }
        private Brush FillPattern { get; set; }

        public Brush Brush
        {
            get
            {
                if (_brush != null)
                {
                    return _brush;
                }

                // When IsConstant is false, the brush is built for this instance alone and never
                // stored in the cache.
                var tryCashe = _brushCashe.IsConstant();
                if (tryCashe)
                {
                    _brush = _brushCashe.GetGraphicsObject();
                    if (_brush != null)
                    {
                        return _brush;
                    }
                }

                if (FillPattern != null)
                {
                    _brush = FillPattern.CloneTyped();
                    // The pattern is cloned and then recolored with BrushColor, and the brush that
                    // ReplaceColor returns is the one kept and cached.
                    _brush = CommonBrush.ReplaceColor(_brush, BrushColor);
                }
                else
                {
                    _brush = new SolidBrush(BrushColor);
                }

                if (tryCashe)
                {
                    _brushCashe.StoreGraphicsObject(_brush);
                }

                return _brush;
            }
        }

        private LineStyle BorderStyle { get; set; }

        public Pen Pen
        {
            // Null when the template had no border style.
            get { return BorderStyle?.Pen; }
        }

        public IArealStyleRenderer CreateRenderer()
        {
            // Builds a new BasicArealStyle and renderer on every call; Brush is cached, so
            // repeated calls reuse the same brush object.
            var styleImp = new BasicArealStyle();
            styleImp.Brush = Brush;
            styleImp.Pen = Pen;

            var renderer = styleImp.CreateRenderer();
            return renderer;
        }
    }
}
