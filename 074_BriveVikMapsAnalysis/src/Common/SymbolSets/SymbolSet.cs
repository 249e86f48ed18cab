/*
 * Holds an ordered list of symbol image files, an optional remainder symbol and a
 * force-class-count flag, and reads and writes them as XML. The root is a symbolset element with
 * symbol children, and the remainder file and the flag are stored as attributes on the root. Load
 * resolves relative names against the set file's folder, while Save writes each Filename as
 * stored. Symbols also make TransparentImage objects for classes and a grid thumbnail of the whole
 * set.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Common.Graphics.TransparentImage;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;


namespace BriveVik.Maps.Analysis.Common.SymbolSets
{
  internal class SymbolSet
  {
    /// <summary>
    /// Order matters: class i receives symbol i, or a mapped index, when a set is applied.
    /// </summary>
    private List<Symbol> m_symbole = new List<Symbol>();
    private Symbol m_symbolRest = null;
    private bool m_bForceClassCount;

    static object dbgLock = new object();

    public SymbolSet()
    {
    }

    /// <summary>
    /// The symbol list is replaced, but the remainder symbol and the flag are only set and never
    /// cleared, so they keep earlier values when the file lacks them.
    /// </summary>
    public void Load(string filename)
    {
      System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
      doc.Load(filename);
      m_symbole = new List<Symbol>();
      string path = Path.GetDirectoryName(filename);

      // Normale Symbole
      string txtPath = "/symbolset/symbol";
      System.Xml.XPath.XPathNavigator nav = doc.CreateNavigator();
      System.Xml.XPath.XPathNodeIterator it = nav.Select(txtPath);

      while (it.MoveNext())
      {
        string symbol = it.Current.GetAttribute("filename", "");
        // Relative names count from the folder that holds the .symset file.
        if (!Path.IsPathRooted(symbol))
        {
          symbol = Path.Combine(path, symbol);
        }

        // Symbols whose files do not exist are dropped, so Symbols.Count can be lower than the
        // number of symbol elements and later symbols move up.
        if (File.Exists(symbol))
        {
          m_symbole.Add(new Symbol(symbol));
        }
      }

      // Restklasse
      txtPath = "/symbolset";
      it = nav.Select(txtPath);
      if (it.MoveNext())
      {
        string fcc = it.Current.GetAttribute("forceClassCount", "");

        // Any non-empty value other than a case-insensitive "false" sets the flag, e.g. "1" or
        // "True"; a missing or empty attribute leaves it unchanged.
        if (!string.IsNullOrEmpty(fcc))
        {
          if (string.Compare(fcc, "false", true) != 0)
          {
            m_bForceClassCount = true;
          }
        }

        string restFilename = it.Current.GetAttribute("filenameRest", "");
        if (!string.IsNullOrEmpty(restFilename))
        {
          string orig = restFilename;
          if (!Path.IsPathRooted(restFilename))
          {
            restFilename = Path.Combine(path, restFilename);
          }

          // Unlike normal symbols, a missing remainder file is kept, under the name as written in
          // the file.
          if (File.Exists(restFilename))
          {
            m_symbolRest = new Symbol(restFilename);
          }
          else
          {
            m_symbolRest = new Symbol(orig);
          }
        }
      }
    }

    /// <summary>
    /// Names are written as stored, so paths that Load made absolute stay absolute. forceClassCount
    /// is written on every save, as "true" or "false", which Load reads back.
    /// </summary>
    public void Save(string filename)
    {
      System.Xml.XmlDocument doc = new System.Xml.XmlDocument();

      // root
      System.Xml.XmlElement nSymbolSet = doc.CreateElement("symbolset");
      doc.AppendChild(nSymbolSet);

      for (int i = 0; i < m_symbole.Count; i++)
      {
        System.Xml.XmlElement nSymbol = doc.CreateElement("symbol");
        nSymbolSet.AppendChild(nSymbol);

        // Attribute
        System.Xml.XmlAttribute aFilename = doc.CreateAttribute("filename");
        aFilename.Value = m_symbole[i].Filename;
        nSymbol.Attributes.Append(aFilename);
      }

      if (m_symbolRest != null)
      {
        System.Xml.XmlAttribute aFilenameRest = doc.CreateAttribute("filenameRest");
        aFilenameRest.Value = m_symbolRest.Filename;
        nSymbolSet.Attributes.Append(aFilenameRest);
      }

      bool fcc = m_bForceClassCount;
      System.Xml.XmlAttribute aForceClassCount = doc.CreateAttribute("forceClassCount");
      aForceClassCount.Value = System.Xml.XmlConvert.ToString(fcc);
      nSymbolSet.Attributes.Append(aForceClassCount);

      doc.Save(filename);
    }

    public bool ForceClassCount
    {
      get
      {
        return m_bForceClassCount;
      }
      set
      {
        m_bForceClassCount = value;
      }
    }

    public IList<Symbol> Symbols
    {
      get
      {
        return m_symbole;
      }
    }

    public Symbol SymbolRestklasse
    {
      get
      {
        return m_symbolRest;
      }
      set
      {
        m_symbolRest = value;
      }
    }

    #region public class Symbol

    public class Symbol
    {
      public Symbol(string filename)
      {
        this.Filename = filename;
      }

      public string Filename { get; private set; }

      /// <summary>
      /// Each call builds a new image with the picture embedded; metafiles are colorized in Overlay
      /// mode, all other images in True mode.
      /// </summary>
      public TransparentImage GetTransparentImage()
      {
        TransparentImage ti = new TransparentImage();
        ti.FileName = this.Filename;
        ti.EmbedPicture = true;
        ti.ColorizeMode = ti.IsMetafile() ? ColorizeMode.Overlay : ColorizeMode.True;
        return ti;
      }
    }
    #endregion


    /// <summary>
    /// Lays the symbols out row by row in a square grid with ceil(sqrt(n)) cells per side. For
    /// example, 5 symbols on bounds 100 px wide give 3 per side, 33 px cells (integer division) and
    /// 32 px symbols centered at 16.5, 49.5 and 82.5.
    /// </summary>
    public void DrawThumbnail(IGraphics g, Rectangle bounds)
    {
      if (Symbols.Count <= 0)
        return;

      int nSqSyms = (int)Math.Ceiling(Math.Sqrt(Symbols.Count));

      int iSym = 0;

      // Integer division, and only the width is used, so the cells are square whatever the height.
      float fSymCell = bounds.Width / nSqSyms;
      float width = bounds.Width / nSqSyms - 1;
      SizeF sz = new SizeF(width, width);

      PointF pt = PointF.Empty;
      for (int y = 0; y < nSqSyms; y++)
      {
        pt.Y = (y + 0.5f) * fSymCell;
        for (int x = 0; x < nSqSyms; x++)
        {
          pt.X = (x + 0.5f) * fSymCell;
          // The last row is filled only partly when the count is not a perfect square.
          if (iSym >= Symbols.Count)
            break;

          lock (this)
          {
            var ti = Symbols[iSym].GetTransparentImage();
            if(ti != null)
              ti.DrawImages(new TransparentImageDrawArgs(g, sz, pt, BriveVik.Drawing.Color.Magenta));
          }
          iSym++;
        }
        if (iSym >= Symbols.Count)
          break;
      }
    }

    /// <summary>
    /// Returns a square bitmap of ImageSize pixels with the grid drawn antialiased; an empty set
    /// gives a blank bitmap, because DrawThumbnail returns at once.
    /// </summary>
    public IImage GenerateThumbnail(int ImageSize, IDrawingFactory fact)
    {
      int nSqSyms = (int)Math.Ceiling(Math.Sqrt(Symbols.Count));

      IBitmap bmp = fact.CreateBitmap(ImageSize, ImageSize);

      using (IGraphics g = fact.CreateGraphics(bmp))
      {
        g.SmoothingMode = SmoothingMode.AntiAlias;
        DrawThumbnail(g, new BriveVik.Drawing.Rectangle(Point.Empty, bmp.Size));
      }

      return bmp;
    }
  }
}
