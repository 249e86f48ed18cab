using System.Globalization;
using System.IO;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.Export.Grafikexport
{
  /// <summary>
  /// Exports a section of a map (or of one of its layers) as a single image of a given pixel size.
  /// The section is given in world coordinates (normally decimal degrees); with SaveImage the image
  /// is written together with a world file, otherwise it is only kept in GeneratedImage.
  /// </summary>
  internal class MapExtractGraphicsExportDocument : EMWindowlessComponentGraphicsExportDocument
  {
    /// <summary>
    /// Bounds of the exported section in world coordinates (normally decimal degrees).
    /// </summary>
    public RectangleF LatLngBounds { get; set; }

    /// <summary>
    /// True: the world file describes LatLngBounds; false: it describes the canvas
    /// (ImageWidth x ImageHeight).
    /// </summary>
    public bool BoundsInMapCoordinates { get; set; }

    /// <summary>Width of the image in pixels.</summary>
    public int ImageWidth { get; set; }

    /// <summary>Height of the image in pixels.</summary>
    public int ImageHeight { get; set; }

    /// <summary>
    /// True: the image is written to Filename (with world file); false: it is only drawn into
    /// GeneratedImage.
    /// </summary>
    public bool SaveImage { get; set; }

    /// <summary>The image of the last export when SaveImage is false.</summary>
    public IImage GeneratedImage { get; set; }

    /// <summary>
    /// The map is shown on LatLngBounds for the export and its view is put back afterwards.
    /// </summary>
    public override void Export()
    {
      this.IgnoreFilename = !this.SaveImage;
      if (this.ImageFormat != null && this.ImageWidth > 0 && this.ImageHeight > 0)
      {
        this.ImageFormat.Size = new Size(this.ImageWidth, this.ImageHeight);
      }

      GeographicArea map = this.Component.FindTypedParent<GeographicArea>();
      ParallelogramF oldViewport = map == null ? null : map.Viewport;
      try
      {
        if (map != null && !this.LatLngBounds.IsEmpty)
        {
          RectangleF mapRect = map.ProjectionObject == null ? this.LatLngBounds : map.ProjectionObject.RetransformBounds(this.LatLngBounds);
          map.Viewport = new ParallelogramF(mapRect);
        }
        base.Export();
      }
      finally
      {
        if (map != null)
        {
          map.Viewport = oldViewport;
        }
      }
    }

    protected override void OnSaveImage(QueryExportSettingsEventArgs qes)
    {
      if (!this.SaveImage)
      {
        this.GeneratedImage = this.ImageFormat.GetAsImage();
        return;
      }

      base.OnSaveImage(qes);
      this.WriteWorldFile(qes.Filename);
    }

    /// <summary>
    /// World file beside the image (".png" gives ".pgw"): pixel size x, rotation y, rotation x,
    /// pixel size y, centre of the upper left pixel.
    /// </summary>
    private void WriteWorldFile(string imageFilename)
    {
      if (string.IsNullOrEmpty(imageFilename))
      {
        return;
      }

      int width = this.ImageFormat.Width;
      int height = this.ImageFormat.Height;
      if (width <= 0 || height <= 0)
      {
        return;
      }

      RectangleF bounds = this.BoundsInMapCoordinates && !this.LatLngBounds.IsEmpty
        ? this.LatLngBounds
        : new RectangleF(0, 0, width, height);

      double sx = (double)bounds.Width / width;
      double sy = -(double)bounds.Height / height;
      double[] values =
      {
        sx, 0.0,
        0.0, sy,
        bounds.Left + sx / 2.0, bounds.Bottom + sy / 2.0,
      };

      string ext = Path.GetExtension(imageFilename);
      string worldExt = ext.Length >= 3 ? "." + ext.Substring(1, 1) + ext.Substring(ext.Length - 1, 1) + "w" : ".wld";
      using (var w = new StreamWriter(Path.ChangeExtension(imageFilename, worldExt)))
      {
        foreach (double v in values)
        {
          w.WriteLine(v.ToString("R", CultureInfo.InvariantCulture));
        }
      }
    }
  }
}
