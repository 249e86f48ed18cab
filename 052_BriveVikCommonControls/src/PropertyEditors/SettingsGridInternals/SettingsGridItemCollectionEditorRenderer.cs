using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace BriveVik.Common.Controls.PropertyEditors.SettingsGridInternals
{
	/// <summary>
	/// Renderer des ControlItemEditorToolStip
	/// </summary>
	public class SettingsGridItemCollectionEditorRenderer : ToolStripProfessionalRenderer
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public SettingsGridItemCollectionEditorRenderer()
			: base(new SettingsGridItemCollectionEditorColorTable())
		{
			// The color table gets a back reference to this renderer right after construction.
			RoundedEdges = false;
			((SettingsGridItemCollectionEditorColorTable)ColorTable).Renderer = this;
		}

		/// <summary>
		/// Attached toolstrip
		/// </summary>
		public ToolStrip AttachedToolstrip
		{
			get;
			set;
		}

		/// <summary>
		/// Farben
		/// </summary>
		public static Color ButtonBackColor = Color.LightGray;
		/// <summary>
		/// Farben
		/// </summary>
		public static Color ButtonForeColor = Color.Black;
		/// <summary>
		/// Farben
		/// </summary>
		public static Color ButtonBorderColor = Color.DarkGray;

		/// <summary>
		/// Zeichnet den Hintergrund eines SplitButtons
		/// </summary>
		/// <param name="e">Das entsprechende Renderargument</param>
		protected override void OnRenderSplitButtonBackground(ToolStripItemRenderEventArgs e)
		{
			ToolStripSplitButton button = e.Item as ToolStripSplitButton;
			if (button == null)
			{
				return;
			}
			Rectangle dropDownRect = button.DropDownButtonBounds;
			// The drop-down part is widened to be square minus 2 pixels; for height 22 and width
			// 12 it grows by 8 to 20 and shifts left by 8.
			int factor = dropDownRect.Height - dropDownRect.Width - 2;
			dropDownRect.Width += factor;
			dropDownRect.X -= factor;
			dropDownRect.Height -= 1;

			if (ComboBoxRenderer.IsSupported)
			{
				ComboBoxState state = ComboBoxState.Normal;
				IMouseOverDropDownButton amd = button as IMouseOverDropDownButton;
				// Later states win: disabled overrides pressed, which overrides hot.
				if (amd != null && amd.IsMouseOverDropDownButton)
				{
					state = ComboBoxState.Hot;
				}
				if (button.Pressed)
				{
					state = ComboBoxState.Pressed;
				}
				if (!button.Enabled)
				{
					state = ComboBoxState.Disabled;
				}
				ComboBoxRenderer.DrawDropDownButton(e.Graphics, dropDownRect, state);
			}
			else
			{
				using (SolidBrush backgroundColor = new SolidBrush(ButtonBackColor))
				{
					e.Graphics.FillRectangle(backgroundColor, dropDownRect);
				}
				DrawArrow(new ToolStripArrowRenderEventArgs(e.Graphics, e.Item, dropDownRect, ButtonForeColor, ArrowDirection.Down));
				// A zero width pen draws a one pixel border.
				using (Pen buttonBorder = new Pen(ButtonBorderColor, 0f))
				{
					e.Graphics.DrawRectangle(buttonBorder, dropDownRect);
				}
			}
		}


		/// <summary>
		/// Überschreibt die Hintergrundanzeige des ControlItemEditor
		/// </summary>
		/// <param name="e">Das entsprechende Renderargument</param>
		protected override void OnRenderToolStripContentPanelBackground(ToolStripContentPanelRenderEventArgs e)
		{
			base.OnRenderToolStripContentPanelBackground(e);
		}

		/// <summary>
		/// Überschreibt den Zeichenvorgang für Elemente im Itemeditor
		/// </summary>
		/// <param name="e">Das entsprechende Renderargument</param>
		protected override void OnRenderItemBackground(ToolStripItemRenderEventArgs e)
		{
			base.OnRenderItemBackground(e);
		}

		/// <summary>
		/// Überschreibt die Hintergrundanzeige des ControlItemEditor
		/// </summary>
		/// <param name="e">Das entsprechende Renderargument</param>
		protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
		{
			base.OnRenderToolStripBackground(e);
		}

		/// <summary>
		/// Überschreibt die Hintergrundanzeige des ControlItemEditor
		/// </summary>
		/// <param name="e">Das entsprechende Renderargument</param>
		protected override void OnRenderToolStripPanelBackground(ToolStripPanelRenderEventArgs e)
		{
			base.OnRenderToolStripPanelBackground(e);
		}

		/// <summary>
		/// Überschreibt die Buttonanzeige des ControlItemEditor
		/// </summary>
		/// <param name="e">Das entsprechende Renderargument</param>
		protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
		{
			if (VisualStyleRenderer.IsSupported && VisualStyleInformation.IsEnabledByUser)
			{
				VisualStyleElement element = VisualStyleElement.Button.PushButton.Normal;
				if (e.Item.Selected)
				{
					element = VisualStyleElement.Button.PushButton.Hot;
				}
				if (e.Item.Pressed)
				{
					element = VisualStyleElement.Button.PushButton.Pressed;
				}
				if (!e.Item.Enabled)
				{
					element = VisualStyleElement.Button.PushButton.Disabled;
				}
				VisualStyleRenderer renderer = new VisualStyleRenderer(element);
				Rectangle maxRectangle = new Rectangle(Point.Empty, e.Item.Size);
				// The height shrinks by one so the bottom edge of the theme background stays
				// inside the item.
				maxRectangle.Height -= 1;
				renderer.DrawBackground(e.Graphics, maxRectangle, maxRectangle);
				return;
			}
			base.OnRenderButtonBackground(e);
		}
	}
}
