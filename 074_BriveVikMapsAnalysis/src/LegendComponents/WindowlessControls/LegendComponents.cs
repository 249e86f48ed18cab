/*
 * Two legend components for analysis types: a fixed rectangle and a fixed text element. Both
 * extend library decoration classes and add the ISubordinateComponent interface. The text element
 * registers its type with the property-spec description provider and sets empty-string sizing to
 * GiveHint. It also reports that it cannot be moved.
 */
using BriveVik.Common.Interfaces.ControlBehaviour;

using BriveVik.Common.PropertyGrid;
using BriveVik.Common.ComponentModel;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration.LegendComponents;

using BriveVik.Maps.Layout;

using BriveVik.Drawing;


namespace BriveVik.Maps.Analysis.LegendComponents.WindowlessControls
{
	#region Analysentypspezifische Legendenelemente
	/// <summary>
	/// Umgang mit analysentypspezifischen Legendenkomponenten  
	/// </summary>
	public class FixedRect : BriveVik.WindowlessComponents.Special.Predefined.Decoration.LegendComponents.FixedRect, ISubordinateComponent
	{
		public FixedRect() : base()
		{
		}
	}

	/// <summary>
	/// TextElement gilt als nicht skalierbar von außen.
	/// </summary>
	public class FixedTextElement : BriveVik.WindowlessComponents.Special.Predefined.Decoration.TextElement, ISubordinateComponent
	{
		#region con/destructor
		static FixedTextElement()
		{
			// A static constructor runs once per type, before first use, so this registration
			// happens once and not per instance.
			LtPropertySpecTypeDescriptionProvider.Register(typeof(FixedTextElement));
		}
		/// <summary>
		/// Konstruktor
		/// </summary>
		public FixedTextElement() : base()
		{
			EmptyStringSizing = EmptyStringSizingModes.GiveHint;
		}
		#endregion

		#region Overridables
		public override MoveMode MoveMode
		{
			// MoveMode.No is returned unconditionally, whatever the base class would report.
			get { return MoveMode.No; }
		}
		#endregion
	}
	#endregion
}
