/*
 * Records a compound layer's name in BindFrom and a geographic layer's name in BindTo. Bind and
 * UnBind do nothing, so the binding only carries the two names and wires up no objects.
 */
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Aggregation.Bindings
{
  [BoundProperty("BindFrom", BindingType.ReadWrite)]
  [BoundProperty("BindTo", BindingType.ReadWrite)]
  internal class CompoundLayerToLayerBinding : BaseDataBinder
  {
    private const string PROP_COMPOUNDLAYER = "BindFrom";
    private const string PROP_LAYER = "BindTo";

    public CompoundLayerToLayerBinding()
    {
    }

    public CompoundLayerToLayerBinding(
      EMDocument doc,
      CompoundLayer cl,
      GeographicLayer gl)
      : base(doc)
    {
      this.BindFrom = cl.Name;
      this.BindTo = gl.Name;
    }

    public override void Bind()
    {
    }

    public override void UnBind()
    {
    }
  }
}
