/*
 * Presents an element-selection template in a property grid. The minimum-distance expression is
 * shown as an editable string, and the template's unit is exposed through the property that
 * UnitProperty names. Edits go through ModifyExpression, which raises change notifications on the
 * surrogate and on the template around the assignment. The static constructor registers the
 * wrapped template type, not the surrogate type.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors;
using BriveVik.Drawing.Design;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;
using BriveVik.Data.Common.Scripting;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.OptionTemplates.Surrogates
{
	[DebuggerDisplay("Type={GetType()}")]
	[DefaultResourceClass(typeof(StyleTemplatesResource))]
	[UnitProperty(nameof(Unit))]
	internal class ElementSelectionOptionsTemplateSurrogate : IStylingSurrogate, IScriptingContextProviderProperty
	{
		static ElementSelectionOptionsTemplateSurrogate()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(ElementSelectionOptionsTemplate));
		}

		public ElementSelectionOptionsTemplateSurrogate(ElementSelectionOptionsTemplate elementSelectionOptionsTemplate)
		{
			// A null template is rejected here, because every property below reads it without
			// checking.
			if (elementSelectionOptionsTemplate is null) throw new ArgumentNullException(nameof(elementSelectionOptionsTemplate));
			ElementSelectionOptionsTemplate = elementSelectionOptionsTemplate;
		}
		public ElementSelectionOptionsTemplate ElementSelectionOptionsTemplate { get; private set; }

		public Units Unit { get { return ElementSelectionOptionsTemplate.Unit; } }

		[CategoryVisibility]
		[LTPropertyRes("MinDistance", Order = 126)]
		[TypeConverterAttribute(typeof(StyleTemplateMinimumDistanceExpressionConverter))]
		[EditorAttribute(typeof(StyleTemplateExpressionEditor), typeof(LTTypeEditor))]
		public string MinDistanceExpression
		{
			get { return ElementSelectionOptionsTemplate.MinDistanceExpressionObject.Expression; }
			// Passes the grid-facing property name, so listeners on the surrogate are notified of
			// this row.
			set { ModifyExpression(ElementSelectionOptionsTemplate.MinDistanceExpressionObject, value, nameof(MinDistanceExpression)); }
		}

		public bool ShowFriendly { get; set; } = true;

		public IScriptingContextProvider ScriptingContextProvider { get; set; }

		protected void RaisePropertyChangingEvent(string name)
		{
			var e = new PropertyChangingEventArgs(name);
			if (PropertyChanging != null)
			{
				PropertyChanging(this, e);
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		protected void RaisePropertyChangedEvent(string name)
		{
			var e = new PropertyChangedEventArgs(name);
			if (PropertyChanged != null)
			{
				PropertyChanged(this, e);
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Returns early when the text is already equal, so no events fire. Equals(object, object)
		/// also treats two nulls as equal. Otherwise the order is: surrogate changing, template
		/// child changing, assignment, surrogate changed, template child changed. A null
		/// surrogatePropertyName skips only the surrogate events, and the template is still
		/// notified.
		/// </summary>
		protected void ModifyExpression(IScriptingExpression expression, string value, string surrogatePropertyName)
		{
			if (Equals(expression.Expression, value))
			{
				return;
			}
			if (surrogatePropertyName != null) RaisePropertyChangingEvent(surrogatePropertyName);
			ElementSelectionOptionsTemplate.RaiseChildPropertyChangingEvent(expression, nameof(expression.Expression));
			expression.Expression = value;
			if (surrogatePropertyName != null) RaisePropertyChangedEvent(surrogatePropertyName);
			ElementSelectionOptionsTemplate.RaiseChildPropertyChangedEvent(expression, nameof(expression.Expression));
		}
	}
}
