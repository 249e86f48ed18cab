namespace BriveVik.Drawing.SpecialBrushes
{
  using System;

  /// <summary>
  /// Der WideHatchBrush zeichnet Schraffuren b mit einer Dichte h. 
  /// Der Wert b muss ungleich 0 sein, h beliebig.
  /// Das Rechteck wird mit der gegebenen Schraffur aufgefüllt.
  /// </summary>
  public class WideHatchBrush : Brush
  {
    /// <summary>
    /// The first colour is the foreground and the second is the background; all stripes share one
    /// width.
    /// </summary>
    public WideHatchBrush(Color vg, Color hg, float hatchWidth, BriveVik.Drawing.Drawing2D.HatchStyle hatchStyle) : base (false)
    {
      m_farben.Clear();
      m_farben.Add(vg);
      m_farben.Add(hg);
      m_hatchWidths = null;
      m_hatchWidth = hatchWidth;
      m_hatchStyle = hatchStyle;
      // CalcAngle must run before CreateBrush, which reads m_fAngle. An unsupported style throws
      // here.
      CalcAngle (m_hatchStyle);
      CreateBrush();
    }
    /// <summary>
    /// An empty colour array makes the generator return null, so the transparent dummy pattern is
    /// used.
    /// </summary>
    public WideHatchBrush(Color[] colors, float hatchWidth, BriveVik.Drawing.Drawing2D.HatchStyle hatchStyle) : base (false)
    {
      m_farben.Clear();
      m_farben.AddRange(colors);
      m_hatchWidths = null;
      m_hatchWidth = hatchWidth;
      m_hatchStyle = hatchStyle;
      CalcAngle (m_hatchStyle);
      CreateBrush();
    }
    /// <summary>
    /// One width per colour. m_hatchWidth keeps its default of 100 and is used only if the
    /// generator lacks the per-width interface.
    /// </summary>
    public WideHatchBrush(Color[] colors, float[] hatchWidths, BriveVik.Drawing.Drawing2D.HatchStyle hatchStyle) : base (false)
    {
      if ( colors.Length != hatchWidths.Length)
        throw new System.ArgumentException ( "Die Arrays colors und hatchWidths müssen dieselbe Größe haben." );
      m_farben.Clear();
      m_farben.AddRange(colors);
      // A non-null width list is what makes CreateBrush choose the per-width generator.
      m_hatchWidths = new System.Collections.Generic.List<float>();
      m_hatchWidths.Clear();
      m_hatchWidths.AddRange ( hatchWidths);
      m_hatchStyle = hatchStyle;
      CalcAngle (m_hatchStyle);
      CreateBrush();
    }
    /// <summary>
    /// Used only by Clone, which then overwrites the fields. The dummy pattern keeps m_tb from
    /// being null in between.
    /// </summary>
    private WideHatchBrush() : base (false)
    {
      CreateDummyBrush();
    }

    private void ThrowIfDisposed()
    {
      if(_disposed)
        throw new System.ObjectDisposedException("WideHatchBrush");
    }
    private static void DisposeTextureBrush(TextureBrush tb)
    {
      if (tb == null)
        return;
      IImage img = tb.Image;
      tb.Dispose();
      if (img != null)
        img.Dispose();
    }
    public override void Dispose()
    {
      if(m_tb != null)
      {
        IImage img = m_tb.Image;
        m_tb.Dispose();
        m_tb = null;
        if(img != null)
          img.Dispose();
      }
      // After this, CreateBrush returns false and ThrowIfDisposed throws.
      _disposed = true;
      base.Dispose();
    }
    
    /// <summary>
    /// Der WideHatchBrush Generator
    /// </summary>
    public static IWideHatchBrushGenerator WideHatchBrushGenerator
    {
      get {return s_wideHatchBrushGenerator;}
      set
      {
        // Static and never null, because CreateBrush and CreateDummyBrush call it without a check.
        // A new generator affects only brushes built after the change.
        if(value == null)
          throw new System.ArgumentNullException("value");
        s_wideHatchBrushGenerator = value;
      }
    }
    
    /// <summary>
    /// Gibt den inneren Brush zurück
    /// </summary>
    public TextureBrush InnerBrush
    {
      get
      {
        if(m_tb == null)
          throw new System.ObjectDisposedException("WideHatchBrush");
        return m_tb;
      }
    }

    /// <summary>
    /// Bereite HatchBrush auf (siehe auch GetInnerBrush()), nach einem Aufruf von <see cref="Brush.Changed"/>.
    /// </summary>
    public void PrepareGetInnerBrush()
    {
      ThrowIfDisposed();
      this.Changed();
      this.InnerBrush.Changed();
    }

    /// <summary>
    /// Vordergrundfarbe des Pinsels
    /// </summary>
    public Color ForegroundColor
    {
      get {return m_farben[0];}
      set
      {
        if (m_farben[0] == value)
        {
          return;
        }

        m_farben[0] = value;
        CreateBrush();
      }
    }

    /// <summary>
    /// Farben des Pinsels
    /// </summary>
    public System.Collections.Generic.List<Color> Colors
    {
      // This is the live list. Editing it does not rebuild the pattern until another setter calls
      // CreateBrush.
      get { return m_farben; }
    }


    /// <summary>
    /// Hintergrundfarbe des Pinsels. Die Hintergrundfarbe kann Alpha haben.
    /// </summary>
    public Color BackgroundColor
    {
      get
      {
          // Reads the last entry, which is also what the setter writes.
          return m_farben[m_farben.Count - 1];
      }
      set
      {
        int nMax = m_farben.Count - 1;
        if (m_farben[nMax] == value)
        {
          return;
        }

        m_farben[nMax] = value;
        CreateBrush();
      }
    }

    /// <summary>
    /// Schraffurbreite
    /// </summary>
    public float HatchWidth
    {
      get {return m_hatchWidth;}
      set
      {
        if(m_hatchWidth == value)
          return;
        m_hatchWidth = value;
        CreateBrush();
      }
    }
    
    /// <summary>
    /// Ruft die Schraffurbreite ab
    /// </summary>
    public System.Collections.Generic.List<float> HatchWidths 
    {
      get {return m_hatchWidths;}
      set
      {
        // Reference comparison: changing the same list and assigning it again does not rebuild.
        // Null switches back to the single width.
        if(m_hatchWidths == value)
          return;
        m_hatchWidths = value;
        CreateBrush();
      }
    }

    /// <summary>
    /// Berechnet den Winkel
    /// </summary>
    /// <param name="value"></param>
    protected void CalcAngle(BriveVik.Drawing.Drawing2D.HatchStyle value)
    {
      // ReSharper disable once SwitchStatementMissingSomeCases
      switch (value)
      {
        // Every angle is a multiple of 45 degrees, which both generators require.
        case BriveVik.Drawing.Drawing2D.HatchStyle.Horizontal:
          m_fAngle = (float)(0.0f);
          break;

        case BriveVik.Drawing.Drawing2D.HatchStyle.Vertical:
          m_fAngle = (float)(90.0f);
          break;

        case BriveVik.Drawing.Drawing2D.HatchStyle.ForwardDiagonal:
          m_fAngle = (float)(135.0f);
          break;

        case BriveVik.Drawing.Drawing2D.HatchStyle.BackwardDiagonal:
          m_fAngle = (float)(45.0f);
          break;
        default:
          throw new System.ArgumentException("Unsupported Hatch Style", "value");

      }
    }

    /// <summary>
    /// Schraffurstil des Pinsels (Hor.,Vert.,...)
    /// </summary>
    public BriveVik.Drawing.Drawing2D.HatchStyle Style
    {
      get {return m_hatchStyle;}
      set
      {
        if(m_hatchStyle == value)
          return;
        // Computed before the style is stored, so an unsupported style throws and leaves the
        // previous style and angle unchanged.
        CalcAngle ( value );
        m_hatchStyle = value;
        CreateBrush();
      }
    }              
    
    

    /// <summary>
    /// Ruft den Pattern Bitmap ab
    /// </summary>
    public IBitmap Bitmap
    {
      get
      {
        ThrowIfDisposed();
        return InnerBrush.Image as IBitmap;
      }
    }


    /// <summary>
    /// Erzeugt einen neuen TextureBrush basierend auf den aktuellen Eigenschaftswerten
    /// der WideHatchBrush-Instanz.
    /// </summary>
    public bool CreateBrush()
    {
      if(_disposed)
        return false;
      
      
      // Per-stripe widths are used only if the generator implements the extended interface;
      // otherwise the single width applies.
      TextureBrush old = m_tb;
      if (m_hatchWidths != null && s_wideHatchBrushGenerator is IWideHatchBrushGeneratorEx )
      {
        m_tb = ((IWideHatchBrushGeneratorEx)s_wideHatchBrushGenerator).GeneratePattern(m_farben.ToArray(), m_fAngle, m_hatchWidths.ToArray(), 1.0f, Factories.Instance);
      }
      else
      {
        m_tb = s_wideHatchBrushGenerator.GeneratePattern(m_farben.ToArray(), m_fAngle, m_hatchWidth, 1.0f, Factories.Instance);
      }
      
      // The generator returns null for empty colours or zero total width. A transparent dummy then
      // keeps m_tb non-null.
      if (m_tb == null)
      {
        CreateDummyBrush();
      }
      if (old != null && old != m_tb)
        DisposeTextureBrush(old);
      return true;
    }

    private void CreateDummyBrush()
    {
      if (m_tb != null)
        return;
      // One transparent colour at 0 degrees with width 1.
      m_tb = s_wideHatchBrushGenerator.GeneratePattern(new[] {Color.Transparent}, 0, 1f, 1f, Factories.Instance);
    }
    private static  IWideHatchBrushGenerator s_wideHatchBrushGenerator =  new BriveVik.Drawing.SpecialBrushes.DefaultWideHatchBrushGenerator();
    /// <summary>
    /// Erzeugt einen endsprechenden Clone.
    /// </summary>
    /// <returns></returns>
    public override object Clone()
    {
      ThrowIfDisposed();
      WideHatchBrush shb = new WideHatchBrush();
        
      shb.m_farben.Clear();
      shb.m_farben.AddRange(m_farben);
      shb.m_hatchWidth = this.m_hatchWidth;
      if ( this.m_hatchWidths != null )
      {
        var l = new System.Collections.Generic.List<float>();
        l.AddRange ( this.m_hatchWidths );
        shb.m_hatchWidths = l;
      }
      shb.m_fAngle = this.m_fAngle;
      shb.m_hatchStyle = m_hatchStyle;
        
      // The existing pattern is cloned rather than generated again.
      if (m_tb != null)
      {
        DisposeTextureBrush(shb.m_tb);
        shb.m_tb = (TextureBrush)m_tb.Clone();
      }

      return shb;
    }

    private static Color[] s_defFarben = new Color[] { Color.Green, Color.Transparent };

    private float m_hatchWidth=100;
    private TextureBrush m_tb;
    private bool _disposed = false;
    private System.Collections.Generic.List<float> m_hatchWidths;
    private float m_fAngle;

    private BriveVik.Drawing.Drawing2D.HatchStyle m_hatchStyle;
    private System.Collections.Generic.List<Color> m_farben = new System.Collections.Generic.List<Color>(s_defFarben);
  }

  public class DefaultWideHatchBrushGenerator : IWideHatchBrushGenerator, IWideHatchBrushGeneratorEx
  {

    #region IWideHatchBrushGenerator Members


    /// <summary>
    /// Erzeugt den HatchPattern für einen Wide HatchBrush
    /// </summary>
    /// <param name="c">Die Vodergund und Hintergrundfarbe</param>
    /// <param name="dDegree">Der Winkel, in den die Schraffur geht</param>
    /// <param name="HatchWidth">Die Dichte in User-Space (im Status "Starke Bindungen")</param>
    /// <param name="fScale">Weitere Skalierung, im Status "lose " sollte ein Wert von 1 oder 2 verwendet werden</param>
    /// <param name="fact">Informationen über das aktuell verwendete Drawing Framework, wird benötigt, um das Bitmap per GDI+ zu erzeugen.</param>
    /// <returns>Ein TextureBrush</returns>
    /// <remarks><example>TextureBrush hb = CreateWideHatchBrushPatternDefault( new {Color.Red, Color.Yellow}, 45, 1.0f, 1.0f);<br />
    /// Brush cloned = (Brush)((Brush)hb).Clone();<br />
    /// hb.Brush.ScaleTransform ( 2.0f, 2.0f, System.Drawing.Drawing2D.MatrixOrder.Prepend);<br />
    /// cloned.PaintBackGround (g, new Rectangle ( 10,10,30,40));<br />
    /// </example>
    /// Um die Qualität bei größerem Skalierungsfaktor zu erhalten, kann das Bit auch größer erzeugt werden. 
    /// Entscheidend ist der Skalierungsfaktor der Brush.Brush (= <see><cref>System.Drawing.TextureBrush</cref></see>) 
    /// und NICHT dieses Wertes. Dieser Wert dient nur dazu, die Qualität bei eventuell
    /// auftretenden Rundungsfehler im interaktiven Bereich zu kompensieren.
    /// </remarks>
    public TextureBrush GeneratePattern(Color[] c, double dDegree, float HatchWidth, float fScale, IDrawingFactory fact)
    {
      // Empty colours or zero width give null rather than an exception, and the caller falls back
      // to a dummy.
      if (c.Length < 1 || HatchWidth == 0.0f)
        return null;
      // The tile computation assumes 0, 45 or 90 degrees (mod 90), where the stripes repeat within
      // a square tile.
      if (dDegree % 45 != 0)
        throw new System.ArgumentException("Nur Schraffuren mit den Winkeln 0+n*45° werden unterstützt.", "dDegree");

      float fStepSize, fStepHeight;

      float a = (float)(dDegree * Math.PI / 180);

      // Abstand zwischen 2 Linie (parallel zur genzundeleinie)
      bool b90Degree = dDegree % 90 == 0;
      int nc = c.Length;

      // Abstand zwischen 2 Linien (senkrecht zur ganzen Linie)
      fStepHeight = HatchWidth * fScale;

      // Versatz nach der 1. Zeile um diesen Wert um auf den Anfangspunkt der zweiten Zeile zu kommen
      fStepSize = b90Degree ? fStepHeight : fStepHeight * (float)Math.Sqrt(2);

      //  Die maximale größe des TextureBrush (inkl. Skalierung) - per Definition ein vielfaches von fHeight.
      float fSize = nc * fStepSize;

      // Größe des BitMaps soll ein ganze Zahl sein bzgl. des Skalierungsfaktors (dem skallierte Bit l?uft in der Anzeige noch gut ?berein)
      float fSizeInt = (float)Math.Max(1.0, Math.Round(fSize));

      // Faktor um ´den Winkel zu erhalten (bei Skalierung durch Graphics "nur" die Linien)
      float fSizeInt2 = fSizeInt / fSize;

      // The tile is rounded to whole pixels and every length is scaled by the same factor, so the
      // stripes keep their angle. For example, 2 colours, 45 degrees, width 10: step 14.14, size
      // 28.28, rounded to 28, factor 0.990, giving step 14.0 and a 28 x 28 bitmap.
      fStepHeight *= fSizeInt2;
      fStepSize *= fSizeInt2;
      fSize *= fSizeInt2;

      // ReSharper disable once RedundantCast
      float xstep = (float)Math.Cos(a) * fSize * 2f;
      // ReSharper disable once RedundantCast
      float ystep = (float)Math.Sin(a) * fSize * 2f;

      // A step perpendicular to the lines, one stripe height long.
      float dx = -(float)Math.Sin(a) * fStepHeight;
      float dy = (float)Math.Cos(a) * fStepHeight;
      int nSize = Math.Max(1, (int)fSize);

      var bmp = fact.CreateBitmap(nSize, nSize);
      IGraphics grh = fact.CreateGraphics(bmp);

      PointF start;

      // Diagonal lines need about half again as many passes to cover the corners of the tile.
      int nMaxIteration = (int)(fSize / fStepHeight) + 1;
      // Der Ziegelsteinstyl fällt raus, wenn nur die Hökerchen getetstet
      if (!b90Degree)
      {
        nMaxIteration = (int)(nMaxIteration * 1.5);
        start = new PointF(0, 0);
      }
      else
      {
        // Offset by half a step so the full width of the first stripe lies inside the tile.
        start = new PointF(fStepSize / 2.0f, fStepSize / 2.0f);
      }
      // A negative step component moves the start to the far edge, so the lines walk back across
      // the tile.
      if (dx < 0)
        start.X += fSize;
      if (dy < 0)
        start.Y += fSize;
      // The pen width equals the stripe spacing, so neighbouring stripes touch without gaps.
      var pn = new Pen(Color.Black, fStepHeight);
      for (int n = 0; n <= nMaxIteration; n++)
      {
        PointF from = new PointF(start.X - xstep, start.Y - ystep);
        PointF to = new PointF(start.X + xstep, start.Y + ystep);


        // Colours cycle, so each tile repeats the full colour sequence.
        pn.Color = c[n % nc];
        grh.DrawLine(pn, from, to);
        start.X += dx;
        start.Y += dy;
      }

      grh.Dispose();
      pn.Dispose();

      Rectangle src = new Rectangle(0, 0, nSize, nSize);

      var br = new TextureBrush(bmp, BriveVik.Drawing.Drawing2D.WrapMode.Tile, src);
      bmp.Dispose();
      return br;
    }

    #endregion

    #region IWideHatchBrushGeneratorEx Members

    /// <summary>
    /// Erzeugt den HatchPattern für einen Wide HatchBrush
    /// </summary>
    /// <param name="c">Die Vodergund und Hintergrundfarbe</param>
    /// <param name="dDegree">Der Winkel, in den die Schraffur geht</param>
    /// <param name="hatchWidths">Die Dichte in User-Space (im Status "Starke Bindungen")</param>
    /// <param name="fScale">Weitere Skalierung, im Status "lose " sollte ein Wert von 1 oder 2 verwendet werden</param>
    /// <param name="fact">Informationen über das aktuell verwendete Drawing Framework, wird benötigt, um das Bitmap per GDI+ zu erzeugen.</param>
    /// <returns>Ein TextureBrush</returns>
    /// <remarks><example>TextureBrush hb = CreateWideHatchBrushPatternDefault( new {Color.Red, Color.Yellow}, 45, 1.0f, 1.0f);<br />
    /// Brush cloned = (Brush)((Brush)hb).Clone();<br />
    /// hb.Brush.ScaleTransform ( 2.0f, 2.0f, System.Drawing.Drawing2D.MatrixOrder.Prepend);<br />
    /// cloned.PaintBackGround (g, new Rectangle ( 10,10,30,40));<br />
    /// </example>
    /// Um die Qualität bei größerem Skalierungsfaktor zu erhalten, kann das Bit auch größer erzeugt werden. 
    /// Entscheidend ist der Skalierungsfaktor der Brush.Brush (= <see><cref>System.Drawing.TextureBrush</cref></see>) 
    /// und NICHT dieses Wertes. Dieser Wert dient nur dazu, die Qualität bei eventuell
    /// auftretenden Rundungsfehler im interaktiven Bereich zu kompensieren.
    /// </remarks>
    public TextureBrush GeneratePattern(Color[] c, double dDegree, float[] hatchWidths, float fScale, IDrawingFactory fact)
    {
      if (c.Length != hatchWidths.Length)
        throw new System.ArgumentException("Arrays c und hatchWidths müssen dieselbe Größe haben");
      if (c.Length < 1)
        return null;
      if (dDegree % 45 != 0)
        throw new System.ArgumentException("Nur Schraffuren mit den Winkeln 0+n*45° werden unterstützt.");

      float fTotalWidth = 0.0f;
      foreach (float f in hatchWidths)
      {
        // Negative widths throw. Zero is allowed; such a stripe is skipped in the drawing loop.
        if ( f < 0.0f )
          throw new System.Exception("hatchWidth-Werte müssen größer 0 sein." );
        fTotalWidth += f;
      }
      // If all widths are zero, there is nothing to draw, so the method returns null.
      if ( fTotalWidth == 0f )
        return null;

      float fSize, fStepHeight;

      float a = (float)(dDegree * Math.PI / 180);
      // Abstand zwischen 2 Linie (parallel zur genzundeleinie)
      bool b90Degree = dDegree % 90 == 0;
      int nc = c.Length;

      // One tile period is the sum of all widths. For example, {4, 6} at 0 degrees gives a 10 x 10
      // tile.
      fStepHeight = fTotalWidth * fScale;
      //  Die maximale größe des TextureBrush (inkl. Skalierung) - per Definition ein vielfaches von fHeight.
      fSize = b90Degree ? fStepHeight : fStepHeight * (float)Math.Sqrt(2);
      float fSizeInt = (float)Math.Max(1.0, Math.Round(fSize));
      float fSizeInt2 = fSizeInt / fSize;

      fStepHeight *= fSizeInt2;
      fSize *= fSizeInt2;

      // ReSharper disable once RedundantCast
      float xstep = (float)Math.Cos(a) * fSize * 2f;
      // ReSharper disable once RedundantCast
      float ystep = (float)Math.Sin(a) * fSize * 2f;
      // Unit direction only; the loop scales it by the stripe widths.
      float dx = -(float)Math.Sin(a);
      float dy = (float)Math.Cos(a);
      int nSize = Math.Max(1, (int)fSize);
      IBitmap bmp = null;

      try
      {
        bmp = fact.CreateBitmap(nSize, nSize);
      }
      catch (ArgumentException e)
      {
        // An ArgumentException from bitmap creation is rethrown as OutOfMemoryException, with the
        // original as inner exception.
        throw new System.OutOfMemoryException( "Out of Memory",  e);
      }

      IGraphics grh = bmp.CreateGraphics();
      // Three full colour periods, which is enough for the lines to cover the tile.
      int nMaxIteration = 3 * nc;
      PointF start;
      // Der Ziegelsteinstyl fällt raus, wenn nur die Hökerchen getetstet
      if (!b90Degree)
      {
        nMaxIteration = (int)(nMaxIteration * 1.5);
        start = new PointF(0, 0);
      }
      else
      {
        // Half the first width, so the first stripe starts flush with the edge.
        var w = hatchWidths[0] * fSizeInt2;
        start = new PointF(w / 2.0f, w / 2.0f);
      }
      if (dx < 0)
        start.X += fSize;
      if (dy < 0)
        start.Y += fSize;
      Pen pn = new Pen(Color.Black, 1);
      for (int n = 0; n <= nMaxIteration; n++)
      {
        PointF from = new PointF(start.X - xstep, start.Y - ystep);
        PointF to = new PointF(start.X + xstep, start.Y + ystep);
        pn.Width = hatchWidths[n % nc] * fSizeInt2;
        pn.Color = c[n % nc];
        if (pn.Width != 0)
          grh.DrawLine(pn, from, to);
        // The centre moves by half the current width plus half the next one. With widths 4 and 6,
        // that is 2 + 3 = 5.
        start.X += dx * hatchWidths[n % nc] * fSizeInt2 * 0.5f;	// Die Hälfte des Anteils rausschneiden 
        start.Y += dy * hatchWidths[n % nc] * fSizeInt2 * 0.5f;
        start.X += dx * hatchWidths[(n + 1) % nc] * fSizeInt2 * 0.5f; // Die Hälfte des Anteils weiterschieben
        start.Y += dy * hatchWidths[(n + 1) % nc] * fSizeInt2 * 0.5f;
      }

      grh.Dispose();
      pn.Dispose();
      // The source rectangle is sized in unscaled units; with fScale 1 it covers the whole bitmap.
      nSize = Math.Max(1, (int)(fSize / fScale));
      Rectangle src = new Rectangle(0, 0, nSize, nSize);
      try
      {
        return new TextureBrush(bmp, BriveVik.Drawing.Drawing2D.WrapMode.Tile, src);
      }
      finally
      {
        bmp.Dispose();
      }
    }

    #endregion
  }
}
