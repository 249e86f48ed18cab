/*
 * Offers the save and restore helpers of BriveVik.Drawing.GraphicsStateHelper as extension methods
 * on System.Drawing.Graphics. Each call wraps the Graphics in a new WFGraphics and forwards to the
 * method of the same name there. The IGraphicsStateEx that a Save method returns is what the
 * matching Restore method takes. Overloads without a mode argument use the static
 * GraphicsStateMode.
 */
using BriveVik.Common;
using BriveVik.Drawing;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BriveVik.Drawing.Winforms {
	public static class GraphicsStateHelper {
		/// <summary>
		/// Default mode is MatrixModified until something assigns another value.
		/// </summary>
		static GraphicsStateHelper () => GraphicsStateMode = GraphicsStateModes.MatrixModified;
		/// <summary>
		/// Read on every call that has no forcedMode, so a change here affects all later transform
		/// and clip saves made through the shorter overloads.
		/// </summary>
		public static GraphicsStateModes GraphicsStateMode { get; set; }

		public static IGraphicsStateEx SaveTransform (this Graphics g) => SaveTransform(g, false, GraphicsStateMode);
		public static IGraphicsStateEx SaveTransform (
			this Graphics g,
			bool makeOldStatePropertyAvailable) => SaveTransform(g, makeOldStatePropertyAvailable, GraphicsStateMode);
		public static IGraphicsStateEx SaveTransform (
			this Graphics g,
			bool makeOldStatePropertyAvailable,
			GraphicsStateModes forcedMode) {
			var g1 = new WFGraphics(g);
			return BriveVik.Drawing.GraphicsStateHelper.SaveTransform(g1, makeOldStatePropertyAvailable, forcedMode);
		}

		public static void RestoreTransform (this Graphics g, IGraphicsStateEx gsEx) {
			var g1 = new WFGraphics(g);
			BriveVik.Drawing.GraphicsStateHelper.RestoreTransform(g1, gsEx);
		}

		public static IGraphicsStateEx SaveClip (this Graphics g) => SaveClip(g, false, GraphicsStateMode);
		public static IGraphicsStateEx SaveClip (
			this Graphics g,
			bool makeOldStatePropertyAvailable) => SaveClip(g, makeOldStatePropertyAvailable, GraphicsStateMode);
		public static IGraphicsStateEx SaveClip (
			this Graphics g,
			bool makeOldStatePropertyAvailable,
			GraphicsStateModes forcedMode) {
			var g1 = new WFGraphics(g);
			return BriveVik.Drawing.GraphicsStateHelper.SaveClip(g1, makeOldStatePropertyAvailable, forcedMode);
		}

		public static void RestoreClip (this Graphics g, IGraphicsStateEx gsEx) {
			var g1 = new WFGraphics(g);
			BriveVik.Drawing.GraphicsStateHelper.RestoreClip(g1, gsEx);
		}

		/// <summary>
		/// SaveAll takes no mode, so GraphicsStateMode plays no part in it.
		/// </summary>
		public static IGraphicsStateEx SaveAll (this Graphics g) => SaveAll(g, false);
		public static IGraphicsStateEx SaveAll (
			this Graphics g,
			bool makeOldStatePropertyAvailable) {
			var g1 = new WFGraphics(g);
			return BriveVik.Drawing.GraphicsStateHelper.SaveAll(g1, makeOldStatePropertyAvailable);
		}

		public static void RestoreAll (this Graphics g, IGraphicsStateEx gsEx) {
			var g1 = new WFGraphics(g);
			BriveVik.Drawing.GraphicsStateHelper.RestoreAll(g1, gsEx);
		}
	}
}
