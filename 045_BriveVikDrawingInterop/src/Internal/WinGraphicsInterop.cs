/*
 * Decides which Windows drawing backend may serve a given IGraphics and keeps a native graphics
 * pointer for it. Static checks (CanUseFor, IsTechnologyAvailable) ask whether a backend exists at
 * all. The instance stores the preferred technology before calling Init, then answers per-surface
 * questions through AllowUseD2D and AllowUseGDI, and Dispose(true) runs Cleanup.
 * MCurrentGraphicsSettings is a shared snapshot of six rendering settings that can be read from
 * one IGraphics and written to another.
 */
using BriteRo;
using _local;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using BriveVik.Drawing.Text;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.Drawing2D;

#pragma warning disable 649

namespace BriveVik.Drawing.Interop.Internal
{
	/// <summary>
	/// 
	/// </summary>
	/// <seealso cref="IDisposable" />
	partial class WinGraphicsInterop : IDisposable
	{
		/// <summary>
		/// Native graphics pointer that GetGraphics returns unchanged.
		/// </summary>
		unsafe BriteRo.IGraphics* pGraphics;
		WindowsDrawingTechnologies tex;
		IGdiDeviceContext currentDeviceContext;
		HandleRef currentGdiplusHandle;

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool CanUseFor(IGraphics g)
		{
			if (IsAvaialble())
			{
				// A surface qualifies only if it can supply a GDI device context.
				return ((g as IGdiDeviceContextProvider) != null);
			}

			return false;
		}

		public WinGraphicsInterop(IGraphics g, WindowsDrawingTechnologies preferredTex, [MarshalAs(UnmanagedType.U1)] bool usePrintClippingManager)
		{
			tex = preferredTex;
			Init(g, usePrintClippingManager);

		}

		public unsafe BriteRo.IGraphics* GetGraphics() => pGraphics;


		[return: MarshalAs(UnmanagedType.U1)]
		public bool AllowUseD2D(IGraphics g)
		{
			// Direct2D is allowed only for GDI+ surfaces whose backing image is not a 32bpp ARGB
			// bitmap. For example, GDI+ over a Format32bppArgb bitmap gives false, while GDI+ over
			// a metafile or with no image gives true.
			bool ret = true;
			if (g.GetTechnology() != GraphicsTechnology.GdiPlus)
			{
				ret = false;
			}
			else
			{
				var s = g.GetBackingImage() as IBitmap;
				if (s != null)
				{
					if (s.PixelFormat == PixelFormat.Format32bppArgb)
					{
						ret = false;
					}

				}
			}
			GC.KeepAlive(this);
			return ret;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool AllowUseGDI(IGraphics g)
		{
			// GDI is refused for alpha-capable surfaces and for metafiles whose header is EMF+
			// only. Anything else, including images that are not metafiles, is allowed.
			if (g.IsAlphaChannelSupported())
			{
				GC.KeepAlive(this);
				return false;
			}
			var m = g.GetBackingImage() as IMetafile;
			if (m != null && m.GetMetafileHeader().IsEmfPlusOnly())
			{
				GC.KeepAlive(this);
				return false;
			}
			return true;
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool IsTechnologyAvailable(WindowsDrawingTechnologies tech)
		{
			// Gdi is queried as the native Technologies.None, and MixedGdiGdiPlus, GDIPlusEx and
			// Invalid fall through to false.
			if (tech == WindowsDrawingTechnologies.Gdi)
			{
				return (MarshalGraphicsNative.IsTechnologyAvailable(BriteRo.IGraphics.Technologies.None));
			}
			else if (tech == WindowsDrawingTechnologies.GdiPlus)
			{
				return (MarshalGraphicsNative.IsTechnologyAvailable(BriteRo.IGraphics.Technologies.GdiPlus));
			}
			else if (tech == WindowsDrawingTechnologies.D2DSoftware)
			{
				return (MarshalGraphicsNative.IsTechnologyAvailable(BriteRo.IGraphics.Technologies.Direct2D_Software));
			}
			else if (tech == WindowsDrawingTechnologies.D2DHardware)
			{
				return (MarshalGraphicsNative.IsTechnologyAvailable(BriteRo.IGraphics.Technologies.Direct2D_Software));
			}

			return false;
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
		{
			if (A_0)
			{
				Cleanup();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}



	/// <summary>
	/// One shared instance, created on first use of Instance, so every caller reads and writes the
	/// same six settings.
	/// </summary>
	class MCurrentGraphicsSettings
	{

		static MCurrentGraphicsSettings s_instance;

		public SmoothingMode CurrentSmoothingMode;
		public CompositingMode CurrentCompositingMode;
		public CompositingQuality CurrentCompositingQuality;
		public PixelOffsetMode CurrentPixelOffsetMode;
		public int CurrentTextContrast;
		public TextRenderingHint CurrentTextRenderingHint;


		/// <summary>
		/// A null argument leaves the stored settings unchanged.
		/// </summary>
		public void Init(IGraphics g)
		{
			if (g != null)
			{
				CurrentCompositingMode = g.CompositingMode;
				CurrentCompositingQuality = g.CompositingQuality;
				CurrentPixelOffsetMode = g.PixelOffsetMode;
				CurrentTextContrast = g.TextContrast;
				CurrentTextRenderingHint = g.TextRenderingHint;
				CurrentSmoothingMode = g.SmoothingMode;
			}
		}

		/// <summary>
		/// A null argument does nothing. Otherwise the values last captured by Init are written
		/// back, or zero-valued enums and zero contrast if Init never ran with a graphics object.
		/// </summary>
		public void Apply(IGraphics g)
		{
			if (g != null)
			{
				g.CompositingMode = CurrentCompositingMode;
				g.CompositingQuality = CurrentCompositingQuality;
				g.PixelOffsetMode = CurrentPixelOffsetMode;
				g.TextContrast = CurrentTextContrast;
				g.TextRenderingHint = CurrentTextRenderingHint;
				g.SmoothingMode = CurrentSmoothingMode;
			}
		}

		public static MCurrentGraphicsSettings Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new MCurrentGraphicsSettings();
				}
				return s_instance;
			}
		}
	}
}
