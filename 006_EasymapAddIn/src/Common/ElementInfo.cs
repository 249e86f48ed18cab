/*
 * Exposes one element info entry to COM as read-only properties. The entry sits in a replaceable
 * field set by SetInfo, which returns the same instance so one object can be reused for many
 * entries. Bounds and points are converted to GDI form, then cast to the add-in's own rectangle
 * and point types.
 */
using System;
using Easymap.AddIn.COM;
using BriveVik.Drawing.Winforms;

namespace Easymap.AddIn.Common
{
	[System.Runtime.InteropServices.ComDefaultInterface(typeof(Easymap.AddIn.COM.IElementInfo))]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.ComVisible(true)]
	public sealed class ElementInfo : BaseObject, Easymap.AddIn.COM.IElementInfo
	{
		private BriveVik.WindowlessComponents.Special.Predefined.ElementInfo.IElementInfo _Info;
		internal ElementInfo()
		{

		}

		internal ElementInfo SetInfo(BriveVik.WindowlessComponents.Special.Predefined.ElementInfo.IElementInfo info)
		{
			_Info = info;
			return this;
		}
		public int Index
		{
			get { return _Info.Index; }
		}

		public object Key
		{
			get { return _Info.Key; }
		}

		public bool Visible
		{
			get { return _Info.GetVisible(); }
		}

		public Common.Graphics.RectangleF BoundingBox
		{
			get { return (Common.Graphics.RectangleF)_Info.GetBoundingBox().ToGDI(); }
		}

		public Common.Graphics.PointF RepresentativePoint
		{
			get { return (Common.Graphics.PointF)_Info.GetRepresentativePoint().ToGDI(); }
		}
	}
}
