/*
 * Paints wide stripes by asking a shared, replaceable generator for a texture brush built from a
 * list of colors, a hatch angle and either one stripe width or one width per color. The angle
 * comes from the hatch style. Each setter that changes a color, width or style calls CreateBrush,
 * which swaps in a new texture and disposes the old one together with its image. When generation
 * returns nothing, a transparent pattern of width 1 is used instead. After Dispose, CreateBrush
 * stops rebuilding, and Clone, ToGDI, Bitmap and InnerBrush throw ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using Extensions = BriveVik.Drawing.Winforms.Extensions;

namespace BriveVik.Common.Graphics.Brushes
{
    public class WideHatchBrush : Brush, IRegisteredBrush
    {
		/// <summary>
		/// This field is static and shared by every instance; replacing the generator affects only
		/// textures built afterwards.
		/// </summary>
		private static IWideHatchBrushGenerator s_wideHatchBrushGenerator = new DefaultWideHatchBrushGenerator() ;
		
		private TextureBrush m_tb;

        private static Color[] s_defFarben = new[]{Color.Green, Color.Transparent};
        private List<Color> m_farben = new List<Color>(s_defFarben);
        /// <summary>
        /// Used when m_hatchWidths is null or when the generator cannot take per-color widths. The
        /// per-width constructor leaves it at 100.
        /// </summary>
        private float m_hatchWidth=100;
        private bool _disposed;
        private List<float> m_hatchWidths;
        private float m_fAngle;
		
		private HatchStyle m_hatchStyle;
        /// <summary>
        /// Used only by Clone, which overwrites the fields. The dummy texture keeps m_tb non-null
        /// until Clone replaces it.
        /// </summary>
        private WideHatchBrush()
            : base(false)
        {
            CreateDummyBrush();
        }

        public WideHatchBrush(Color vg, Color hg , float hatchWidth , HatchStyle hatchStyle)
            : base(false)
        {
            m_farben.Clear();
            m_farben.Add(vg);
            m_farben.Add(hg);
            m_hatchWidths = null;
            m_hatchWidth=hatchWidth;
            m_hatchStyle=hatchStyle;
            CalcAngle(m_hatchStyle);
            CreateBrush();
        }

        public WideHatchBrush(Color[] colors , float hatchWidth , HatchStyle hatchStyle)
            : base(false)
        {
            m_farben.Clear();
            m_farben.AddRange(colors);
            m_hatchWidths = null;
            m_hatchWidth=hatchWidth;
            m_hatchStyle=hatchStyle;
            CalcAngle(m_hatchStyle);
            CreateBrush();
        }

        public WideHatchBrush(Color[] colors, float[] hatchWidths, HatchStyle hatchStyle)
            : base(false)
        {
            // Each color needs its own width.
            if (colors.Length != hatchWidths.Length)
                throw new ArgumentException("Die Arrays colors und hatchWidths müssen dieselbe Größe haben.");
            m_farben.Clear();
            m_farben.AddRange(colors);
            m_hatchWidths = new List<float>();
            m_hatchWidths.Clear();
            m_hatchWidths.AddRange(hatchWidths);
            m_hatchStyle = hatchStyle;
            CalcAngle(m_hatchStyle);
            CreateBrush();
        }

        private void ThrowIfDisposed()
        {
            if (_disposed)
                throw new ObjectDisposedException("WideHatchBrush");
        }

        public override void Dispose()
        {
            if (m_tb != null)
            {
                IImage _img = m_tb.Image;
                m_tb.Dispose();
                m_tb = null;
                if (_img != null)
                    _img.Dispose();
            }
            _disposed = true;
            base.Dispose();
        }

        public static IWideHatchBrushGenerator WideHatchBrushGenerator
        {
            get { return s_wideHatchBrushGenerator; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                s_wideHatchBrushGenerator = value;
            }
        }

        public TextureBrush InnerBrush
        {
            get
            {
                // Dispose clears m_tb, so any access after disposal throws here.
                if (m_tb == null)
                    throw new ObjectDisposedException("WideHatchBrush");
                return m_tb;
            }
        }

        /// <summary>
        /// Die vordere Farbe (erste Farbe).
        /// </summary>
		public Color ForegroundColor
		{
			get{return m_farben[0];}
			set
			{
				if(m_farben[0]==value) return;
				m_farben[0]=value;
				CreateBrush();
			}
		}

        /// <summary>
        /// Alle Farben
        /// </summary>
		public List<Color> Colors
		{
			// Returns the live list: changing its contents does not rebuild the texture until
			// CreateBrush is called.
			get{return m_farben;}
		}

        /// <summary>
        /// Hintere Farbe (letzte Farbe).
        /// </summary>
		public Color BackgroundColor
		{
			get
			{
                // With a single color, that color serves as both foreground and background.
                if (m_farben.Count >= 2)
				    return m_farben[m_farben.Count - 1];
                else
                    return m_farben[0];
			}
			set
			{
                int nLastIndex = m_farben.Count - 1;
                if (m_farben[nLastIndex] == value)
					return;
                m_farben[nLastIndex] =value;
				CreateBrush();
			}
		}

		public float HatchWidth
		{
			get{return m_hatchWidth;}
			set
			{
				if(m_hatchWidth==value) return;
                m_hatchWidth=value;
				CreateBrush();
			}
		}

        /// <summary>
        /// Die Breite der einzelnen Farben.
        /// </summary>
        public List<float> HatchWidths
        {
            get { return m_hatchWidths; }
            set 
            {
                // The comparison is by reference, so editing the current list in place does not
                // trigger a rebuild.
                if (m_hatchWidths == value)
                    return;
                m_hatchWidths = value;
                CreateBrush();
            }
        }

        protected void CalcAngle(HatchStyle value)
        {
            // Horizontal maps to 0°, Vertical to 90°, BackwardDiagonal to 45° and ForwardDiagonal
            // to 135°. Any other style throws, so the constructors reject it.
            switch (value)
            {
                case HatchStyle.Horizontal:
                m_fAngle=0;
                break;
            case HatchStyle.Vertical:
					m_fAngle=90;
					break;
                case HatchStyle.ForwardDiagonal:
					m_fAngle=135;
					break;
                case HatchStyle.BackwardDiagonal:
					m_fAngle=45;
					break;
                default:
					throw new ArgumentException("Unsupported Hatch Style", "value");
			}
        }

        public HatchStyle Style
        {
            get { return m_hatchStyle; }
            set 
            {
                if (m_hatchStyle == value)
                    return;
                // The angle is computed before the style is stored, so an unsupported style throws
                // and leaves the brush unchanged.
                CalcAngle(value);
                m_hatchStyle=value;
                CreateBrush();
            }
        }

        public IBitmap Bitmap
        {
            get
            {
                ThrowIfDisposed();
                return InnerBrush.Image as IBitmap ;
            }
        }


        public bool CreateBrush()
        {
            if (_disposed) return false;
            TextureBrush oldTb = m_tb;
            // Per-color widths are used only if the generator implements the extended interface;
            // otherwise the single HatchWidth applies even when m_hatchWidths is set.
            if (m_hatchWidths != null && s_wideHatchBrushGenerator is IWideHatchBrushGeneratorEx)
            {
                m_tb = ((IWideHatchBrushGeneratorEx)s_wideHatchBrushGenerator).GeneratePattern(m_farben.ToArray(), m_fAngle, m_hatchWidths.ToArray(), 1, Factories.Instance);
            }
            else
            {
                m_tb = s_wideHatchBrushGenerator.GeneratePattern(m_farben.ToArray(), m_fAngle, m_hatchWidth, 1, Factories.Instance);
            }
            // The old texture is released only after the new one has been generated. If generation
            // returned null, m_tb is null at this point and CreateDummyBrush fills it.
            DisposeTexture(oldTb);
            if (m_tb == null)
                CreateDummyBrush();

            return true;
        }

        private static void DisposeTexture(TextureBrush tb)
        {
            if (tb == null) return;
            // The image is read before the brush is disposed, so both can be released.
            IImage img = tb.Image;
            tb.Dispose();
            if (img != null)
                img.Dispose();
        }

        private void CreateDummyBrush()
        {
            // Does nothing when a texture already exists.
            if (m_tb != null) return;
            m_tb = s_wideHatchBrushGenerator.GeneratePattern(
                new Color[] { Color.Transparent }, 0, 1, 1, Factories.Instance);
        }

        public override object Clone()
        {
            ThrowIfDisposed();
            WideHatchBrush clone = new WideHatchBrush();
            clone.m_farben.Clear();
            clone.m_farben.AddRange(m_farben);
            clone.m_hatchWidth = m_hatchWidth;
            if (m_hatchWidths != null)
            {
                List<float> hatchWidthsClone = new List<float>();
                hatchWidthsClone.AddRange(m_hatchWidths);
                clone.m_hatchWidths = hatchWidthsClone;
            }
            clone.m_fAngle = m_fAngle;
            clone.m_hatchStyle = m_hatchStyle;
            if (m_tb != null)
            {
                // Releases the dummy texture made by the private constructor before copying this
                // one; if this brush has no texture, the clone keeps the dummy.
                DisposeTexture(clone.m_tb);
                clone.m_tb = (TextureBrush)m_tb.Clone();
            }
            return clone;
        }

        public BriveVik.Drawing.Brush FromGDI()
        {
            throw new NotImplementedException();
        }

        public System.Drawing.Brush ToGDI()
        {
            ThrowIfDisposed();
            base.Changed();
            this.InnerBrush.Changed();
            return Extensions.ToGDI(this.InnerBrush, true);
        }
    }

    
}
