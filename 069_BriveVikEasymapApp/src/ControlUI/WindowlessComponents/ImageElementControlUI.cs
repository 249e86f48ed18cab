/*
 * Binds like any windowless component and then keeps the component as an ImageElement; m_Image is
 * null for any other type.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents
{
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class ImageElementControlUI : WindowlessComponentControlUI
	{
		private ImageElement m_Image;

		#region Control-Inhalt laden
		public override void Bind(ILTComponent o)
		{	
			base.Bind (o);
			m_Image = o as ImageElement;
		}

		#endregion
	}
}
