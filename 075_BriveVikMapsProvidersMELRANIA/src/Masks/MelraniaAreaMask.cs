/*
 * An area mask that pairs a string filter of area IDs with a polygon mask and ties both to one
 * geography file (Guid and filename) and one level number. When the mask must apply to a layer of
 * another geography or level, it rebuilds its filter. Each destination area index is walked along
 * a belongs-to path into this mask's level, and the destination area is kept when the area it
 * reaches is in the filter. IntersectWith tries that translation in both directions when two masks
 * cannot merge directly, and falls back to the base intersection otherwise. Geographies are looked
 * up in the shared MelraniaPool by Guid, so translation yields null whenever the map is not
 * available there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;
using BriveVik.Data.Aggregation;
using BriveVik.Geometry;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.MELRANIA.Physical;
using BriveVik.Maps.Providers.MELRANIA.Properties;
using BriveVik.Maps.Providers.Masks;
using BriveVik.BrinoVik;
using Resources = BriveVik.Maps.Providers.MELRANIA.Properties.Resources;

namespace BriveVik.Maps.Providers.MELRANIA.Masks {
  public class MelraniaAreaMask : ElementFilterMask, IMaskInformation {
    private Guid m_geoGuid;
    private UInt16 m_nEbene;
    private string m_geoFilename;

    /// <summary>
    /// Leaves the Guid empty, the filename null and the level 0; GetDerivedFilterFor starts from
    /// this constructor and sets the fields directly.
    /// </summary>
    public MelraniaAreaMask() { }

    public MelraniaAreaMask(List<string> filter, PolyPolygonF mask,
                       MelraniaLogicalLayer definingLayer)
      : base() {
      // The IDs are copied into an ArrayList and matched later as strings, so MAreaID values are
      // compared through their ToString form.
      ArrayList arr = new ArrayList(filter);
      base.ElementFilter = new ListElementFilter2(arr, typeof(string));
      base.Mask = mask;

      // Only the identity of the defining layer's geography and level is kept, so the mask can
      // later be matched or re-derived without holding the layer itself.
      m_geoGuid = definingLayer.Geographie.GetFileID();
      m_geoFilename = definingLayer.Geographie.GetFileName();
      m_nEbene = definingLayer.Ebene.GetEbenenID();
      base.ProjectionSettings = definingLayer.ProjectionSettings;
    }

    protected override void CloneMembers(SimpleMask copySrc) {
      base.CloneMembers(copySrc);

      // The cast throws InvalidCastException if copySrc is any other mask type.
      MelraniaAreaMask lam = (MelraniaAreaMask)copySrc;
      m_geoGuid = lam.m_geoGuid;
      m_geoFilename = lam.m_geoFilename;
      m_nEbene = lam.m_nEbene;
    }

    public Guid GeoFileID {
      get { return m_geoGuid; }
    }

    public uint EbenenID {
      get { return m_nEbene; }
    }

    /// <summary>
    /// Callers treat a null result as the geography being unavailable.
    /// </summary>
    protected MGeographie TryRetrieveGeographie() {
      return MelraniaPool.Instance.GetMap(m_geoGuid);
    }

    protected MGeoEbene TryRetrieveGeoEbene() {
      MGeographie geo = TryRetrieveGeographie();
      if (geo != null)
        return geo.GetEbene(m_nEbene, true);
      else
        return null;
    }

    /// <summary>
    /// Only the geography Guid and the level ID are compared; the polygon and the filter play no
    /// part.
    /// </summary>
    public bool IsCompatibleTo(MelraniaLogicalLayer layer) {
      return layer.Geographie.GetFileID() == m_geoGuid &&
             layer.Ebene.GetEbenenID() == m_nEbene;
    }

    /// <summary>
    /// Returns a clone for a compatible layer, otherwise a translated mask, which may be null.
    /// </summary>
    public MelraniaAreaMask GetDerivedFilterFor(MelraniaLogicalLayer layer) {
      if (IsCompatibleTo(layer))
        return (MelraniaAreaMask)Clone();

      return GetDerivedFilterFor(layer.Geographie, layer.Ebene);
    }

    protected MelraniaAreaMask GetDerivedFilterFor(MGeographie geoDst,
                                              MGeoEbene ebDst) {
      // Returns null if either destination is missing, if this mask's own geography or level
      // cannot be found in the pool, or if no belongs-to path links the two levels.
      if (geoDst == null || ebDst == null)
        return null;
      MGeographie geo = TryRetrieveGeographie();
      MGeoEbene ebene = TryRetrieveGeoEbene();
      if (geo == null || ebene == null)
        return null;

      List<BelongsToPaths._BelongsToOp> btoPath = new List<BelongsToPaths._BelongsToOp>();
      if (!BelongsToPaths.FillBelongsToPath(ebDst, ebene, btoPath))
        return null;

      ArrayList arrDerived = new ArrayList((int)ebDst.GetAnzahlGebiete());
      // Example: for destination index 5 and a two-step path mapping 5 to 2 and then 2 to 0, the
      // area at index 0 of this mask's level is checked, and if its ID is in the filter, the ID of
      // destination area 5 is added.
      for (uint uReadIndex = 0; uReadIndex < ebDst.GetAnzahlGebiete(); uReadIndex++) {
        uint uCurrentIndex = uReadIndex;

        for (int i = 0; i < btoPath.Count; i++) {
          // NullIndex means the area has no parent along the path, so the walk stops there.
          if (uCurrentIndex == MGeographie.NullIndex)
            break;

          BelongsToPaths._BelongsToOp op = btoPath[i];
          if (!op.IsIdentity)
            uCurrentIndex = op.Source.BelongsTo(op.Destination, uCurrentIndex);
        }

        // A reached index beyond this level's area count means the path and the level data
        // disagree, and the translation is abandoned with an exception.
        if (uCurrentIndex != MGeographie.NullIndex)
          if (uCurrentIndex >= ebene.GetAnzahlGebiete())
            throw new Exception("Invalid Belongs-To Path");
        
        MAreaID rootAreaID = ebene.IndexToAreaID(uCurrentIndex);
        if (base.ElementFilter.Contains(rootAreaID.ToString()))
          arrDerived.Add(ebDst.IndexToAreaID(uReadIndex).ToString());
      }

      MelraniaAreaMask lam = new MelraniaAreaMask();
      // The derived mask carries the destination Guid and level, so it matches the destination
      // layer in IsCompatibleTo.
      lam.m_nEbene = ebDst.GetEbenenID();
      lam.m_geoGuid = geoDst.GetFileID();
      lam.Mask = (PolyPolygonF)Mask.Clone();
      lam.ElementFilter = new ListElementFilter2(arrDerived, typeof(string));

      return lam;
    }

    public override void ReadXml(XmlReader reader) {
      LTXmlReaderHelper config = new LTXmlReaderHelper(reader);
      // The attributes are read before the base-class elements; the Guid text must parse, or the
      // Guid constructor throws FormatException, while a missing Ebene attribute falls back to 0.
      m_geoGuid = new Guid(config.GetAttribute("Guid"));
      m_geoFilename = config.GetAttribute("Filename");
      m_nEbene = (ushort)config.GetAttribute("Ebene", 0);

      config.ReadElements(base.ReadXml);
    }

    public override void WriteXml(XmlWriter writer) {
      LTXmlWriterHelper config = new LTXmlWriterHelper(writer);

      // Writes the same attributes ReadXml expects, ahead of the base content.
      config.WriteAttributeString("Guid", m_geoGuid.ToString());
      config.WriteAttributeString("Filename", m_geoFilename);
      config.WriteAttributeString("Ebene", m_nEbene);
      config.WriteBaseClass(base.WriteXml);
    }

    protected override bool MayMergeFilter(IMask mask) {
      MelraniaAreaMask lam = mask as MelraniaAreaMask;
      if (lam == null) {
        return false;
      }

      // Filters merge only within the same geography and level, and only when the base conditions
      // also allow it.
      return lam.m_geoGuid == this.m_geoGuid &&
             lam.m_nEbene == this.m_nEbene &&
             base.MayMergeFilter(mask);
    }

    public override IMask IntersectWith(IMask otherMask) {
      MelraniaAreaMask lam;
      lam = otherMask as MelraniaAreaMask;
      if (lam == null)
        return base.IntersectWith(otherMask);

      if (MayMergeFilter(lam)) {
        // The base intersection result is copied onto a clone of this mask so that the Guid, level
        // and filename survive.
        ElementFilterMask picasso = (ElementFilterMask)base.IntersectWith(lam);
        MelraniaAreaMask lamNew = ((MelraniaAreaMask)this.Clone());
        lamNew.ElementFilter = picasso.ElementFilter;
        lamNew.Mask = picasso.Mask;
        return lamNew;
      }

      {
        // The other mask is translated into this mask's level first; the translated mask then
        // carries this Guid and level, so the recursive call can take the direct merge path.
        MelraniaAreaMask lamAdaptive = lam.GetDerivedFilterFor(
                                            this.TryRetrieveGeographie(),
                                            this.TryRetrieveGeoEbene());
        if (lamAdaptive != null) {
          IMask maskRes = this.IntersectWith(lamAdaptive);
          // A result that is no longer an area mask is discarded, and the reverse translation is
          // tried instead.
          if (maskRes is MelraniaAreaMask)
            return maskRes;
        }
      }

      {
        // Reverse direction: this mask is translated into the other mask's level, then intersected
        // there.
        MelraniaAreaMask lamAdaptive = this.GetDerivedFilterFor(
                                            lam.TryRetrieveGeographie(),
                                            lam.TryRetrieveGeoEbene());
        if (lamAdaptive != null) {
          IMask maskRes = lamAdaptive.IntersectWith(lam);
          if (maskRes is MelraniaAreaMask)
            return maskRes;
        }
      }

      return base.IntersectWith(otherMask);
    }

    public override IMask UnionWith(IMask otherMask) {
      return base.UnionWith(otherMask);
    }

    public override IMask Exclude(IMask otherMask) {
      return base.Exclude(otherMask);
    }

    public override IMask GetAlternativeMask(ILogicalLayer l) {
      // Only Melrania layers get an alternative mask; any other layer type yields null.
      MelraniaLogicalLayer lll = l as MelraniaLogicalLayer;
      if (lll != null)
        return GetDerivedFilterFor(lll);

      return null;
    }

    string IMaskInformation.GetInformationalProperties(MaskInformationTypes mit) {
      MGeographie geo = MelraniaPool.Instance.GetMap(m_geoGuid);
      // ebene is null when the map is not in the pool, and Name and ContentsCount then fall back
      // to stored values or placeholders.
      MGeoEbene ebene = geo != null ? geo.GetEbene(this.m_nEbene, true) : null;

      switch (mit) {
        case MaskInformationTypes.Name:
          if (ebene == null)
            return String.Format("{0} / {1} {2}", m_geoFilename, Resources.Ebene, m_nEbene);
          else
            return String.Format("{0}-{1}", ebene.GetDisplayName(), Resources.Flaechen);
        case MaskInformationTypes.ContentsDescriptor:
          // Counts the areas in the filter, not all areas of the level.
          return ElementFilter.Count.ToString() + " " + Resources.Flaechen;
        case MaskInformationTypes.ContentsCount:       
          if (ebene == null)
            return "??";
          else 
            return ebene.GetAnzahlGebiete().ToString();
        case MaskInformationTypes.ContentTitle:
          {
            SeparatedList sep = new SeparatedList();
            return sep.Calc(ElementFilter).ToString();
          }
        case MaskInformationTypes.Disabled:
          return BoolDefaultTypeConverter.Instance.ConvertToString(false);
      }

      // Any information type not handled above throws.
      throw new ArgumentOutOfRangeException();
    }
  }
}
