namespace BriveVik.WindowlessComponents
{
	/// <summary>
	/// Explicit values keep the numbers stable for anything that stores or compares them as
	/// integers.
	/// </summary>
	public enum MessageTypes
	{
		Mouse_Move = 1,
		Mouse_Down = 2,
		Mouse_Up = 3,
		Mouse_DoubleClick = 4,
		Mouse_Click = 5,
		Mouse_Leave = 6,
		GotFocus = 7,
		LostFocus = 8,
		KeyDown = 9,
		KeyPress = 10,
		KeyUp = 11,
		DragDrop = 12,
		DragOver = 13,
		GiveFeedback = 14,
		QueryContinueDrag = 15,
		Paint = 16,
		Select = 17,
		Mouse_Hover = 18,
		TooltipRequested = 19,
		Gesture_Notify = 20,
		Update_Cursor = 21,
		LinkRequested = 22,
		Mouse_Wheel = 23,
		Mouse_Enter = 24,
		Mouse_Activate = 25,
		// Kinds of hit test (GetAtEventArgs) the components answer for themselves.
		GetGeometry = 26,
		GetMetadata = 27,
		GetLTPropertyKey = 28,
		GetBubbleMouseClickForTooltip = 29,
		GetInPoly = 30,

		// Further names the callers use for the values above.
		MouseMove = Mouse_Move,
		MouseDrag = Mouse_Move,
		MouseDown = Mouse_Down,
		MouseUp = Mouse_Up,
		MouseDoubleClick = Mouse_DoubleClick,
		MouseClick = Mouse_Click,
		MouseLeave = Mouse_Leave,
		MouseHover = Mouse_Hover,
		Hover = Mouse_Hover,
		MouseWheel = Mouse_Wheel,
		MouseEnter = Mouse_Enter,
		MouseActivate = Mouse_Activate,
		/// <summary>
		/// The mouse modes handle it like a leave (see BaseMouseMode).
		/// </summary>
		GetAt = Mouse_Leave,
		Getat = GetAt,
		WM_DRAGDROP = DragDrop,
		WM_DRAGOVER = DragOver,
		OnPaint = Paint,
		GetTooltip = TooltipRequested,
		GetTooltips = TooltipRequested,
		GestureNotify = Gesture_Notify,
		UpdateCursor = Update_Cursor,
		Link = LinkRequested,
		Geometrie = GetGeometry,
		Metadata = GetMetadata,
	}
}
