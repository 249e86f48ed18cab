/*
 * Turns a line template into a pen for one scripting context. Eval, called from the base
 * constructor, evaluates color, opacity, width, join, cap and dash into fixed values. The Pen
 * property builds the pen from those values on first read, taking it from or storing it in the
 * template's pen cache when that cache reports constant. CreateRenderer hands out one Renderer per
 * style, and each DrawLines call wraps the current pen and unit in a BasicLinearStyle.
 */
using BriveVik.Data.Common.Scripting;
using System.Xml.Schema;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Layout.Styles.Renderer;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.StyleInstances.Internal;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using Helper = BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.StyleInstances.Internal.Helper;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.StyleInstances
{
    class LineStyle : BaseStyle, ILinearStyle
    {
        private GraphicsObjectCache<Pen> _penCache;
        private Pen _pen;
        private Renderer _renderer;

        public LineStyle(LineStyleTemplate template, IStyleGeneratorScriptingContext scriptingContext)
            : base(template, scriptingContext)
        {
        }

        protected override void Eval(BaseStyleTemplate template, IStyleGeneratorScriptingContext scriptingContext)
        {
            base.Eval(template, scriptingContext);
            // The cast throws if the style was built from any other template type.
            var lst = (LineStyleTemplate) template;
            PenColor = Helper.ToColor(scriptingContext, lst.StrokeColorExpressionObject, lst.StrokeOpacityExpressionObject);
            PenWidth =
                (float)
                lst.StrokeWidthExpressionObject.EvalOrDefault(scriptingContext, 12);
            PenLineJoin = lst.StrokeLineJoinExpressionObject.Eval(scriptingContext);
            PenLineCap = lst.StrokeLineCapExpressionObject.Eval(scriptingContext);
            PenDash = lst.StrokeDashStyleExpressionObject.Eval(scriptingContext);
            _penCache = lst.PenCache;
        }

        private Color PenColor { get; set; }
        private float PenWidth { get; set; }
        private LineJoin PenLineJoin { get; set; }
        private LineCap PenLineCap { get; set; }
        private DashStyle PenDash { get; set; }

        public Pen Pen
        {
            get
            {
                if (_pen != null)
                {
                    return _pen;
                }
                // When IsConstant is false, the pen is built for this instance alone and never
                // stored in the cache.
                var tryPenCache = _penCache.IsConstant();

                if (tryPenCache)
                {
                    _pen = _penCache.GetGraphicsObject();

                    if (_pen != null)
                    {
                        return _pen;
                    }
                }
                // Built from the values Eval stored. Once _pen is assigned, every later read
                // returns it unchanged.
                _pen = new Pen(PenColor, PenWidth);
                _pen.LineJoin = PenLineJoin;
                // Round line caps get round dash caps and all other caps get flat dash caps.
                var dashCap = PenLineCap == LineCap.Round ? DashCap.Round : DashCap.Flat;
                // Start and end caps both use PenLineCap. For example, Square gives square ends
                // with flat dash caps.
                _pen.SetLineCap(PenLineCap, PenLineCap, dashCap);
                _pen.DashStyle = PenDash;
                if (tryPenCache)
                {
                    _penCache.StoreGraphicsObject(_pen);
                }

                return _pen;
            }
        }

        public ILinearStyleRenderer CreateRenderer()
        {
            // The renderer is created on the first call and the same instance is returned
            // afterwards.
            if (_renderer == null)
            {
                _renderer = new Renderer(this);
            }
            return _renderer;
        }

        protected class Renderer : ILinearStyleRenderer
        {
            public Renderer(LineStyle ls)
            {
                Style = ls;
            }

            public LineStyle Style { get; set; }

            public void DrawLines(LinearStyleDrawArgs e)
            {
                // A fresh BasicLinearStyle is built on each call, but Style.Pen returns the cached
                // pen after its first read.
                BasicLinearStyle styleImpl = new BasicLinearStyle();
                styleImpl.Pen = Style.Pen;
                styleImpl.Unit = Style.Unit;
                var r = styleImpl.CreateRenderer();
                r.DrawLines(e);
            }
        }
    }
}
