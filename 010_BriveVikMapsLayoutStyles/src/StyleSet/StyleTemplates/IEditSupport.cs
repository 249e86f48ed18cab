/*
 * Lets an editor fetch style templates for given StyleTypes, write an edited list back, create new
 * templates, and observe list and property changes.
 */
using System;
using System.Collections.Generic;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates
{
	public interface IEditSupport
	{
		IEnumerable<IStyleTemplate> GetEditableStyleTemplates(StyleTypes styleTypes, IServiceProvider serviceProvider);

		void SetEditableStyleTemplates(IEnumerable<IStyleTemplate> styleTemplates);

		event StyleTemplatePropertyChangedEventHandler StyleTemplatePropertyChanged;

		event EventHandler StyleTemplateListChanged;

		IStyleTemplate CreateStyle(StyleTypes styleTypes);
	}
}
