/*
 * Adds colorizing and scaling settings to an image-browsing wizard page and shows a preview of the
 * result. OriginalImage loads the selected file and caches it by file name. ColorizedImage redraws
 * that image tinted with the representative color of the chosen brush, and EffekteAnwenden then
 * scales it by the percentage typed into ecSkalierung. A change of file, brush or committed scale
 * invalidates panelVorschau, whose Paint handler rebuilds the image and fills the preview with it
 * as a texture.
 */
using System;
using Img = BriveVik.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Controls;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.Winforms;
using F = System.Windows.Forms;
using P = BriveVik.Drawing;
using D = System.Drawing;
using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Common.Controls.Textfields;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.BitmapHelper;
using BriveVik.Common.Graphics.TransparentImage;

namespace BriveVik.Common.Controls.Dialogs.DefinePattern
{
  class PageEinfaerben : PageTransparentImageBrowser
  {
    private GroupBox groupBoxEinfärbung;
    private Label labelHinweisEinfaerbung;
    private Label label2;
    private BrushPickerCombo panelFarbe;
    private PictureBox panelVorschau;
    private GroupBox groupBoxSkalierung;
    private Label label3;
    private EditCommit ecSkalierung;
    private Label label1;
    private Panel panelZusatzeinstellungen;
    private IImage m_image;
    private string m_filename;

    public PageEinfaerben()
      : base()
    {
      InitializeComponent();
      // ColorizedImage uses only one representative color of the brush, so only solid brushes are
      // offered.
      panelFarbe.AllowedBrushTypes = BrushTypes.SolidRectangle;
      CurrentSelectedFileChanged += new EventHandler(PageEinfaerben2_CurrentSelectedFileChanged);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageEinfaerben));
      this.panelZusatzeinstellungen = new System.Windows.Forms.Panel();
      this.groupBoxSkalierung = new System.Windows.Forms.GroupBox();
      this.label3 = new System.Windows.Forms.Label();
      this.ecSkalierung = new BriveVik.Common.Controls.Textfields.EditCommit();
      this.label1 = new System.Windows.Forms.Label();
      this.groupBoxEinfärbung = new System.Windows.Forms.GroupBox();
      this.panelVorschau = new System.Windows.Forms.PictureBox();
      this.label2 = new System.Windows.Forms.Label();
      this.panelFarbe = new BriveVik.Common.Controls.TypeEditors.Controls.BrushPickerCombo();
      this.labelHinweisEinfaerbung = new System.Windows.Forms.Label();
      this.panel1.SuspendLayout();
      this.panel2.SuspendLayout();
      this.panelZusatzeinstellungen.SuspendLayout();
      this.groupBoxSkalierung.SuspendLayout();
      this.groupBoxEinfärbung.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.panelVorschau)).BeginInit();
      this.SuspendLayout();
      // 
      // panel1
      // 
      resources.ApplyResources(this.panel1, "panel1");
      // 
      // btnBrowse
      // 
      resources.ApplyResources(this.btnBrowse, "btnBrowse");
      // 
      // txtFolder
      // 
      resources.ApplyResources(this.txtFolder, "txtFolder");
      // 
      // lstFiles
      // 
      resources.ApplyResources(this.lstFiles, "lstFiles");
      // 
      // panel2
      // 
      resources.ApplyResources(this.panel2, "panel2");
      // 
      // btnOther
      // 
      resources.ApplyResources(this.btnOther, "btnOther");
      // 
      // imageList1
      // 
      resources.ApplyResources(this.imageList1, "imageList1");
      // 
      // panelZusatzeinstellungen
      // 
      resources.ApplyResources(this.panelZusatzeinstellungen, "panelZusatzeinstellungen");
      this.panelZusatzeinstellungen.Controls.Add(this.groupBoxSkalierung);
      this.panelZusatzeinstellungen.Controls.Add(this.groupBoxEinfärbung);
      this.panelZusatzeinstellungen.Name = "panelZusatzeinstellungen";
      // 
      // groupBoxSkalierung
      // 
      resources.ApplyResources(this.groupBoxSkalierung, "groupBoxSkalierung");
      this.groupBoxSkalierung.Controls.Add(this.label3);
      this.groupBoxSkalierung.Controls.Add(this.ecSkalierung);
      this.groupBoxSkalierung.Controls.Add(this.label1);
      this.groupBoxSkalierung.Name = "groupBoxSkalierung";
      this.groupBoxSkalierung.TabStop = false;
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      this.label3.Click += new System.EventHandler(this.label3_Click);
      // 
      // ecSkalierung
      // 
      resources.ApplyResources(this.ecSkalierung, "ecSkalierung");
      this.ecSkalierung.FireCommitEventAtTextPropertyChange = false;
      this.ecSkalierung.FireCommitOnLeave = true;
      this.ecSkalierung.InputFormat = BriveVik.Common.Controls.Textfields.EditCommitFormat.PositiveInteger;
      this.ecSkalierung.Name = "ecSkalierung";
      this.ecSkalierung.CommitChange += new System.EventHandler(this.ecSkalierung_CommitChange);
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // groupBoxEinfärbung
      // 
      resources.ApplyResources(this.groupBoxEinfärbung, "groupBoxEinfärbung");
      this.groupBoxEinfärbung.Controls.Add(this.panelVorschau);
      this.groupBoxEinfärbung.Controls.Add(this.label2);
      this.groupBoxEinfärbung.Controls.Add(this.panelFarbe);
      this.groupBoxEinfärbung.Controls.Add(this.labelHinweisEinfaerbung);
      this.groupBoxEinfärbung.Name = "groupBoxEinfärbung";
      this.groupBoxEinfärbung.TabStop = false;
      // 
      // panelVorschau
      // 
      resources.ApplyResources(this.panelVorschau, "panelVorschau");
      this.panelVorschau.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.panelVorschau.Name = "panelVorschau";
      this.panelVorschau.TabStop = false;
      this.panelVorschau.Paint += new System.Windows.Forms.PaintEventHandler(this.panelVorschau_Paint);
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // panelFarbe
      // 
      resources.ApplyResources(this.panelFarbe, "panelFarbe");
      this.panelFarbe.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
      this.panelFarbe.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.panelFarbe.Name = "panelFarbe";
      this.panelFarbe.BrushChanged += new System.EventHandler(this.panelFarbe_BrushChanged);
      // 
      // labelHinweisEinfaerbung
      // 
      resources.ApplyResources(this.labelHinweisEinfaerbung, "labelHinweisEinfaerbung");
      this.labelHinweisEinfaerbung.Name = "labelHinweisEinfaerbung";
      // 
      // $this
      // 
      resources.ApplyResources(this, "$this");
      this.CanFinish = false;
      this.CanNext = false;
      this.Controls.Add(this.panelZusatzeinstellungen);
      this.Name = "PageEinfaerben";
      this.Controls.SetChildIndex(this.panelZusatzeinstellungen, 0);
      this.Controls.SetChildIndex(this.panel1, 0);
      this.Controls.SetChildIndex(this.panel2, 0);
      this.Controls.SetChildIndex(this.lstFiles, 0);
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.panel2.ResumeLayout(false);
      this.panel2.PerformLayout();
      this.panelZusatzeinstellungen.ResumeLayout(false);
      this.groupBoxSkalierung.ResumeLayout(false);
      this.groupBoxSkalierung.PerformLayout();
      this.groupBoxEinfärbung.ResumeLayout(false);
      this.groupBoxEinfärbung.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.panelVorschau)).EndInit();
      this.ResumeLayout(false);
    }


    public IImage OriginalImage
    {
      get
      {
        // The file name is the cache key. A failed load is cached as null too, so it is retried
        // only after the selection changes.
        if (CurrentSelectedFile == m_filename)
          return m_image;

        m_filename = CurrentSelectedFile;
        try
        {
          m_image = WinformsFactory.Default.CreateImage(CurrentSelectedFile);
        }
        catch
        {
          m_image = null;
        }
        return m_image;
      }
    }

    float Skalierung
    {
      get
      {
        try
        {
          // The text is a percentage: "250" gives 2.5. The result is clamped to 0.01..50, and text
          // that does not parse gives 1.
          return Math.Min(50, Math.Max(0.01f, System.Convert.ToSingle(ecSkalierung.Text) / 100));
        }
        catch
        {
          return 1;
        }
      }
    }

    private IBitmap EffekteAnwenden(IImage img)
    {
      IMetafile mf = img as IMetafile;

      if (mf != null)
      {
        // A metafile is rendered at a base width of 30 px times the scale, keeping its aspect
        // ratio. For example, a 400x200 metafile at scale 2 becomes 60x30.
        var size = new BriveVik.Drawing.Size((int)(30 * Skalierung), (int)(30F * Skalierung * mf.Height / mf.Width));

        var bmp = BitmapHelper.ToBitmap(size, mf, 0, WinformsFactory.Default);
        bmp.SetResolution(96, 96);
        return bmp;
      }
      var bmp2 = img as IBitmap;
      if (bmp2 != null)
      {
        // At scale 1 the same bitmap instance is returned, and callers compare references to
        // decide what to dispose.
        if (Skalierung == 1)
          return bmp2;

        // The size is rounded up: a 10x10 bitmap at 0.25 gives 2.5, so the result is 3x3.
        return WinformsFactory.Default.CreateBitmap(bmp2, new BriveVik.Drawing.SizeF(bmp2.Width * Skalierung, bmp2.Height * Skalierung).Ceiling());
      }

      // Images that are neither metafiles nor bitmaps yield null, and the preview then stays
      // empty.
      return null;
    }

    void PageEinfaerben2_CurrentSelectedFileChanged(object sender, EventArgs e)
    {
      panelVorschau.Invalidate();
    }

    private void panelVorschau_Paint(object sender, PaintEventArgs e)
    {
      var img = ColorizedImage;
      if (img == null)
        return;

      try
      {
      using (TextureBrush tb = new TextureBrush(img))
      using (PrepareBrushInplaceScope pbip = new PrepareBrushInplaceScope(tb))
      {

        var rc = new BriveVik.Drawing.Rectangle(BriveVik.Drawing.Point.Empty, panelVorschau.Size.FromGDI());
        var grfx = new WFGraphics(e.Graphics);
        pbip.PrepareForDrawing(grfx, rc);
        grfx.FillRectangle(pbip.Brush, rc);
      }
      }
      finally
      {
        IDisposable disp = img as IDisposable;
        // m_image is kept because OriginalImage hands it out again. It can arrive here unchanged
        // when no tint is applied and the scale is 1.
        if (img != m_image && disp != null)
          disp.Dispose();
      }


    }

    private void panelFarbe_BrushChanged(object sender, EventArgs e)
    {
      panelVorschau.Invalidate();
    }

    private void ecSkalierung_CommitChange(object sender, EventArgs e)
    {
      panelVorschau.Invalidate();
    }



    public IImage ColorizedImage
    {
      get
      {
        if (OriginalImage == null)
          return null;

        // With no brush, or a fully transparent solid brush, the image is only scaled and not
        // tinted.
        if (panelFarbe.Brush == null)
          return EffekteAnwenden(OriginalImage);

        SolidBrush sb = panelFarbe.Brush as SolidBrush;
        if (sb != null)
        {
          if (sb.Color.A == 0)
            return EffekteAnwenden(OriginalImage);
        }

        IImage newImg = null;

        // The target has the same kind as the original, so a metafile stays vector until
        // EffekteAnwenden rasterizes it.
        if (OriginalImage is BriveVik.Drawing.Imaging.IMetafile)
          newImg = BriveVik.Drawing.Winforms.WinformsFactory.Default.CreateMetafile();
        else
          newImg = BriveVik.Drawing.Winforms.WinformsFactory.Default.CreateBitmap(OriginalImage.Width, OriginalImage.Height);

        using (ColImg c = new ColImg())
        {
          c.SetImage(OriginalImage);
          c.ColorizeMode = OriginalImage is BriveVik.Drawing.Imaging.IMetafile ? ColorizeMode.Metafile : ColorizeMode.Bitmap;

          using (var newimggrfx = newImg.CreateGraphics())
          {

            PointF pt = new PointF(OriginalImage.Width / 2f, OriginalImage.Height / 2f);

            var rc = CommonBrush.GetRepresentativeColor(panelFarbe.Brush);

            TransparentImageDrawArgs d = new TransparentImageDrawArgs(newimggrfx, OriginalImage.Size, pt, rc);
            c.DrawImages(d);
          }
        }
        IImage result = EffekteAnwenden(newImg);
        IDisposable newImgDisp = newImg as IDisposable;
        // newImg is disposed unless EffekteAnwenden returned that same instance, which happens for
        // an unscaled bitmap.
        if (result != newImg && newImgDisp != null)
          newImgDisp.Dispose();
        return result;
      }
    }

    private void label3_Click(object sender, EventArgs e)
    {

    }


    /// <summary>
    /// Registers an image in GlobalImageCache under a temporary key so that TransparentImage can
    /// reach it through FileName. Dispose removes the entry again, which is why ColorizedImage
    /// wraps it in using.
    /// </summary>
    public class ColImg : BriveVik.Common.Graphics.TransparentImage.TransparentImage, IDisposable
    {
      public void SetImage(IImage img)
      {
        // The GUID keeps each temporary cache key distinct.
        var s = "PageEinfaerben_Tmp" + Guid.NewGuid().ToString();

        GlobalImageCache.PutImage(s, img);
        FileName = s;
      }


      public void Dispose()
      {
        GlobalImageCache.RemoveImage(FileName);
      }
    }
  }
}
