/*
 * Ties a geographic layer's logical aggregation layer to an aggregation structure by name. The
 * constructor takes the layer, reads the structure currently set on its logical layer, and stores
 * both names. Bind resolves the layer and structure again from the document by those names and
 * writes the structure into the logical layer. UnBind clears it only when
 * ResetPropertiesWhileUnbinding is set. Each private property looks its object up afresh on every
 * access, so the result follows whatever the stored names currently resolve to.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Maps.Aggregation.Components;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Layer.Masks;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;

namespace BriveVik.Easymap.Aggregation.Bindings
{
  [BoundProperty("BindFrom", BindingType.Layer)]
  [BoundProperty("BindTo", BindingType.ReadOnly)]
  internal class LayerToStructureBinding : AggregationStructureBinding
  {
    private const string PROP_LAYER = "BindFrom";
    private const string PROP_STRUKTUR = "BindTo";

    public LayerToStructureBinding()
    {
    }

    public LayerToStructureBinding(EMDocument doc, GeographicLayer aggGeoLayer)
      : base(doc, (AggregationStructureComponent) null)
    {
      this.BindFrom = aggGeoLayer.Name;
      AggregationStructureComponent currentBoundStructure = this.CurrentBoundStructure;
      // A layer whose logical layer is not an AggregationBaseLayer carrying an
      // AggregationStructureComponent cannot be bound, so construction fails.
      if (currentBoundStructure == null)
        throw new InvalidOperationException("113523052011");
      this.BindTo = currentBoundStructure.Name;
      if (currentBoundStructure == null || aggGeoLayer == null)
        return;
      // For a structure captioned S and a layer captioned L, the caption reads
      // LayerToStructureBinding für "S"<->"L".
      this.Caption = string.Format("{0} für \"{1}\"<->\"{2}\"", (object) this.GetType().Name, (object) currentBoundStructure.Caption, (object) aggGeoLayer.Caption);
    }

    private GeographicLayer GeographicLayer => this.Document.FindNamedObject(this.BindFrom) as GeographicLayer;

    private AggregationBaseLayer LogicalLayer => this.GeographicLayer?.LogicalLayer as AggregationBaseLayer;

    private AggregationStructureComponent CurrentBoundStructure => this.LogicalLayer?.Structure as AggregationStructureComponent;

    private AggregationStructureComponent BoundStructure => this.FindNamedStructure(this.BindTo);

    public override void Bind()
    {
      if (this.LogicalLayer == null)
        return;
      // The structure is resolved from the BindTo name at each call, not kept from the
      // constructor.
      this.LogicalLayer.Structure = (AggregationStructure) this.BoundStructure;
    }

    public override void UnBind()
    {
      if (this.LogicalLayer == null || !this.ResetPropertiesWhileUnbinding)
        return;
      this.LogicalLayer.Structure = (AggregationStructure) null;
    }

    private void UpdateMask()
    {
      if (this.LogicalLayer == null || this.LogicalLayer.Mask == null)
        return;
      // Only a layer-defined mask that has a structure name but no structure object yet is filled
      // in; a mask that is already resolved is left untouched.
      if (!(this.LogicalLayer.Mask is AggregationLayerDefinedMask mask) || string.IsNullOrEmpty(mask.StrukturName) || mask.Struktur != null)
        return;
      mask.Struktur = LTComponentHelper.FindComponentByName((ILTContainer) this.Document.AggregationStructureManager, mask.StrukturName) as AggregationStructure;
    }
  }
}
