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
	}
}
