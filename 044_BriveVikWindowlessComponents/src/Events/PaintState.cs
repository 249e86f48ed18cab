/*
 * Holds state for one paint pass. PaintState has a string-keyed Items bag shared by the whole pass
 * and a stack of PaintContainerState records. Each record is tied to the container given at
 * construction and carries its own Items bag and an optional DrawHandler.
 */
using System;
using System.Collections.Generic;



namespace BriveVik.WindowlessComponents.Events {
	[System.Diagnostics.DebuggerDisplay("{Container}, {Items.Count} Items")]
	public class PaintContainerState {
		public Dictionary<String, Object> Items { get; private set; }= new Dictionary<string, Object>();
		public PaintContainerState( WindowlessComponent container ) { Container= container; }

		public WindowlessComponent Container { get; private set; }
		public System.Action<PaintArgs> DrawHandler { get; set; }
	}

	[System.Diagnostics.DebuggerDisplay("{Containers.Count} Containers, {Items.Count} Items")]
	public class PaintState {

		public Stack<PaintContainerState> Containers { get; private set; }= new Stack<PaintContainerState>();

		public Dictionary<String, Object> Items { get; private set; } = new Dictionary<string, object>();
	}
}
