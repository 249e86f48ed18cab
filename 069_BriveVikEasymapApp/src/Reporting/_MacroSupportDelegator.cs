/*
 * Wraps another area-based macro support so that a report header supplies its own default macro
 * text, while the other members pass through to the wrapped object. Predefined macros, lookup of
 * predefined macros and tag expansion are forwarded unchanged. A macro translation is returned
 * only when the wrapped object is itself localizable; otherwise the result is null.
 */
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using BriveVik.Maps.Providers;
using BriveVik.Data.Matching.Tags;
using BriveVik.Data.Matching;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents.Special;
using System.Collections.Generic;


namespace BriveVik.Easymap.App.Reporting
{
	namespace WindowlessComponents
	{
		class _MacroSupportDelegator : IAreaBasedMacroSupport, ILocalizableMacroSupport
		{
			EMReportHeader m_reportHeader;
			IAreaBasedMacroSupport m_innerMacroSupport;
			public _MacroSupportDelegator(EMReportHeader reportHeader, IAreaBasedMacroSupport innerMacroSupport)
			{
				m_reportHeader = reportHeader;
				m_innerMacroSupport = innerMacroSupport;
			}


			#region IMacroSupport Members
			public IEnumerable<string> PredefinedMacros
			{
				get { return (m_innerMacroSupport as IMacroSupport).PredefinedMacros; }
			}

			public string DefaultMacro
			{
				// The default text is computed by the header each time it is read, so it follows
				// later changes to the header.
				get { return m_reportHeader.GetDefaultMacroText(); }
			}
			public string GetPredefinedMacro(PredefinedMacroTypes pm)
			{
				return m_innerMacroSupport.GetPredefinedMacro(pm);
			}
			#endregion IMacroSupport Members

			#region ITagExpander Members

			public IEnumerable<TagValuePair> ExpandTags(object key, IEnumerable<Tag> tags)
			{
				return m_innerMacroSupport.ExpandTags(key, tags);
			}

			#endregion ITagExpander Members

			#region ILocalizableMacroSupport Members

			public IMacroTranslation GetMacroTranslation()
			{
				ILocalizableMacroSupport loc = m_innerMacroSupport as ILocalizableMacroSupport;
				if (loc!=null)
					return loc.GetMacroTranslation ();
				else
					return null;
			}

			#endregion
		}
	}
}
