/*
 * Walks a control tree and gives each ToolStrip it reaches the renderer, checking
 * AmbientColorTheming's exception info for every control's type. A custom renderer callback can
 * replace the renderer for that control and everything below it. ExceptControl skips the control
 * and its children, and ExceptChilds stops further descent. The walk does not look inside a strip,
 * and with initProperties each strip gets the Init call for its kind.
 */
using System.Windows.Forms;

namespace BriveVik.Theming.Winforms {
	public static class ToolstripHelper {

		public static void ApplyRenderer(ToolStripRenderer r, Control c, bool recursive = true, bool initProperties = true) {
			IntlApplyRendererRec(r, c, recursive, initProperties);
		}


		static void IntlApplyRendererRec(ToolStripRenderer r, Control c, bool recursive, bool initProperties) {
			ToolStrip ts = c as ToolStrip;

			var exceptedTypeInfo = AmbientColorTheming.GetExceptedTypeInfo(c.GetType());
			if(exceptedTypeInfo!=null && exceptedTypeInfo.CustomToolstripRenderer != null) {
				r = exceptedTypeInfo.CustomToolstripRenderer(c,r);
			}
			if(exceptedTypeInfo!=null && exceptedTypeInfo.ExceptControl) {
				return ;
			}
			if(exceptedTypeInfo!=null && exceptedTypeInfo.ExceptChilds) {
				recursive = false;
			}
			if(ts != null) {
				ts.Renderer = r;

				if(initProperties) {
					StatusStrip st = ts as StatusStrip;
					if(st != null)
						ThemedToolstripRenderer.InitStatusstrip(st);

					MenuStrip ms = ts as MenuStrip;
					if(ms != null)
						ThemedToolstripRenderer.InitMenustrip(ms);

					// Any strip that is neither a status strip nor a menu strip, a
					// ContextMenuStrip included, gets InitToolstrip.
					if(ms == null && st == null)
						ThemedToolstripRenderer.InitToolstrip(ts);
				}
			} else {
				if(recursive)
					foreach(Control ctrl in c.Controls) {
						IntlApplyRendererRec(r, ctrl, recursive, initProperties);
					}
			}
		}

	}
}
