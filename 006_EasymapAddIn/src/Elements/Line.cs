/*
 * Presents an Arrow component to COM clients as a straight line with start and end points, a cap
 * at each end and a read-only angle. Points are converted between the add-in's PointF,
 * System.Drawing.PointF and the Lt type. Caps are cast between the two LineCap enums by numeric
 * value, so the enums must keep matching numbers.
 */
using Lt = BriveVik;

namespace Easymap.AddIn.Elements
{
	using Easymap.AddIn.COM;
	using System.Runtime.InteropServices;
	using Lt.Drawing.Winforms;

	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(ILine))]
	[ComSourceInterfaces(typeof(WindowlessComponentEvents), typeof(LTComponentEvents))]
	public class Line : Common.WindowlessComponent, ILine
	{
		internal Line()
		{
		}

		/// <summary>
		/// Every member below reads or writes this cast view of the shared Component.
		/// </summary>
		internal Lt.WindowlessComponents.Special.Predefined.Decoration.Arrow Arrow => (Lt.WindowlessComponents.Special.Predefined.Decoration.Arrow)Component;

		///<inheritdoc/>
		public float Angle => Arrow.Angle;

		///<inheritdoc/>
		public Common.Graphics.PointF StartPoint
		{
			get
			{
				return (Common.Graphics.PointF)Arrow.StartPoint.ToGDI();
			}
			set
			{
				Arrow.StartPoint = ((System.Drawing.PointF)value).FromGDI();
			}
		}

		///<inheritdoc/>
		public Common.Graphics.PointF EndPoint
		{
			get
			{
				return (Common.Graphics.PointF)Arrow.EndPoint.ToGDI();
			}
			set
			{
				Arrow.EndPoint = ((System.Drawing.PointF)value).FromGDI();
			}
		}

		///<inheritdoc/>
		public Common.Graphics.LineCap StartCap
		{
			get
			{
				return (Common.Graphics.LineCap)Arrow.LineCapStart;
			}
			set
			{
				// An enum cast keeps the number, so an undefined value passes through unchecked.
				Arrow.LineCapStart = (Lt.Drawing.Drawing2D.LineCap)value;
			}
		}

		///<inheritdoc/>
		public Common.Graphics.LineCap EndCap
		{
			get
			{
				return (Common.Graphics.LineCap)Arrow.LineCapEnd;
			}
			set
			{
				Arrow.LineCapEnd = (Lt.Drawing.Drawing2D.LineCap)value;
			}
		}

		Common.WindowlessComponentArray ILine.GetChildsAt(Common.Graphics.PointF location, Common.HitTestAccuracy accuracy) => base.GetChildsAt(location, accuracy);
	}
}
