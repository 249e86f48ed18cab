/*
 * Wraps the page component for COM clients. It exposes the outer and usable bounds, switches for
 * drawing margins, page division and grid, and the scale between virtual and real units. Bounds
 * are converted to the add-in's RectangleF. ShowPageSettingsDialog opens the application's page
 * dialog for this document and the sheet's map view.
 */
using Lt = BriveVik;

namespace Easymap.AddIn.Elements
{
	using Easymap.AddIn.COM;
	using System.Runtime.InteropServices;
	using Lt.Drawing.Winforms;

	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IPaper))]
	[ComSourceInterfaces(typeof(WindowlessComponentEvents), typeof(LTComponentEvents))]
	public class Paper : Common.WindowlessComponent, IPaper
	{
		internal Paper() { }

		/// <summary>
		/// Hides the base Component with a typed view, so each member here reaches the Paper
		/// members directly.
		/// </summary>
		internal new Lt.WindowlessComponents.Special.Predefined.Paper Component
		{
			get { return (Lt.WindowlessComponents.Special.Predefined.Paper)base.Component; }
		}

		///<inheritdoc/>
		public Common.Graphics.RectangleF OuterBounds
		{
			get
			{
				return (Common.Graphics.RectangleF)Component.Bounds.ToGDI();
			}
		}

		///<inheritdoc/>
		public Common.Graphics.RectangleF UsableBounds
		{
			get
			{
				return (Common.Graphics.RectangleF)Component.UsableUserArea.ToGDI();
			}
		}

		///<inheritdoc/>
		public bool ShowPageMargins
		{
			get
			{
				return Component.DrawPageMargins;
			}
			set
			{
				Component.DrawPageMargins = value;
			}
		}

		///<inheritdoc/>
		public bool ShowPageDivision
		{
			get
			{
				return Component.DrawPageDivision;
			}
			set
			{
				Component.DrawPageDivision = value;
			}
		}

		///<inheritdoc/>
		public bool ShowGrid
		{
			get
			{
				// ShowGrid reads and writes the component's raster drawing flag.
				return Component.DrawRaster;
			}
			set
			{
				Component.DrawRaster = value;
			}
		}

		///<inheritdoc/>
		public float MetricScaleFactor
		{
			get
			{
				return Component.VirtualUnitsPerRealUnit;
			}
			set
			{
				// The setter calls a method instead of assigning the property that the getter
				// reads.
				Component.SetVirtualUnitsPerRealUnit(value);
			}
		}

		///<inheritdoc/>
		public bool ShowPageSettingsDialog()
		{
			// Returns true only when the dialog closes with OK; any other result gives false.
			return Lt.Easymap.App.Doc.DocumentHelper.ShowPageSettingsDialog(Document.EMDocument, Sheet.MapView) == System.Windows.Forms.DialogResult.OK;
		}

		Common.WindowlessComponentArray IPaper.GetChildsAt(Common.Graphics.PointF location, Common.HitTestAccuracy accuracy) => base.GetChildsAt(location, accuracy);
	}
}
