/*
 * Disposable contract: an Enabled flag, a per-component HideComponent decision, Reset, and a
 * Changed event.
 */
using System;

namespace BriveVik.WindowlessComponents {
	public interface ICustomVisibilityController : IDisposable {
		Boolean Enabled { get; }
		Boolean HideComponent( WindowlessComponent wc );

		void Reset();

		event EventHandler Changed;
	}
}
