// Stand-in for the product's WPF XAML icon renderer (BriveVik.Drawing.Wpf), which can't be had and whose WPF doesn't
// run on Mono. No renderer is rebuilt: an image keeps the XAML it loads and returns a blank (transparent) bitmap of
// the requested size.
using System;
using System.IO;
using BriveVik.Common.Graphics;
using BriveVik.Drawing.Imaging;

namespace BriveVik.Drawing.Wpf
{
    public class XamlImageImpl : IXamlImageImpl
    {
        private string m_xaml;

        /// <summary>
        /// The XAML last loaded (kept, not rendered).
        /// </summary>
        public string Xaml
        {
            get { return m_xaml; }
        }

        public void Load(Stream s)
        {
            if (s == null) throw new ArgumentNullException(nameof(s));

            using (StreamReader reader = new StreamReader(s))
            {
                Load(reader.ReadToEnd());
            }
        }

        public void Load(string sXaml)
        {
            if (sXaml == null) throw new ArgumentNullException(nameof(sXaml));

            m_xaml = sXaml;
        }

        public IBitmap GetBitmap(Size s, bool realign)
        {
            if (m_xaml == null) throw new InvalidOperationException();

            // A new 32-bit ARGB bitmap is transparent; GDI+ refuses an empty size.
            return Factories.Instance.CreateBitmap(Math.Max(1, s.Width), Math.Max(1, s.Height), PixelFormat.Format32bppArgb);
        }

        public IXamlImageImpl GetTransformed(ColorTransformation ct)
        {
            if (ct == null) throw new ArgumentNullException(nameof(ct));

            // A blank image stays blank under any colour transformation: the copy keeps the same XAML.
            XamlImageImpl reval = new XamlImageImpl();
            reval.m_xaml = m_xaml;
            return reval;
        }
    }
}
