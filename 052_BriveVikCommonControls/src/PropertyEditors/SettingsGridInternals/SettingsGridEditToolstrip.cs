/*
 * Tool strip that is exempt from ambient color theming and is drawn by its own
 * item-collection-editor renderer, which holds a reference back to this strip.
 */
using System.Windows.Forms;
using BriveVik.Theming.Winforms;

namespace BriveVik.Common.Controls.PropertyEditors.SettingsGridInternals
{
	class SettingsGridEditToolstrip : ToolStrip
	{
		static SettingsGridEditToolstrip()
		{
			// Runs once for the type, before the first instance is created.
			AmbientColorTheming.ExceptFromTheming(typeof(SettingsGridEditToolstrip), true);
		}
		public SettingsGridEditToolstrip()
			: base()
		{
			var renderer = new SettingsGridItemCollectionEditorRenderer();
			this.Renderer = renderer;
			renderer.AttachedToolstrip = this;
		}

		protected override void OnRendererChanged(System.EventArgs e)
		{
			base.OnRendererChanged(e);
		}
	}
}
