/*
 * Copies the part of the map's drawing surface that lies inside the map container to the
 * clipboard, both as a bitmap and as a metafile. The surface's location is mapped through its
 * parent's composite transform, and the resulting bounds are clipped to the container's rectangle.
 * If nothing is left, an error message is shown. Otherwise the map is rendered twice, once through
 * a BMP format and once through a metafile format, with the Draw handler doing the painting each
 * time. A status text is shown while this runs and is cleared in a finally block.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.DragDropHelper;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Export.ImageFormats;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.Controls.MapView_.Commands
{
	using WindowlessComponents = global::BriveVik.WindowlessComponents;
	#region CommandAusschnittKopieren
	[CommandOrdinal(111)]
	[Category("Edit\\CopyPaste")]
	public class CommandAusschnittKopieren : MapViewCommand
	{
		public CommandAusschnittKopieren(IContainer c) : base(c, MapView_Command_Resources.CommandAusschnittKopieren_Text) 
			=> this.InitializeComponent();

		private LocalizedText localizedTextKopiereBitmap;
		private LocalizedText localizedTextBildLeer;
		private IContainer components;

		private void InitializeComponent()
		{
			this.components = new Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommandAusschnittKopieren));
			this.localizedTextKopiereBitmap = new LocalizedText(this.components);
			this.localizedTextBildLeer = new LocalizedText(this.components);
			resources.ApplyResources(this.localizedTextKopiereBitmap, "localizedTextKopiereBitmap");
			resources.ApplyResources(this.localizedTextBildLeer, "localizedTextBildLeer");
		}

		/// <summary>
		/// The map view is the status sink; SetStatus does nothing while it is null.
		/// </summary>
		public WindowlessComponents.Special.Mouse.IStatusReportCallback StatusReportCallback => MapView;

		private void SetStatus(string status)
		{
			if (StatusReportCallback == null)
				return;
			StatusReportCallback.SetStatus(status, null);
		}

		/// <summary>
		/// TrueForAll is true for an empty list, so with nothing selected the command is visible
		/// whenever a container exists.
		/// </summary>
		protected override bool CalcVisible()
		{
			if (MapContainer == null)
				return false;
			return MapContainer.SelectedObjects.TrueForAll(Edit.CommandCopy.EnableCopy);
		}

		protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs))
				return;
			if (MapContainer == null)
				throw new System.InvalidOperationException();

			var parent = commandExecuteArgs.GetParentWindow();
			// The surface location is mapped into container coordinates and then clipped to the
			// container. For example, if the bounds run from (-50,-20) to (900,700) in an 800x600
			// container, lct becomes (0,0,800,600).
			var tpParallelogram = MapContainer.Zeichenflaeche.Location;
			tpParallelogram = tpParallelogram.Transform(MapContainer.Zeichenflaeche.Parent.CompositeTransform);
			var containerBounds = new Drawing.RectangleF(0, 0, MapContainer.Width, MapContainer.Height);
			var lct = tpParallelogram.Bounds;
			lct.Intersect(containerBounds);
			// The rectangle is empty when the surface lies entirely outside the visible container.
			if (lct.IsEmpty)
			{
				MessageBox.Show(parent, localizedTextBildLeer, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			using (new Common.WaitCursor())
			{
				SetStatus(localizedTextKopiereBitmap);

				try
				{
					var rasterFormat = new BMPImageFormat(Drawing.Winforms.WinformsFactory.Default);
					// The float size is truncated to whole pixels, so a width of 800.7 becomes
					// 800.
					rasterFormat.Size = new Drawing.Size((int)lct.Width, (int)lct.Height);
					rasterFormat.Viewport = new BriveVik.Drawing.Drawing2D.ParallelogramF(lct);
					// The handler is attached only for the GetAsImage call and detached right
					// after it, so each format paints through it once.
					rasterFormat.Draw += mnuAusschnittKopieren_Draw;
					var image = (Drawing.IBitmap)rasterFormat.GetAsImage();
					rasterFormat.Draw -= mnuAusschnittKopieren_Draw;

					var metaFormat = new MetafileImageFormat(Drawing.Winforms.WinformsFactory.Default);
					metaFormat.Size = new Drawing.Size((int)lct.Width, (int)lct.Height);
					metaFormat.Viewport = new BriveVik.Drawing.Drawing2D.ParallelogramF(lct);
					metaFormat.Draw += mnuAusschnittKopieren_Draw;
					var mfl = (Drawing.Imaging.IMetafile)metaFormat.GetAsImage();
					metaFormat.Draw -= mnuAusschnittKopieren_Draw;
					// The clone goes into the data object, while the original mfl is used below
					// for the enhanced-metafile clipboard call.
					var metafile = (Drawing.Imaging.IMetafile)mfl.Clone();

					var clipboardData = new GenericRasterImageDataObject(image.ToGDI(), metafile);
					// The clipboard is cleared first, so only the new bitmap and metafile data
					// remain.
					System.Windows.Forms.Clipboard.Clear();
					System.Windows.Forms.Clipboard.SetDataObject(clipboardData);

					// also put the enhanced metafile on the clipboard
					if (parent != null)
						(((object)mfl) as Drawing.Winforms.WFMetafile).PutEnhMetafileOnClipboard(parent.Handle);
				}
				catch (System.Exception ex)
				{
					Common.Logging.TraceHelper.DisplayError(parent.ToIWindow(), ex);
				}
				finally
				{
					// Runs on success and on error, so the status text never stays set.
					SetStatus(string.Empty);
				}
			}
		}

		private void mnuAusschnittKopieren_Draw(object sender, DrawImageEventArgs e)
		{
			// The container's layout runs before it is painted into the export image.
			MapContainer.DoPerformLayout();
			//Create transformation matrix
			var tf = e.SrcBounds.Bounds.GetTransformation(new BriveVik.Drawing.RectangleF(0, 0, (float)e.SrcBounds.Bounds.Width, (float)e.SrcBounds.Bounds.Height));

			e.Graphics.Transform = tf;

			var imgFormat = (BaseImageFormat)sender;
			var rectSize = new BriveVik.Drawing.Rectangle(Drawing.Point.Empty, imgFormat.Size);

			// The paint rectangle is the target image size at the origin, and the action marks
			// this as an export paint.
			PaintArgs pa = new PaintArgs(e.Graphics, DrawAction.ExportPaint, rectSize);
			// Background export is switched on before drawing and is not reset here.
			MapContainer.Zeichenflaeche.ExportBackground = true;
			MapContainer.Draw(pa);
		}
	}
	#endregion
}
