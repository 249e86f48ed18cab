/*
 * Base property-grid surrogate for label-placement templates. It holds the wrapped template,
 * reports its unit, and carries the ShowFriendly switch with its inverse for conditional rows.
 * Derived surrogates reach the template through LabelPlacementOptionsBaseTemplate and cast it to
 * their own type. Expression edits go through ModifyExpression, which skips unchanged values and
 * notifies both the surrogate and the template.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal;
using BriveVik.Data.Common.Scripting;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.OptionTemplates.Surrogates
{
	[DefaultResourceClass(typeof(StyleTemplatesResource))]
	[UnitProperty(nameof(Unit))]
	internal class LabelPlacementOptionsBaseTemplateSurrogate : IStylingSurrogate, IScriptingContextProviderProperty
	{
		static LabelPlacementOptionsBaseTemplateSurrogate()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(LabelPlacementOptionsBaseTemplate));
		}

		public LabelPlacementOptionsBaseTemplateSurrogate(LabelPlacementOptionsBaseTemplate labelPlacementOptionsBaseTemplate)
		{
			// Derived surrogates rely on this check before they cast the stored template.
			if (labelPlacementOptionsBaseTemplate is null) throw new ArgumentNullException(nameof(labelPlacementOptionsBaseTemplate));
			LabelPlacementOptionsBaseTemplate = labelPlacementOptionsBaseTemplate;
		}
		public LabelPlacementOptionsBaseTemplate LabelPlacementOptionsBaseTemplate { get; private set; }

		public Units Unit { get { return LabelPlacementOptionsBaseTemplate.Unit; } }

		public bool ShowFriendly { get; set; } = true;

		public IScriptingContextProvider ScriptingContextProvider { get; set; }

		/// <summary>
		/// Inverse of ShowFriendly, available for row conditions that need the opposite test.
		/// </summary>
		public bool HideFriendly { get { return !ShowFriendly; } }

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
		/// Equal text leaves the expression and all listeners untouched. A changed value is wrapped
		/// in changing and changed events on the surrogate, when a name is given, and on the
		/// template's child-event methods, with the assignment in between.
		/// </summary>
		protected void ModifyExpression(IScriptingExpression expression, string value, string surrogatePropertyName)
		{
			if (Equals(expression.Expression, value))
			{
				return;
			}
			if (surrogatePropertyName != null) RaisePropertyChangingEvent(surrogatePropertyName);
			LabelPlacementOptionsBaseTemplate.RaiseChildPropertyChangingEvent(expression, nameof(expression.Expression));
			expression.Expression = value;
			if (surrogatePropertyName != null) RaisePropertyChangedEvent(surrogatePropertyName);
			LabelPlacementOptionsBaseTemplate.RaiseChildPropertyChangedEvent(expression, nameof(expression.Expression));
		}
	}
}
