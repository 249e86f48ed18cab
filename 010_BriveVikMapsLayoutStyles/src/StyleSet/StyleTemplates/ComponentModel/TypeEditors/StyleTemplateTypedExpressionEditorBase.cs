/*
 * Wraps the general style-template expression editor. When a property in friendly mode holds a
 * literal of T, editing, edit style and painting go to a specific editor chosen by subclasses. The
 * stored expression string becomes T, then the editor's value type, and the editor's result
 * travels back the same way into an expression string. Subclasses set the editor type and can
 * override each conversion step, edit permission and the handling of a null editor result.
 */
using System;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.TypeEditors;
using BriveVik.Data.Common.Scripting;
using BriveVik.Drawing.Design;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors
{
	internal abstract class StyleTemplateTypedExpressionEditorBase<T>
		: StyleTemplateExpressionEditor
	{

		private Type innerEditorType;

		public StyleTemplateTypedExpressionEditorBase()
		{
		}

		protected virtual Type GetSpecificEditorType()
		{
			return null;
		}

		protected sealed override Type GetBaseEditorType()
		{
			if (this.innerEditorType == null)
				return base.GetBaseEditorType();
			return this.innerEditorType;
		}

		LTTypeEditor _specificEditor;
		/// <summary>
		/// Created on first use and cached per instance; throws if the registry returns no editor
		/// for the type.
		/// </summary>
		private LTTypeEditor SpecificEditor
		{
			get
			{
				if (_specificEditor != null)
					return _specificEditor;
				_specificEditor = (LTTypeEditor)TypeEditorImplementations.CreateEditorInstanceByType(GetSpecificEditorType());
				if (_specificEditor == null)
					throw new InvalidOperationException(String.Format("90461953766: Editor-Typ {0} nicht registriert.", GetSpecificEditorType()));
				return _specificEditor;
			}
		}

		/// <summary>
		/// Needs an editor type, a context in friendly mode, and a current value that reads as a
		/// literal. By default a null or non-string property value counts as a literal and gives
		/// default(T).
		/// </summary>
		private bool UseSpecificEditor(System.ComponentModel.ITypeDescriptorContext context)
		{
			if (GetSpecificEditorType() == null)
				return false;
			TraceHelper.Assert(context != null, false);
			if (context == null || !Helper.IsInFriendlyMode(context))
				return false;
			string s = Helper.GetPropertyValue(context) as string;
			if (!this.CanConvertFromExpression(s))
				return false;
			return true;
		}

		protected virtual bool CanConvertFromExpression(string expression)
		{
			return TypeConverters.StyleTemplateExpressionConverter<T>.TryExpressionToLiteral(expression, out _);
		}

		/// <summary>
		/// Non-literal expressions yield default(T).
		/// </summary>
		protected virtual T ConvertFromExpression(string expression)
		{
			if (!expression.TryExpressionToLiteral<T>(out var literal))
				return default;
			return literal;
		}

		protected virtual string ConvertToExpression(T obj)
		{
			var expression = obj.LiteralToExpression();
			return expression;
		}

		protected virtual object ConvertValueToEditorValue(T value)
		{
			return value;
		}

		protected virtual T ConvertEditorValueToValue(object editResult)
		{
			return (T)editResult;
		}

		protected virtual bool TreatEditorNullResultAsCancel()
		{
			return true;
		}

		protected virtual bool AllowEdit(System.ComponentModel.ITypeDescriptorContext context)
		{
			return true;
		}

		public sealed override LTTypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			// Refused editing disables the editor entirely, before either editor is considered.
			if (!AllowEdit(context))
				return LTTypeEditorEditStyle.None;
			if (UseSpecificEditor(context))
				return SpecificEditor.GetEditStyle(context);
			return base.GetEditStyle(context);
		}

		public sealed override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (UseSpecificEditor(context))
			{
				// Non-string values fall through to the base editor, even when the specific editor
				// applies.
				if (value is string @string)
				{
					var valueToEdit = ConvertFromExpression(@string);
					var newValue = SpecificEditor.EditValue(context, provider, ConvertValueToEditorValue(valueToEdit));
					// By default a null editor result means cancel, and the original expression is
					// kept.
					if (newValue == null && TreatEditorNullResultAsCancel())
						return value;
					var expressionResult = ConvertEditorValueToValue(newValue);
					var newStr = ConvertToExpression(expressionResult);
					return newStr;
				}
			}
			return base.EditValue(context, provider, value);
		}

		public sealed override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
		{
			if (UseSpecificEditor(context))
				return SpecificEditor.GetPaintValueSupported(context);
			return base.GetPaintValueSupported(context);
		}

		public sealed override void PaintValue(PaintValueEventArgs e)
		{
			if (UseSpecificEditor(e.Context))
			{
				if (e.Value is string @string)
				{
					var value = ConvertFromExpression(@string);
					var e2 = new PaintValueEventArgs(e.Context, ConvertValueToEditorValue(value), e.Graphics, e.Bounds);
					SpecificEditor.PaintValue(e2);
				}
			}
			// The base editor paints as well, even after the specific editor has painted.
			base.PaintValue(e);
		}

	}
}
