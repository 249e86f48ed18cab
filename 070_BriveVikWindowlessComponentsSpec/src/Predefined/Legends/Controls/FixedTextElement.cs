/*
 * Scriptable text element used inside legends; its static constructor registers the type for
 * property-grid descriptions, and it reports MoveMode.Ignore so it is not moved.
 */
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration.Scriptable;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.Controls
{
	public class FixedTextElement : ScriptableTextElement, ISubordinateComponent
	{
		static FixedTextElement() => LtPropertySpecTypeDescriptionProvider.Register(typeof(FixedTextElement));

		public FixedTextElement()
		{
			// Empty text is still given a minimal box rather than no size.
			EmptyStringSizing = EmptyStringSizingModes.TreatAsMinimalBox;
		}

		public override Common.Interfaces.ControlBehaviour.MoveMode MoveMode => Common.Interfaces.ControlBehaviour.MoveMode.Ignore;
	}
}
