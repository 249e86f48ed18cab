/*
 * Builds tile URLs for road, aerial or hybrid imagery from quad keys and clears the tile cache
 * whenever a style switch changes. It can also make one background colour of each downloaded tile
 * transparent after the base class has prepared the tile.
 */
using System;
using BriveVik.Drawing;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster {
  public class VirtualEarthRasterProvider : TileSetRasterProvider {
    private bool m_aerial;
    private bool m_road = true;
    private bool m_transparentTiles;

    public VirtualEarthRasterProvider(IDrawingFactory fact) : base(fact) { }

    public bool Aerial {
      get { return m_aerial; }
      set {
        if (m_aerial == value)
          return;

        m_aerial = value;
        ClearCache();
      }
    }

    public bool Road {
      get { return m_road; }
      set {
        if (m_road == value)
          return;

        m_road = value;
        ClearCache();
      }
    }

    public bool TransparentTiles {
      get { return m_transparentTiles; }
      set {
        if (m_transparentTiles == value)
          return;

        m_transparentTiles = value;
        ClearCache();
      }
    }

    /// <summary>
    /// Bit 0 of each digit adds to X and bit 1 adds to Y, at weight 2^(ZoomLevel-1-i). For example,
    /// ZoomLevel 2 and "13" give X+2 from the 1, then X+1 and Y+1 from the 3, so the result is
    /// (3,1).
    /// </summary>
    private long[] QuadKeyToTile(string quadKey) {
      long tileX = 0;
      long tileY = 0;
      int levelOfDetail = ZoomLevel - 1;
      for (int i = 0; i < quadKey.Length; i++) {
        ushort bit = Convert.ToUInt16(quadKey.Substring(i, 1));
        ushort mask = (ushort) (bit & 1);
        ushort mask2 = (ushort) ((bit & 2) >> 1);
        tileX += mask*(1 << (levelOfDetail));
        tileY += mask2*(1 << (levelOfDetail));
        levelOfDetail--;
      }
      return new[]{tileX, tileY};
    }

    #region Overrides of TileSetRasterProvider

    /// <summary>
    /// Puts the last quad-key digit into [q0] and the whole key into [q]. For example, road style
    /// with key "0231" gives host r1 and path tiles/r0231.png, and a null template is returned as
    /// null.
    /// </summary>
    public override string GetUrl(int tx, int ty) {
      string quad = TileToQuadKey(tx, ty, ZoomLevel);
      string culture = System.Threading.Thread.CurrentThread.CurrentCulture.IetfLanguageTag;
      string result = GetUrlTemplate();
      if (!string.IsNullOrEmpty(result))
        result = result.Replace("[q0]", quad[quad.Length - 1].ToString()).Replace("[q]", quad);
      return result;
    }

    /// <summary>
    /// Both switches on selects hybrid JPEG (h), road alone PNG (r) and aerial alone JPEG (a); with
    /// neither on there is no template. The current culture's IETF tag fills the mkt parameter.
    /// </summary>
    public override string GetUrlTemplate() {
      string server = null;
      string suffix = null;
      string culture = System.Threading.Thread.CurrentThread.CurrentCulture.IetfLanguageTag;
      if (m_road && m_aerial) {
        server = "h";
        suffix = ".jpeg";
      } else if (m_road) {
        server = "r";
        suffix = ".png";
      } else if (m_aerial) {
        server = "a";
        suffix = ".jpeg";
      } else
        return null;

      string fmt = "http://{0}[q0].ortho.tiles.virtualearth.net/tiles/{0}[q]{1}?g=1&&mkt={2}";
      string result = string.Format(fmt, server, suffix, culture);
      return result;
    }

    private static IBitmap ToTrueColor(IBitmap src, IDrawingFactory fact) {
      var result = fact.CreateBitmap(src.Width, src.Height);
      var g = fact.CreateGraphics(result);
      g.DrawImageUnscaled(src, new Point(0, 0));
      g.Dispose();
      return result;
    }

    /// <summary>
    /// With transparency on, the prepared tile is drawn onto a new factory bitmap of the same size
    /// and the original is disposed. The listed colour is then made transparent in the copy.
    /// </summary>
    protected override IBitmap PrepareBitmap(IBitmap bmp, string url) {
      bmp = base.PrepareBitmap(bmp, url);
      if (!m_transparentTiles)
        return bmp;

      var tmp = ToTrueColor(bmp, DrawingFactory);
      bmp.Dispose();
      bmp = tmp;

      bmp.MakeTransparent(Color.FromArgb(246, 241, 230));
      return bmp;
    }

    #endregion
  }
}
