/*
 * Exposes a rectangle component's appearance to COM clients as the ShapeAppearance enum,
 * converting by number in both directions.
 */
using Lt = BriveVik;

namespace Easymap.AddIn.Elements
{
	using Easymap.AddIn.COM;
	using System.Runtime.InteropServices;

	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IShape))]
	[ComSourceInterfaces(typeof(WindowlessComponentEvents), typeof(LTComponentEvents))]
	public class Shape : Common.WindowlessComponent, IShape
	{
		internal Shape() { }

		/// <summary>
		/// Typed view hiding the base Component, used by Appearance.
		/// </summary>
		internal new Lt.Easymap.Controls.WindowlessComponents.EMRect Component { get { return (Lt.Easymap.Controls.WindowlessComponents.EMRect)base.Component; } }

		///<inheritdoc/>
		public ShapeAppearance Appearance
		{
			get
			{
				return (ShapeAppearance)Component.RectElementAppearance;
			}
			set
			{
				// There is no range check: any ShapeAppearance value, defined or not, is cast
				// straight to RectElementAppearance.
				Component.RectElementAppearance = (BriveVik.WindowlessComponents.Special.Predefined.Decoration.RectElementAppearance)value;
			}
		}

		Common.WindowlessComponentArray IShape.GetChildsAt(Common.Graphics.PointF location, Common.HitTestAccuracy accuracy) => base.GetChildsAt(location, accuracy);
	}
}
