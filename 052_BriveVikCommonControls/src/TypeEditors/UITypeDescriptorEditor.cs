using System;
using System.ComponentModel;
using BriveVik.Common.UIElements;
using BriveVik.Drawing.Design;

namespace BriveVik.Common.Controls.TypeEditors
{
	/// <summary>
	/// Drop-down editor like <see cref="LTComponentTypeEditor"/>, but the values are described by
	/// the <see cref="UITypeDescriptor"/> that the edited object hands out for the property
	/// (through <see cref="IUITypeDescriptorEditService"/>), e.g. columns with their icons.
	/// </summary>
	public class UITypeDescriptorEditor : LTComponentTypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			Descriptor = context.GetUITypeDescriptorInfos().UITypeDescriptor;
			return base.EditValue(context, provider, value);
		}

		public override void PaintValue(PaintValueEventArgs e)
		{
			Descriptor = e.Context.GetUITypeDescriptorInfos().UITypeDescriptor;
			base.PaintValue(e);
		}
	}
}
