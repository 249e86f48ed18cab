/*
 * Adapts a LineWidthEditorPt, which works on plain float values in points, to MetricFloat
 * properties. Paint support, painting, editing, edit style and drop-down resizing are all handed
 * to one inner editor created on first use. Values are converted to points on the way in, and an
 * edited float is wrapped back into a MetricFloat in points. The subclass only switches
 * Treat0AsHaarline to true for the inner editor.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Drawing.Design;
using BriveVik.Common.Controls.TypeEditors.Helper;

namespace BriveVik.Common.TypeEditors
{
    public class MetricFloatLineWidthEditor : LTTypeEditor
    {
        public MetricFloatLineWidthEditor() : base()
        {
        }

        protected virtual bool Treat0AsHaarline
        {
            get { return false; }
        }

        private LineWidthEditorPt? _innerEditor = null;
        private LineWidthEditorPt InnerEditor
        {
            get
            {
                if (_innerEditor != null)
                    return _innerEditor;

                // Treat0AsHaarline is copied only at creation, so a later change to the virtual
                // value doesn't reach the existing inner editor.
                _innerEditor = TypeEditorImplementations.CreateEditorInstance<LineWidthEditorPt>();
                _innerEditor.Treat0AsHaarline = Treat0AsHaarline;
                return _innerEditor;
            }
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return InnerEditor.GetPaintValueSupported(context);
        }

        static float ToPointValue(object obj)
        {
            // The cast throws for anything but a MetricFloat; both callers check the type first.
            MetricFloat mf = (MetricFloat)obj;
            return mf.ToScalar(MetricUnit.Pt);
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            if (!(e.Value is MetricFloat))
            {
                // A wrong value type is painted as an error rather than skipped.
                EditorServiceHelper.PaintError(e);
                return;
            }

            PaintValueEventArgs pve = new PaintValueEventArgs(e.Context, ToPointValue(e.Value), e.Graphics, e.Bounds);
            InnerEditor.PaintValue(pve);
        }

        public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return InnerEditor.GetEditStyle(context);
        }

        public override object? EditValue(ITypeDescriptorContext? context, IServiceProvider? provider, object? value)
        {
            object? retVal = null;

            // Null is passed straight on; any other non-MetricFloat value never reaches the inner
            // editor, leaves retVal null and makes the method return null.
            if (value is null)
                retVal = InnerEditor.EditValue(context, provider, value);
            else if (value is MetricFloat)
                retVal = InnerEditor.EditValue(context, provider, ToPointValue(value));

            if (retVal is null)
                return null;

            // The inner editor must hand back a float; any other result throws.
            if (!(retVal is float))
                throw new Exception("LineWidthEditorPt lieferte keinen float zurück!");

            float lw = (float)retVal;
            // The result is always in points, whatever unit the incoming value had: a width in cm
            // comes back as an equal width in pt.
            return new MetricFloat(lw, MetricUnit.Pt);
        }

        public override bool IsDropDownResizable
        {
            get
            {
                return InnerEditor.IsDropDownResizable;
            }
        }
    }

    public class MetricFloatLineWidthEditor0AsHaarlinie : MetricFloatLineWidthEditor
    {
        public MetricFloatLineWidthEditor0AsHaarlinie() : base()
        {

        }

        protected override bool Treat0AsHaarline
        {
            get { return true; }
        }
    }
}
