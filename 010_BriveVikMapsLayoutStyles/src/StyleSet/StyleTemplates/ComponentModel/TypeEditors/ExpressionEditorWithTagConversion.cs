/*
 * Base for property-grid editors of expression strings. It hands painting, edit style and editing
 * to a wrapped editor, created lazily from the type a subclass names. Around editing it turns a
 * stored string into its external representation before the wrapped editor sees it. A returned
 * string is converted back to the internal form through the descriptor context.
 */
using System;
using System.ComponentModel;
using BriveVik.Common;
using BriveVik.Data.Common.Scripting.UI;
using BriveVik.Data.Common.TypeEditors;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors
{
    internal abstract class ExpressionEditorWithTagConversion :  LTTypeEditor
    {
        /// <summary>
        /// Cached after the first successful creation.
        /// </summary>
        private LTTypeEditor? _wrappedEditor;

        private LTTypeEditor WrappedEditor
        {
            get
            {
                if (_wrappedEditor != null)
                {
                    return _wrappedEditor;
                }

                var tmp = BriveVik.Common.TypeEditors.TypeEditorImplementations.CreateEditorInstanceByType(GetBaseEditorType());
                _wrappedEditor = (LTTypeEditor)tmp;
                // A null result is not cached, so each later access tries creation again and
                // throws again.
                if (_wrappedEditor == null)
                {
                    throw new InvalidOperationException($"90461953765: Editor-Typ {GetBaseEditorType()} nicht registriert.");
                }

                return _wrappedEditor;
            }
        }

        protected abstract Type GetBaseEditorType();

        protected ExpressionEditorWithTagConversion()
        {
        }

        /// <summary>
        /// Delegated to base
        /// </summary>
        public override bool GetPaintValueSupported(ITypeDescriptorContext? context)
        {
            return WrappedEditor.GetPaintValueSupported(context);
        }


        /// <summary>
        /// Delegated to base
        /// </summary>
        public override void PaintValue(PaintValueEventArgs e)
        {
            WrappedEditor.PaintValue(e);
        }

        /// <summary>
        /// Delegated to base
        /// </summary>
        public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // In friendly mode a dialog-based expression editor is offered as a drop-down.
            if (context.IsInFriendlyMode() && WrappedEditor is ExpressionTypeDialogEditor)
            {
                return LTTypeEditorEditStyle.DropDown;
            }
            return WrappedEditor.GetEditStyle(context);
        }

        /// <summary>
        /// Subclasses override this to report another expression kind, e.g. ScriptedTemplate for
        /// scripted text.
        /// </summary>
        protected virtual ScriptingExpressionItemTypes GetExpressionType()
        {
            return ScriptingExpressionItemTypes.ExpressionTemplate;
        }

        /// <summary>
        /// Implements a fix for the WellknownSymbols problem.
        /// </summary>
        public override object? EditValue(ITypeDescriptorContext context, IServiceProvider? provider, object? value)
        {
            string? s = value as string;
            if (s != null)
            {
                value = ExternalRepresenationHelper.InternalToExternal(s);
            }
            // Values that are not strings pass to and from the wrapped editor unchanged.
            var result = WrappedEditor.EditValue(context, provider, value);
            string? s2 = result as string;
            if (s2 != null)
            {
                // ExternalToInternal gives null when no render scripting context can be bound, and
                // the edit result is then null.
                s2 = ExternalRepresenationHelper.ExternalToInternal(s2!, context);
                result = s2;
            }
            return result;
        }
    }
}
