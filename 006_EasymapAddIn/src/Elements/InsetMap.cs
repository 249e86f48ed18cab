/*
 * Exposes a Lupe component to COM clients as an inset map whose followed map can be read and set.
 * Reads wrap the Lupe's master through the shared Creator on the sheet found for it. Writes pass
 * the given map's GeographicArea down, cast to a zoomable container.
 */
using Lt = BriveVik;

namespace Easymap.AddIn.Elements
{
	using Easymap.AddIn.COM;
	using System.Runtime.InteropServices;

	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IInsetMap))]
	[ComSourceInterfaces(typeof(WindowlessComponentEvents), typeof(LTComponentEvents))]
	public class InsetMap : Common.WindowlessComponent, IInsetMap
	{
		internal InsetMap()
		{
		}

		/// <summary>
		/// Casts the shared Component to a Lupe; an InvalidCastException follows if the wrapped
		/// component is of another type.
		/// </summary>
		internal Lt.WindowlessComponents.Special.Predefined.Lupe EMLupe
		{
			get { return (Lt.WindowlessComponents.Special.Predefined.Lupe)Component; }
		}

		///<inheritdoc/>
		public Mapping.Map Master
		{
			get
			{
				return (Mapping.Map)Common.Creator.Current.CreateWrapper(EMLupe.Master, Common.Creator.Current.FindSheetForWindowlessComponent(this.Document, EMLupe.Master));
			}
			set
			{
				// Null is rejected first because GeographicArea is read from the value next.
				if(value == null)
					throw new System.ArgumentNullException();

				EMLupe.Master = (Lt.WindowlessComponents.WindowlessZoomableContainer)value.GeographicArea;
			}
		}

		Common.WindowlessComponentArray IInsetMap.GetChildsAt(Common.Graphics.PointF location, Common.HitTestAccuracy accuracy) => base.GetChildsAt(location, accuracy);
	}
}
