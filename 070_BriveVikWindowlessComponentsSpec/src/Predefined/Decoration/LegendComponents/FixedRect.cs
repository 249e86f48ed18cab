using BriveVik.Common.Interfaces.ControlBehaviour;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration.LegendComponents
{
	/// <summary>
	/// A colour box placed by a legend in one of its cells. The legend positions it, so it cannot
	/// be moved on its own.
	/// </summary>
	public class FixedRect : Rect
	{
		public FixedRect() : base()
		{
		}

		/// <summary>
		/// Always reports that the element cannot be moved.
		/// </summary>
		public override MoveMode MoveMode
		{
			get { return MoveMode.Fixed; }
		}
	}
}
