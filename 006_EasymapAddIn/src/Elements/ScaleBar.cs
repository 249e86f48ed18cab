/*
 * Lets COM clients read and set the map a scale bar measures. Reads wrap the bar's master through
 * the shared Creator on the sheet found for it. Writes assign the given map's GeographicArea
 * directly.
 */
using Lt = BriveVik;

namespace Easymap.AddIn.Elements
{
	using Easymap.AddIn.COM;
	using System.Runtime.InteropServices;

	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IScaleBar))]
	[ComSourceInterfaces(typeof(WindowlessComponentEvents), typeof(LTComponentEvents))]
	public class ScaleBar : Common.WindowlessComponent, IScaleBar
	{
		internal ScaleBar() { }

		internal Lt.WindowlessComponents.Special.Predefined.Decoration.ScaleBar EMScaleBar
		{
			get
			{
				return (Lt.WindowlessComponents.Special.Predefined.Decoration.ScaleBar)Component;
			}
		}

		public Mapping.Map Master
		{
			get
			{
				return (Mapping.Map)Common.Creator.Current.CreateWrapper(EMScaleBar.Master, Common.Creator.Current.FindSheetForWindowlessComponent(this.Document, EMScaleBar.Master));
			}
			set
			{
				// Null is rejected first because GeographicArea is read from the value next.
				if(value == null)
					throw new System.ArgumentNullException();

				EMScaleBar.Master = value.GeographicArea;
			}
		}

		Common.WindowlessComponentArray IScaleBar.GetChildsAt(Common.Graphics.PointF location, Common.HitTestAccuracy accuracy) => base.GetChildsAt(location, accuracy);
	}
}
