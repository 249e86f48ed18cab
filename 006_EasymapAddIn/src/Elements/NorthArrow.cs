/*
 * Exposes a NorthernArrow component's drawing style to COM clients as the NorthArrowStyle enum.
 */
using Lt = BriveVik;

namespace Easymap.AddIn.Elements
{
	using Easymap.AddIn.COM;
	using System.Runtime.InteropServices;

	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(INorthArrow))]
	[ComSourceInterfaces(typeof(WindowlessComponentEvents), typeof(LTComponentEvents))]
	public class NorthArrow : Common.WindowlessComponent, INorthArrow
	{
		internal NorthArrow()
		{
		}

		/// <summary>
		/// Cast view of the shared Component, used by Style.
		/// </summary>
		internal Lt.WindowlessComponents.Special.Predefined.Decoration.NorthernArrow EMNorthernArrow
		{
			get
			{
				return (Lt.WindowlessComponents.Special.Predefined.Decoration.NorthernArrow)Component;
			}
		}

		///<inheritdoc/>
		public NorthArrowStyle Style
		{
			get
			{
				// The style is stored as an int. The enum cast maps it by number, so any int,
				// defined or not, comes back unchanged.
				return (NorthArrowStyle)EMNorthernArrow.NorthernArrowType;
			}
			set
			{
				EMNorthernArrow.NorthernArrowType = (int)value;
			}
		}

		Common.WindowlessComponentArray INorthArrow.GetChildsAt(Common.Graphics.PointF location, Common.HitTestAccuracy accuracy) => base.GetChildsAt(location, accuracy);
	}
}
