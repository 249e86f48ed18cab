using System;
using System.Xml;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Scripting;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.StyleInstances;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Surrogates;
using Helper = BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal.Helper;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates
{
    /// <summary>
    /// Line style: stroke colour, opacity, width, dash style, line join and line cap as
    /// expressions. Also used as the border of areas and symbols, where join and cap are not
    /// editable.
    /// </summary>
    internal class LineStyleTemplate : BaseStyleTemplate
    {
        public LineStyleTemplate()
        {
            // The pen cache must know which expressions it depends on before any pen is built.
            InitCaches();
        }

        /// <summary>
        /// Farbe der Linie
        /// </summary>
        internal StyleScriptingExpression<string> StrokeColorExpressionObject { get; private set; } = StyleScriptingExpressionExtensions.CreateForLiteral<string>("#000000");

        /// <summary>
        /// Deckkraft der Linie (0..255)
        /// </summary>
        internal StyleScriptingExpression<double> StrokeOpacityExpressionObject { get; private set; } = StyleScriptingExpressionExtensions.CreateForLiteral<double>(255);

        /// <summary>
        /// Breite der Linie in der Einheit des Styles; 0 ist eine Haarlinie.
        /// </summary>
        internal StyleScriptingExpression<double> StrokeWidthExpressionObject { get; private set; } = StyleScriptingExpressionExtensions.CreateForLiteral<double>(1);

        internal ScriptingEnumExpression<DashStyle> StrokeDashStyleExpressionObject { get; private set; } = ScriptingEnumExpressionExtensions.CreateForLiteral(DashStyle.Solid);

        internal ScriptingEnumExpression<LineJoin> StrokeLineJoinExpressionObject { get; private set; } = ScriptingEnumExpressionExtensions.CreateForLiteral(LineJoin.Round);

        internal ScriptingEnumExpression<LineCap> StrokeLineCapExpressionObject { get; private set; } = ScriptingEnumExpressionExtensions.CreateForLiteral(LineCap.Round);

        private bool _allowEditJoinAndCap = true;

        /// <summary>
        /// False for borders of areas and symbols: join and cap are then not offered for editing.
        /// </summary>
        public bool AllowEditJoinAndCap
        {
            get { return _allowEditJoinAndCap; }
            set
            {
                if (_allowEditJoinAndCap == value)
                    return;
                RaisePropertyChangingEvent("AllowEditJoinAndCap");
                _allowEditJoinAndCap = value;
                RaisePropertyChangedEvent("AllowEditJoinAndCap");
            }
        }

        protected override object InternalGetEditSurrogate(BriveVik.Maps.Layout.Styles.UI.EditSurrogateArgs editSurrogateArgs)
        {
            return new LineStyleTemplateSurrogate(this, editSurrogateArgs.ServiceProvider);
        }

        protected override IStyle OnCreateStyle(IStyleGeneratorScriptingContext scriptingContext)
        {
            return new LineStyle(this, scriptingContext);
        }

        public override StyleTypes GetStyleType()
        {
            return StyleTypes.Line;
        }

        /// <summary>
        /// A line is always invisible if the base rule applies or its opacity is the literal 0.
        /// </summary>
        public override bool IsAlwaysInvisible()
        {
            if (base.IsAlwaysInvisible())
                return true;

            double opacity;
            if (StyleTemplateExpressionConverter<double>.TryExpressionToLiteral(this.StrokeOpacityExpressionObject.Expression, out opacity))
            {
                if (opacity == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Only the width is scaled; colours, dash style, join and cap stay unchanged.
        /// </summary>
        protected override void OnScaleStyle(float fakX, float fakY)
        {
            base.OnScaleStyle(fakX, fakY);
            this.StrokeWidthExpressionObject.Expression = Helper.GetScaledExpression(this.StrokeWidthExpressionObject.Expression, fakX, fakY);
        }

        public override void WriteXml(XmlWriter writer)
        {
            var helper = new LTXmlWriterHelper(writer);
            helper.WriteAttributeString("AllowEditJoinAndCap", this.AllowEditJoinAndCap);
            helper.WriteBaseClass(base.WriteXml);
            WriteExpression(helper, "StrokeColorExpressionObject", this.StrokeColorExpressionObject);
            WriteExpression(helper, "StrokeOpacityExpressionObject", this.StrokeOpacityExpressionObject);
            WriteExpression(helper, "StrokeWidthExpressionObject", this.StrokeWidthExpressionObject);
            WriteExpression(helper, "StrokeDashStyleExpressionObject", this.StrokeDashStyleExpressionObject);
            WriteExpression(helper, "StrokeLineJoinExpressionObject", this.StrokeLineJoinExpressionObject);
            WriteExpression(helper, "StrokeLineCapExpressionObject", this.StrokeLineCapExpressionObject);
        }

        public override void ReadXml(XmlReader reader)
        {
            SuspendRaiseChanged();
            var helper = new LTXmlReaderHelper(reader);
            this.AllowEditJoinAndCap = helper.GetAttribute("AllowEditJoinAndCap", this.AllowEditJoinAndCap);
            helper.AddCustomHandler("StrokeColorExpressionObject", this.StrokeColorExpressionObject.ReadXml);
            helper.AddCustomHandler("StrokeOpacityExpressionObject", this.StrokeOpacityExpressionObject.ReadXml);
            helper.AddCustomHandler("StrokeWidthExpressionObject", this.StrokeWidthExpressionObject.ReadXml);
            helper.AddCustomHandler("StrokeDashStyleExpressionObject", this.StrokeDashStyleExpressionObject.ReadXml);
            helper.AddCustomHandler("StrokeLineJoinExpressionObject", this.StrokeLineJoinExpressionObject.ReadXml);
            helper.AddCustomHandler("StrokeLineCapExpressionObject", this.StrokeLineCapExpressionObject.ReadXml);
            helper.ReadElements(base.ReadXml);
            ResumeRaiseChanged();
            PenCache.Invalidate();
        }

        private void InitCaches()
        {
            // Lists the expressions the cached pens depend on.
            PenCache.EnumerateUsedExpressions = () => {
                return new IScriptingExpression[] {
                    StrokeColorExpressionObject,
                    StrokeOpacityExpressionObject,
                    StrokeWidthExpressionObject,
                    StrokeDashStyleExpressionObject,
                    StrokeLineJoinExpressionObject,
                    StrokeLineCapExpressionObject,
                };
            };
        }

        /// <summary>
        /// Any property change on this template drops the cached pens.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            PenCache.Invalidate();
        }

        internal GraphicsObjectCache<Pen> PenCache { get; private set; } = new GraphicsObjectCache<Pen>();
    }
}
