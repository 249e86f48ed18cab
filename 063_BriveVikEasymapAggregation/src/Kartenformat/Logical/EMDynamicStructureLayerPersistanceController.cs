/*
 * Stores which layer of a physical aggregation file a logical layer uses, as a connection string
 * plus a layer name in XML, and reconnects the layer after loading. Subclasses decide how the
 * structure is taken from the physical layer and how it is assigned to the logical layer. The
 * controller owns at most one open physical map, opens it lazily through PhysicalLayer and closes
 * it in Dispose. After ReadXml, OnAfterRead must run; OnBeforeWrite must come before WriteXml if
 * the caption is to be written.
 */
using System;
using System.Linq;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ExternalResources;
using BriveVik.Common.Strings;
using BriveVik.Common.Xml;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Kartenformat.Logical
{
  public abstract class EMDynamicStructureLayerPersistanceController<LayerType, StructureType> : 
    IExternalResourceDependent, IDisposable, ICloneable
  {
    protected abstract StructureType? InternalGetStructure();

    public string? ConnectionString { get; set; }
    public string? LayerName { get; set; }

    protected EMDynamicStructureLayerPersistanceController()
    {
    }

    /// <summary>
    /// The map this controller owns and disposes; opening again while it is set does nothing, and
    /// adopting another map while it is set throws.
    /// </summary>
    private Aggregation.Kartenformat.Physical.EMAggregationStructurePhysicalMap? m_pm = null;
    private void InternalOpenPhysicalMap()
    {
      if (ConnectionString == null)
        throw new System.InvalidOperationException("ConnectionString == null");
      if (m_pm != null)
        return;
      var pm = new Aggregation.Kartenformat.Physical.EMAggregationStructurePhysicalMap();
      pm.Open(ConnectionString, System.Threading.CancellationToken.None);
      m_pm = pm;
    }

  /// <summary>
  /// Takes over a map the caller has already opened, so this controller disposes it from now on;
  /// the connection string is copied from it, so a later reopen or a clone uses the same file.
  /// </summary>
  private void InternalUsePhysicalMap(Aggregation.Kartenformat.Physical.EMAggregationStructurePhysicalMap physicalMap)
  {
    if (physicalMap == null || !physicalMap.IsOpen)
      throw new System.ArgumentNullException("physicalMap == null oder nicht geöffnet");
    if (m_pm != null)
      throw new System.InvalidOperationException("Es ist bereits eine PhysicalMap gesetzt.");
    m_pm = physicalMap;
    this.ConnectionString = m_pm.ConnectionString;
  }

    private void InternalClosePhysicalMap()
    {
      if (m_pm == null)
        return;
      m_pm.Dispose();
      m_pm = null;
    }

  /// <summary>
  /// Returns null while either string is unset instead of throwing; otherwise it opens the map on
  /// demand, so just reading this property can open a file.
  /// </summary>
  public BriveVik.Maps.Providers.IPhysicalLayer? PhysicalLayer
  {
    get
    {
      if (this.ConnectionString == null || this.LayerName == null)
        return null;
      ForceOpenPhysicalMap();
      return m_pm?.GetById(this.LayerName);
    }
  }


  /// <summary>
  /// Switches the layer to another physical map under the same LayerName. If that map lacks the
  /// layer or yields no structure, the earlier connection is reopened and false is returned; on
  /// success the structure is assigned to abl. An open aggregation map is adopted as owned, while
  /// any other map only lends its connection string.
  /// </summary>
  public bool UseNewPhysicalMap(LayerType abl, BriveVik.Maps.Providers.IPhysicalMap pm)
  {
    var origCS = this.ConnectionString;
    var origLayerName = this.LayerName;
    this.InternalClosePhysicalMap();
    if (pm.IsOpen && pm is Aggregation.Kartenformat.Physical.EMAggregationStructurePhysicalMap empm)
    {
      InternalUsePhysicalMap(empm);
    } else
    {
      this.ConnectionString = pm.ConnectionString;
      InternalOpenPhysicalMap();
    }
    if (this.PhysicalLayer == null || this.Struktur == null)
    {
      this.InternalClosePhysicalMap();
      this.ConnectionString = origCS;
      this.LayerName = origLayerName;
      InternalOpenPhysicalMap();
      return false;
    }
    AssignStrukturToLayer(abl, this.Struktur);
    return true;
  }

  internal void ForceOpenPhysicalMap()
    {
      if (this.ConnectionString == null || this.LayerName == null)
        throw new System.InvalidOperationException("Parameter nicht gesetzt.");
      InternalOpenPhysicalMap();
    }

    protected abstract void AssignStrukturToLayer(LayerType l, StructureType s);

    public StructureType? Struktur
    {
      get
      {
        return InternalGetStructure();
      }
    }
    public System.Xml.Schema.XmlSchema? GetSchema()
    {
      return null;
    }

    /// <summary>
    /// Rewrites the DSN of a connection string that was just read: it is first resolved against the
    /// reader's RelativePath service when one is offered, then, if no file exists at that path,
    /// through the physical map's ResolveFilename. A string without a DSN is kept as read.
    /// </summary>
    private void CorrectReadInConnectionString(LTXmlReaderHelper LTReader)
    {
      var xCon = BriveVik.Common.Strings.ConnectionStringParser.Parse(this.ConnectionString);

      if (!ArgumentParser.TryGetFirstValue(xCon, "DSN", out string dsn, false))
        return;
      var rp = (BriveVik.Common.IO.RelativePath?)LTReader.GetService(typeof(BriveVik.Common.IO.RelativePath));
      if (rp != null)
      {
        dsn = rp.ResolveFilename(dsn);
        xCon.Set("DSN", dsn);
      }
      if (!System.IO.File.Exists(dsn))
      {
        dsn = new Aggregation.Kartenformat.Physical.EMAggregationStructurePhysicalMap().ResolveFilename(dsn, null);
        xCon.Set("DSN", dsn);
      }
      this.ConnectionString = BriveVik.Common.Strings.ConnectionStringParser.ToString(xCon);
    }

    /// <summary>
    /// Reads the three attributes, skips the child elements, corrects the DSN path and keeps the
    /// reader so that OnAfterRead can attach warnings to it.
    /// </summary>
    public void ReadXml(System.Xml.XmlReader reader)
    {
      var LTReader = new LTXmlReaderHelper(reader);

      this.ConnectionString = LTReader.GetAttribute("ConnectionString");
      this.LayerName = LTReader.GetAttribute("LayerName");
      m_writtenLayerCaption = LTReader.GetAttribute("InformalWrittenLayerCaption", null);

      LTReader.ReadElements(null);

      CorrectReadInConnectionString(LTReader);

      m_lastLTReader = LTReader;

    }
    /// <summary>
    /// Writes the connection string as it is held now, and writes the caption only when
    /// OnBeforeWrite or ReadXml has supplied one.
    /// </summary>
    public void WriteXml(System.Xml.XmlWriter writer)
    {
      var LTWriter = new LTXmlWriterHelper(writer);

      LTWriter.WriteAttributeString("ConnectionString", this.ConnectionString);
      LTWriter.WriteAttributeString("LayerName", this.LayerName);
      if (this.m_writtenLayerCaption != null)
        LTWriter.WriteAttributeString("InformalWrittenLayerCaption", this.m_writtenLayerCaption);

      LTWriter.WriteBaseClass(null);
    }

    private string? m_writtenLayerCaption = null;
    /// <summary>
    /// Records the layer's ToString() as its caption, so a later load can name the lost layer in
    /// its warning.
    /// </summary>
    public void OnBeforeWrite(LayerType abl)
    {
      m_writtenLayerCaption = abl!.ToString();
    }
    private LTXmlReaderHelper? m_lastLTReader = null;
    /// <summary>
    /// Must run after ReadXml; if the stored layer is gone, the first layer of the file that yields a
    /// structure is used instead and a warning names the file, the old caption and the new layer.
    /// </summary>
    public void OnAfterRead(LayerType abl)
    {
      if (this.PhysicalLayer == null || this.Struktur == null)
      {
        if (m_pm != null)
        {
          // Falls back to the first physical layer of the file that yields a structure.
          var fl = m_pm.PhysicalLayers.Cast<IPhysicalLayer>().FirstOrDefault(l => { LayerName = l.ID; return this.PhysicalLayer != null && this.Struktur != null; });
          // The search predicate sets LayerName to the ID of each candidate as it tests it; if
          // none qualifies, LayerName is left at the last ID tried and the check below throws.
          if (fl != null)
            LayerName = fl.ID;
          if (fl != null && m_lastLTReader != null)
            m_lastLTReader.AddStatusInfo(Common.Xml.XmlStatusInfoType.Warning, Kartenformat_Resources.Refx2Datei, string.Format(Kartenformat_Resources.ErrRefxManipuliert, m_pm.Filename, m_writtenLayerCaption, fl.Name));
        }
      }
      m_lastLTReader = null;

      // Final check after any fallback: still having no matching layer or structure means the
      // reference can't be restored, and loading fails.
      if (((IPhysicalMap)m_pm).GetById(this.LayerName) == null || this.Struktur == null)
        throw new System.Exception(Kartenformat_Resources.ErrKeinePaasendeEbeneInRefx);

      AssignStrukturToLayer(abl, this.Struktur);
    }

    /// <summary>
    /// Reports the file behind the current physical layer as an external dependency; reading
    /// PhysicalLayer may open the map, and nothing is yielded without a layer, a map or a filename.
    /// </summary>
    System.Collections.Generic.IEnumerable<BriveVik.Common.Interfaces.IExternalResource> IExternalResourceDependent.GetExternalResources()
    {
      var pl = this.PhysicalLayer;
      if (pl == null)
        yield break;
      var pm = pl.PhysicalMap;
      if (pm == null || pm.Filename == null)
        yield break;
      yield return new ExternalFileResource(pm.Filename);
    }


    public void Dispose()
    {
      this.InternalClosePhysicalMap();
    }

    /// <summary>
    /// Creates an instance of the runtime type, so subclasses need a public parameterless
    /// constructor, and gives the copy its own opened map instead of sharing this one; the caption
    /// and the stored reader are not copied.
    /// </summary>
    public object Clone()
    {
      var c = (EMDynamicStructureLayerPersistanceController<LayerType, StructureType>)Activator.CreateInstance(this.GetType());
      c.ConnectionString = this.ConnectionString;
      c.LayerName = this.LayerName;
      c.ForceOpenPhysicalMap();
      return c;
    }
  }
}
