/*
 * Pairs an arbitrary tag with display text. ToString supplies the text a ComboBox shows and falls
 * back to a resource string when the text is null.
 */
using System;

using BriveVik.Common.Properties;

namespace BriveVik.Common
{
	public class LtComboEntry
	{
		public object m_Tag;
		public String m_string;
		public LtComboEntry(Object tag, String aString)
		{
			m_Tag = tag;
			m_string = aString;
		}
		public override String ToString()
		{
			if (m_string != null)
				return m_string;
			else
				return Resources.LtComboEntryUnknown;
		}
	}
}
