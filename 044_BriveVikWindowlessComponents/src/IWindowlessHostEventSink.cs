/*
 * A host sink that raises structure, mask-changing, mask-changed and component-changed events on
 * behalf of a sender.
 */
using System;
using BriveVik.Common.ComponentModel;

namespace BriveVik.WindowlessComponents
{
	public interface IWindowlessHostEventSink
	{
		void RaiseStructurChangedEvent(object sender);
		void RaiseMaskChangingEvent(object sender, EventArgs args);
		void RaiseMaskChangedEvent(object sender, EventArgs args);
		void RaiseComponentChangedEvent(object sender, LTComponentChangedEventArgs args);

	}
}
