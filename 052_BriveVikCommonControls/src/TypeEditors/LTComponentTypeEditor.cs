using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms.Design;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Controls.PropertyEditors.SettingsGridInternals;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.Graphics;
using BriveVik.Common.UIElements;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;

namespace BriveVik.Common.Controls.TypeEditors
{
	/// <summary>
	/// Drop-down editor for component-valued properties: lists the standard values of the
	/// property's converter in a <see cref="TypeDescriptionTreeView"/> and paints the value's icon,
	/// both through <see cref="Descriptor"/>.
	/// </summary>
	public class LTComponentTypeEditor : LTTypeEditor
	{
		private IWindowsFormsEditorService edSvc;

		public LTComponentTypeEditor()
		{
			Descriptor = UITypeDescriptor.Default;
		}

		/// <summary>
		/// Describes the values in the list and in <see cref="PaintValue"/>; null means
		/// <see cref="UITypeDescriptor.Default"/>.
		/// </summary>
		public UITypeDescriptor Descriptor { get; set; }

		private UITypeDescriptor CurrentDescriptor
		{
			get { return Descriptor ?? UITypeDescriptor.Default; }
		}

		public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return LTTypeEditorEditStyle.DropDown;
		}

		public override bool IsDropDownResizable
		{
			get { return true; }
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			edSvc = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (edSvc == null)
				return value;

			// Without standard values there is nothing to list; the value is returned unchanged. Without a property, the
			// edited object's IUITypeDescriptorEditService offers them (a settings grid row its own).
			if (context == null || context.PropertyDescriptor == null && !(context.Instance is IUITypeDescriptorEditService))
				return value;
			var converter = context.PropertyDescriptor != null ? context.PropertyDescriptor.Converter : new UITypeDescriptorEditServiceConverter();
			if (converter == null || !converter.GetStandardValuesSupported(context))
				return value;

			var tree = new TypeDescriptionTreeView();
			tree.Descriptor = CurrentDescriptor;
			tree.SelectedItem = value;
			// A settings grid row lists its own values; null ("none") stands there as an entry with the row's text for it, as in the grid's boxes.
			var row = context.PropertyDescriptor == null ? context.Instance as SettingsGridItem : null;
			tree.DataSource = row == null ? (object)converter.GetStandardValues(context) : row.GetStandardValues().Select(v => v ?? new DropDownEntry { Text = row.Converter?.ConvertToString(null) }).ToList();
			tree.PrepareShow();
			tree.Width = tree.DropDownWidth;
			tree.SelectedItemChanged += tree_SelectedItemChanged;
			try
			{
				edSvc.DropDownControl(tree);
			}
			finally
			{
				tree.SelectedItemChanged -= tree_SelectedItemChanged;
			}

			// No selection keeps the old value; an entry gives its value.
			if (tree.SelectedItem is DropDownEntry entry)
				return entry.Value;
			if (tree.SelectedItem != null)
				return tree.SelectedItem;
			return value;
		}

		private void tree_SelectedItemChanged(object sender, EventArgs e)
		{
			if (edSvc != null)
				edSvc.CloseDropDown();
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Paints the icon the descriptor gives for the value; null values paint nothing.
		/// </summary>
		public override void PaintValue(PaintValueEventArgs e)
		{
			base.PaintValue(e);
			if (e.Value == null)
				return;

			var description = CurrentDescriptor.GetTypeDescription(e.Value, null, e.Bounds.Size);
			var icon = description.GetIcon(new IconProviderArgs(e.Bounds.Size, Color.Transparent, e.Graphics.DrawingFactory));
			if (icon != null)
				e.Graphics.DrawImage(icon, e.Bounds);
		}
	}
}
