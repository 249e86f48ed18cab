/*
 * Combinable uint flags for pan gestures; the later names are aliases that reuse the same bits.
 */
using System;

namespace BriveVik.Common.Controls.Touch {
	[Flags()]
	public enum PanGestures : uint {
		None = 0x00000000,
		SingleFingerVertical = 0x00000002,
		SingleFingerHorizontal = 0x00000004,
		UseGutter = 0x00000008,
		UseInertia = 0x00000010,

		// Further names the callers use for the values above.
		Vertical = SingleFingerVertical,
		PanWithSingleFingerVertically = SingleFingerVertical,
		PanWithSingleFingerHorizontally = SingleFingerHorizontal,
		PanWithGutter = UseGutter,
		/// <summary>
		/// AnyDirection is 2 | 4 = 6, meaning both single-finger directions.
		/// </summary>
		AnyDirection = SingleFingerVertical | SingleFingerHorizontal,
		/// <summary>
		/// All is 2 | 4 | 8 | 16 = 0x1E; bit value 1 is never set.
		/// </summary>
		All = SingleFingerVertical | SingleFingerHorizontal | UseGutter | UseInertia
	}
}
