using System;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.PropertyEditors.SettingsGridInternals {
	/// <summary>
	/// A custom ProfessionalColorTable that picks up the backcolor of the strip and sets it to
	///  the image margin gradient colors, which causes the margin to use the same color.
	/// </summary>
	public class SettingsGridItemCollectionEditorColorTable : ProfessionalColorTable {
		internal SettingsGridItemCollectionEditorColorTable() {
		}

		internal SettingsGridItemCollectionEditorRenderer Renderer { get; set; }

		/// <summary>
		/// Falls back to SystemColors.Control until a renderer with an attached strip is set, so
		/// the margin never paints with an unset color.
		/// </summary>
		private System.Drawing.Color ToolStripBackground
		  => Renderer?.AttachedToolstrip?.BackColor ?? System.Drawing.SystemColors.Control;

		public override System.Drawing.Color ImageMarginGradientBegin {
			get {
				return ToolStripBackground;
			}
		}

		public override System.Drawing.Color ImageMarginGradientEnd {
			get {
				return ToolStripBackground;
			}
		}

		public override System.Drawing.Color ImageMarginGradientMiddle {
			get {
				return ToolStripBackground;
			}
		}

		public override System.Drawing.Color ToolStripBorder {
			get {
				return base.ToolStripBorder;
			}
		}

		public override System.Drawing.Color MenuBorder {
			get {
				return base.MenuBorder;
			}
		}

		public override System.Drawing.Color MenuItemSelected {
			get {
				return System.Drawing.SystemColors.Highlight;
			}
		}

		public override System.Drawing.Color MenuItemBorder {
			get {
				return base.MenuItemBorder;
			}
		}
	}

	/// <summary>
	/// There might be a more elegant way to achieve the same thing, but this was the necessary
	/// path I found through the Winforms maze.
	/// </summary>
	internal class ToolStripSplitButtonFixedMenuWidth : ToolStripSplitButton, IMouseOverDropDownButton {

		private bool _isMouseOverDropDownButton;

		public ToolStripSplitButtonFixedMenuWidth() {
		}

		protected override ToolStripDropDown CreateDefaultDropDown() {
			return new ToolStripDropDownMenuFixedWidth(this);
		}

		protected override void OnMouseMove(MouseEventArgs mea) {
			base.OnMouseMove(mea);
			// Recomputed on every move because the pointer can slide between the button body and
			// its arrow without leaving the item.
			IsMouseOverDropDownButton = DropDownButtonBounds.Contains(mea.Location);
		}

		protected override void OnMouseLeave(EventArgs e) {
			base.OnMouseLeave(e);
			// Leaving the item clears the flag, since no further move event arrives to reset it.
			IsMouseOverDropDownButton = false;
		}

		public bool IsMouseOverDropDownButton {
			get {
				return _isMouseOverDropDownButton;
			}
			set {
				// Repaints only when the value changes, so repeated mouse moves over the same area
				// don't trigger redraws.
				if(value == _isMouseOverDropDownButton) {
					return;
				}
				_isMouseOverDropDownButton = value;
				Invalidate();
			}
		}
	}

	internal class ToolStripDropDownMenuFixedWidth : ToolStripDropDownMenu {

		private ToolStripSplitButtonFixedMenuWidth _ToolStripSplitButtonFixedMenuWidth;

		public ToolStripDropDownMenuFixedWidth(ToolStripSplitButtonFixedMenuWidth owner) {
			_ToolStripSplitButtonFixedMenuWidth = owner;
			// Setting OwnerItem links the menu to the split button it drops from.
			OwnerItem = owner;
		}

		public int ForcedWidth { get; set; }

		protected override System.Drawing.Size MaxItemSize {
			get {
				var ms = base.MaxItemSize;
				// Zero or negative means no fixed width, so the measured size is used; e.g.
				// ForcedWidth 200 with a measured 150x22 yields 200x22.
				if(ForcedWidth <= 0) {
					return ms;
				}
				return new System.Drawing.Size(ForcedWidth, ms.Height);
			}
		}

	}
}
