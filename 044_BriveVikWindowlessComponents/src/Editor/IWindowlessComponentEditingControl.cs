/*
 * The contract for a control that edits one WindowlessComponent. It is initialized with the
 * component and a point, reports rectangle, cursor, cancellation and value changes, and applies
 * its value and detaches. A second interface decides whether editing starts.
 */
using System;

namespace BriveVik.WindowlessComponents.Editor
{
	using Drawing;
	using System.Windows.Forms;

	public interface IWindowlessComponentEditingControl
	{
		WindowlessComponent WindowlessComponent
		{
			get;
		}

		bool InitializeEditingControl(WindowlessComponent wc, Point activationPoint);

		void DetachEditingControl();

		bool EditingControlWantsInputKey(Keys keyData, bool hostWantsInputKey);

		bool EditingControlValueChanged { get; set; }

		void ApplyEditingControlValue();

		event EventHandler EditingControlRectangleChanged;

		Rectangle EditingControlRectangle { get; }

		event EventHandler EditingCanceled;

		System.Windows.Forms.Cursor EditingControlCursor { get;  }
	}

	public interface IWindowlessComponentQueryEditorActivation
	{
		/// <summary>
		/// Takes a PointF, unlike the integer Point given to InitializeEditingControl.
		/// </summary>
		bool ShouldStartEditingMode(PointF activationPoint);
	}
}
