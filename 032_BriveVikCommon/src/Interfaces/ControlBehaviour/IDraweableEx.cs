namespace BriveVik.Common.Interfaces.ControlBehaviour {
	/// <summary>
	/// Drawing quality values.
	/// </summary>
	public enum DrawingQualities {
		/// <summary>
		/// Quick trades drawing quality for speed; High favours quality.
		/// </summary>
		Quick,
		High
	}

	/// <summary>
	/// Defines a Draw overload that must be honored by anything that claims this interface.
	/// </summary>
	public interface IDraweableEx {
		/// <summary>
		/// Draw everything in the subject class' Graphics surface.
		/// </summary>
		/// <param name="dh">Drawing hints.</param>
		void Draw(IDrawingHints dh);
	}
}
