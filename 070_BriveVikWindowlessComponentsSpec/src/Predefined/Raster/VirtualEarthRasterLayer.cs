/*
 * Exposes a map layer backed by VirtualEarthRasterProvider and shows its aerial, road and
 * transparent-tile switches as property-grid properties. Each property raises a change event,
 * forwards the value to the provider and invalidates the layer. The switches are stored as XML
 * attributes ahead of the base layer's content, and the layer's icon is built from a XAML
 * resource.
 */
using System.ComponentModel;
using System.Xml;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Winforms;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster {
  [DefaultResourceClass(typeof(Properties.Resources))]
  public class VirtualEarthRasterLayer : TileSetRasterLayer, IIconProvider {
    /// <summary>
    /// Maps the one listed colour to transparent wherever these attributes are used; the remap
    /// table is filled in the static constructor.
    /// </summary>
    private static ImageAttributes s_mapPointTransparentAttributes = new ImageAttributes();

    public VirtualEarthRasterLayer() {
      Caption = "Microsoft Virtual Earth";
    }

    static VirtualEarthRasterLayer() {
      LtPropertySpecTypeDescriptionProvider.Register(typeof(VirtualEarthRasterLayer));

      s_mapPointTransparentAttributes.SetRemapTable(new[] { new ColorMap {OldColor = Color.FromArgb(246, 241, 230), NewColor = Color.Transparent} });
    }

    #region Overrides of TileSetRasterLayer

    /// <summary>
    /// The base layer calls this to get its image provider; a new provider starts with road tiles
    /// on and both aerial and transparency off.
    /// </summary>
    protected override TileSetRasterProvider CreateProvider() {
      return new VirtualEarthRasterProvider(Drawing.Factories.Instance);
    }

    /// <summary>
    /// Casts ImageProvider with as, so any other provider type gives null.
    /// </summary>
    private VirtualEarthRasterProvider VirtualEarthRasterProvider {
      get { return ImageProvider as VirtualEarthRasterProvider; }
    }

    [TypeConverterAttribute(typeof(Common.TypeConverter.BoolDefaultTypeConverter))]
    [CategoryRes("Inhalt")]
    [LTPropertyRes("Luftbild")]
    public bool Aerial {
      get { return VirtualEarthRasterProvider.Aerial; }
      // The change event is raised before the provider is updated, so the getter still returns the
      // old value. The provider setter then clears its tile cache, and Invalidate is called
      // afterwards.
      set {
        if (VirtualEarthRasterProvider.Aerial == value)
          return;

        RaisePropertyChanged("Aerial", Aerial, value);
        VirtualEarthRasterProvider.Aerial = value;
        Invalidate();
      }
    }

    [TypeConverterAttribute(typeof(Common.TypeConverter.BoolDefaultTypeConverter))]
    [CategoryRes("Inhalt")]
    [LTPropertyRes("Strassen")]
    public bool Road {
      get { return VirtualEarthRasterProvider.Road; }
      set {
        if (VirtualEarthRasterProvider.Road == value)
          return;

        RaisePropertyChanged("Road", Road, value);
        VirtualEarthRasterProvider.Road = value;
        Invalidate();
      }
    }

    [TypeConverterAttribute(typeof(Common.TypeConverter.BoolDefaultTypeConverter))]
    [CategoryRes("Inhalt")]
    [LTPropertyRes("TransparenterHintergrund")]
    public bool TransparentTiles {
      get { return VirtualEarthRasterProvider.TransparentTiles; }
      set {
        if (TransparentTiles == value)
          return;

        RaisePropertyChanged("TransparentTiles", TransparentTiles, value);
        VirtualEarthRasterProvider.TransparentTiles = value;
        Invalidate();
      }
    }

    #endregion

    #region Overrides of LTObject

    public override void WriteXml(XmlWriter writer) {
      var h = new LTXmlWriterHelper(writer);
      h.WriteAttributeString("Aerial", Aerial);
      h.WriteAttributeString("Road", Road);
      h.WriteAttributeString("TransparentTiles", TransparentTiles);
      h.WriteBaseClass(base.WriteXml);
    }

    /// <summary>
    /// Each attribute falls back to the current value when absent. Assigning through the properties
    /// raises change events and clears the tile cache, and the attributes are read before
    /// ReadElements moves on to the child content.
    /// </summary>
    public override void ReadXml(XmlReader reader) {
      var h = new LTXmlReaderHelper(reader);
      Aerial = h.GetAttribute("Aerial", Aerial);
      Road = h.GetAttribute("Road", Road);
      TransparentTiles = h.GetAttribute("TransparentTiles", TransparentTiles);

      h.ReadElements(base.ReadXml);
    }

    #endregion

    IImage IIconProvider.GetIcon(IconProviderArgs args) {
      return GetStaticIcon(args);
    }

    /// <summary>
    /// Static so the icon can be had without a layer instance; the interface method above delegates
    /// here.
    /// </summary>
    public static IImage GetStaticIcon(IconProviderArgs args) {
      return IconHelper.GeticonFromXamlDef(typeof(VirtualEarthRasterLayer).FullName, Properties.Resources.InternetkarteXaml, args.Size, args.BackColor);
    }
  }
}
