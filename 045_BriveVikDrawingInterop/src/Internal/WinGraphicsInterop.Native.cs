using System;
using _local;

namespace BriveVik.Drawing.Interop.Internal
{
	partial class WinGraphicsInterop
	{
		/// <summary>
		/// True when the native engine offers any of the Windows back ends.
		/// </summary>
		static bool IsAvaialble()
		{
			return IsTechnologyAvailable(WindowsDrawingTechnologies.Gdi)
				|| IsTechnologyAvailable(WindowsDrawingTechnologies.GdiPlus)
				|| IsTechnologyAvailable(WindowsDrawingTechnologies.D2DSoftware);
		}

		/// <summary>
		/// Creates the native graphics for g with the preferred back end; fails when the native
		/// engine does not offer it.
		/// </summary>
		unsafe void Init(IGraphics g, bool usePrintClippingManager)
		{
			if (g == null)
			{
				throw new ArgumentNullException(nameof(g));
			}
			if (!IsTechnologyAvailable(tex))
			{
				throw GraphicsException.CreateException("Die Zeichentechnologie " + tex + " ist nicht verfügbar.", ToNative(tex));
			}
			currentDeviceContext = (g as IGdiDeviceContextProvider)?.CreateGdiDeviceContext(true);
			// The native engine that would draw on the device context is not part of this build
			// (see _local.MarshalGraphicsNative), so IsTechnologyAvailable never lets us get here.
			throw new PlatformNotSupportedException("Die native Zeichenbibliothek (BriteRo) ist nicht verfügbar.");
		}

		static BriteRo.IGraphics.Technologies ToNative(WindowsDrawingTechnologies tech)
		{
			switch (tech)
			{
				case WindowsDrawingTechnologies.GdiPlus: return BriteRo.IGraphics.Technologies.GdiPlus;
				case WindowsDrawingTechnologies.D2DSoftware:
				case WindowsDrawingTechnologies.D2DHardware: return BriteRo.IGraphics.Technologies.Direct2D_Software;
				default: return BriteRo.IGraphics.Technologies.None;
			}
		}

		/// <summary>
		/// Drops the native graphics and gives the device context back.
		/// </summary>
		unsafe void Cleanup()
		{
			pGraphics = null;
			(currentDeviceContext as IDisposable)?.Dispose();
			currentDeviceContext = null;
		}
	}
}
