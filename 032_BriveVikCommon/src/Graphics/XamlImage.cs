/*
 * Wraps a XAML vector image and renders it to bitmaps of requested sizes, while an implementation
 * object does the actual loading and rendering. A factory for that object is looked up by
 * reflection once, in the static constructor, and each instance asks it for an implementation.
 * Load feeds XAML to the implementation, and the GetBitmap overloads render it, directly or
 * through a colour-inverted copy. Inverted and colour-mapped copies are new instances holding a
 * transformed implementation. ColorInversion is one shared, replaceable function used by every
 * inversion.
 */
using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;
using BriveVik.Common.Design;
using System.IO;

namespace BriveVik.Common.Graphics
{
    public class XamlImage : IDisposable
    {
        private IXamlImageImpl m_impl;
        static private ColorTransformation s_smartColorInversion;
        private static bool s_defaultAutoInvert;
        private static IXamlImageFactory _XamlImageFactory;

        static XamlImage()
        {
            s_smartColorInversion = new ColorTransformation(DefColorInversion);
            s_defaultAutoInvert = false;

            // If the type cannot be loaded or created, the exception is swallowed and the factory
            // stays null. Instances then get no implementation, so Load and GetBitmap throw
            // InvalidOperationException at run time and do nothing or return null in design mode.
            try
            {
                Type t = Type.GetType("BriveVik.Drawing.Wpf.XamlImageFactory, BriveVik.Drawing.Wpf");
                _XamlImageFactory = Activator.CreateInstance(t) as IXamlImageFactory;
            }
            catch
            {
            }
        }

		private void InternalCreateImage()
		{
            m_impl = _XamlImageFactory?.CreateXamlImage();
        }
		
		public XamlImage()
		{
			InternalCreateImage();
		}
		
		public XamlImage(string xamlContent)
			: this()
		{
			Load(xamlContent);
		}

        public XamlImage(Stream stm)
            : this()
        {
            Load(stm);
        }

		public void Load(string sXaml)
		{ 
			if (m_impl == null )
			{
				if (!DesignTimeExtensions.IsInDesignMode())
				{
					throw new InvalidOperationException();
				}
				else
				{
					return;
				}
			}

			m_impl.Load(sXaml);
		}
		
		public void Load(Stream s)
		{
			if (m_impl == null)
			{
				if (!DesignTimeExtensions.IsInDesignMode())
				{
					throw new InvalidOperationException();
				}
				else
				{
					return;
				}
			}

			m_impl.Load(s);
		}

		public IBitmap GetBitmap(Size s, bool realign)
		{
			if (m_impl == null)
			{

                if (!DesignTimeExtensions.IsInDesignMode())
                {
                    throw new InvalidOperationException();
                }
                else
                {
                    return null;
                }
			}
			return m_impl.GetBitmap(s, realign);
			
		}

        public IBitmap GetBitmap(Size s, SizeF dpi, bool realign)
        {
            IBitmap bitmap = GetBitmap(s, realign);
            // Resolution is applied only when both DPI components are positive. A zero or negative
            // DPI keeps what the implementation produced.
            if (bitmap != null && dpi.Width > 0 && dpi.Height > 0)
            {
                bitmap.SetResolution(dpi.Width, dpi.Height);
            }
            return bitmap;
        }

        public IBitmap GetBitmap(Size s, Color backColor, bool realign)
        {
            if (!backColor.ShouldInvert())
            {
                return GetBitmap(s, realign);
            }
            else
            {
                // The inverted copy is created for each call and disposed right after rendering.
                using (XamlImage inverted = GetInverted())
                {
                    return inverted.GetBitmap(s, realign);
                }
            }
        }

        public static IBitmap GetBitmap(string xamlContent, Size s, Color backColor, bool realign = false)
        {
            using (XamlImage ximg = new XamlImage(xamlContent))
            {
                IBitmap reval = ximg.GetBitmap(s, backColor, realign);

                if (reval != null)
                {
                    // The temporary image is disposed when the using block ends. The returned
                    // bitmap is marked AutoDispose, and a null result is passed through as is.
                    reval.AutoDispose = true;
                }

                return reval;
            }
        }

        static private Color DefColorInversion(Color c)
        {
            // Alpha is kept and each colour channel is mirrored around 255, e.g. (A255, R200, G30,
            // B0) becomes (A255, R55, G225, B255).
            return Color.FromArgb(c.A, 255 - c.R, 255 - c.G, 255 - c.B);
        }

        static public ColorTransformation ColorInversion
        {
            get
            {
                return s_smartColorInversion;
            }
            set
            {
                if (value == null) throw new ArgumentNullException();

                s_smartColorInversion = value;
            }
        }

        public XamlImage GetInverted()
        {
            // Unlike Load and GetBitmap, this throws even in design mode when there is no
            // implementation.
            if (m_impl == null) throw new InvalidOperationException();

            XamlImage reval = new XamlImage();
            // Disposing the fresh instance releases the implementation its constructor made, so
            // only the transformed implementation assigned next is held.
            reval.Dispose();
            reval.m_impl = m_impl.GetTransformed(ColorInversion);
            return reval;
        }

		class ColorMapTransformation
		{
			private System.Collections.Generic.IEnumerable<ColorMap> m_cms;

			public ColorMapTransformation(System.Collections.Generic.IEnumerable<ColorMap> cms)
			{
				if (cms == null) throw new ArgumentNullException();
				m_cms = cms;
			}
			public Color TransformColor(Color c)
			{
				// Maps are checked in order, and the first whose old colour has the same ARGB
				// value wins, so named and unnamed colours with equal components match. Unmatched
				// colours pass through unchanged.
				foreach (ColorMap cm in m_cms)
				{
					if (c.ToArgb() == cm.OldColor.ToArgb())
					{
						return cm.NewColor;
					}
				}
				return c;
			}
		}

		public XamlImage TransformColors(System.Collections.Generic.IEnumerable<ColorMap> cms)
		{
			if (m_impl == null || cms == null) throw new InvalidOperationException();

			XamlImage reval = new XamlImage();
			ColorMapTransformation ct = new ColorMapTransformation(cms);
			reval.Dispose();
			reval.m_impl = m_impl.GetTransformed(new ColorTransformation(ct.TransformColor));
			return reval;
		}

        public void Dispose()
        {
            IDisposable d = m_impl as IDisposable;

            // After Dispose the implementation is null, so later Load or GetBitmap calls take the
            // no-implementation path, and a second Dispose does nothing more.
            if (d != null) d.Dispose();

            m_impl = null;
        }

        static public bool DefaultAutoInvert
        {
            get { return s_defaultAutoInvert; }
            set 
            {
                if (value == DefaultAutoInvert) return;

                s_defaultAutoInvert = value;
            }
        }

        public IBitmap GetBitmapAutoInverted(Size s)
        {
            // Here inversion depends only on the global flag, while the next overload decides from
            // the output background. Both render with realign set.
            if (DefaultAutoInvert)
            {
                using (XamlImage inverted = GetInverted())
                {
                    return inverted.GetBitmap(s, true);
                }
            }
            else
            {
                return GetBitmap(s, true);
            }
        }

        public IBitmap GetBitmapAutoInverted(Size s, Color outputBackground)
        {
            if (outputBackground.ShouldInvert())
            {
                using (XamlImage inverted = GetInverted())
                {
                    return inverted.GetBitmap(s, true);
                }
            }
            else
            {
                return GetBitmap(s, true);
            }
        }
    }
}
