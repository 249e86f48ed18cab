/*
 * Event data holding the source keys that changed; the enumerable is stored and returned exactly
 * as passed, with no null check.
 */
using System;
using System.Collections.Generic;

namespace BriveVik.Maps.Aggregation.References
{
	public class SourceKeysChangedEventArgs : EventArgs
	{
		private System.Collections.IEnumerable m_changedSourceKeys;

		public SourceKeysChangedEventArgs(System.Collections.IEnumerable modifiedSrcKeys)
		{
			m_changedSourceKeys = modifiedSrcKeys;
		}

		public System.Collections.IEnumerable ModifiedSourceKeys
		{
			get
			{
				return m_changedSourceKeys;
			}
		}
	}
}
