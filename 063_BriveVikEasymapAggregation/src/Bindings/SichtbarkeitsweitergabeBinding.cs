/*
 * Keeps another hideable element's visibility in step with a geographic layer. Bind subscribes to
 * Changed on the layer and on its parent CompoundLayer, and Layer_Changed passes only visibility
 * changes on. OnVisibleChanged then copies the layer's EffectiveVisible to the other element, and
 * UnBind removes the handlers. Both objects are looked up by name in the document on every access,
 * and m_boundTo records which layer already carries the handler.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;

namespace BriveVik.Easymap.Aggregation.Bindings
{
  [BoundProperty("BindFrom", BindingType.ReadOnly)]
  [BoundProperty("BindTo", BindingType.ReadWrite)]
  internal class SichtbarkeitsweitergabeBinding : BaseDataBinder
  {
    protected const string PROP_STRUKTUREBENE = "BindFrom";
    protected const string PROP_ANDERES_ELEMENT = "BindTo";
    /// <summary>
    /// Layer that currently has Layer_Changed attached: null until Bind subscribes, and null again
    /// after UnBind.
    /// </summary>
    private GeographicLayer m_boundTo;

    public SichtbarkeitsweitergabeBinding()
    {
    }

    public SichtbarkeitsweitergabeBinding(
      EMDocument doc,
      GeographicLayer layer,
      ILTHideable anderesElement)
      : base(doc)
    {
      if (layer == null)
        throw new ArgumentNullException("113723052011_1");
      if (anderesElement == null)
        throw new ArgumentNullException("113723052011_2");
      // The other element must also be an ILTComponent, since only a named component can be stored
      // in BindTo and found again.
      if (!(anderesElement is ILTComponent component))
        throw new ArgumentException("113723052011_3");
      this.BindFrom = layer.Name;
      this.BindTo = component.Name;
    }

    protected override bool UnbindAtDispose => true;

    public static void AddSichtbarkeitsweitergabe(
      EMDocument doc,
      GeographicLayer layer,
      ILTHideable anderesElement)
    {
      doc.DataBindingManager.DataBindings.Add((IDataBinding) new SichtbarkeitsweitergabeBinding(doc, layer, anderesElement));
    }

    private GeographicLayer Layer => this.Document?.FindNamedObject(this.BindFrom) as GeographicLayer;

    private ILTHideable AnderesElement => this.Document?.FindNamedObject(this.BindTo) as ILTHideable;

    public override void Bind()
    {
      // Calling Bind again for the layer that is already subscribed returns early, so the handler
      // is not attached twice.
      if (this.Layer == this.m_boundTo || this.Layer == null)
        return;
      this.Layer.Changed += new LTComponentChangedEventHandler(this.Layer_Changed);
      this.m_boundTo = this.Layer;
      if (!(this.Layer.Parent is CompoundLayer parent))
        return;
      // The parent's Changed event also goes to Layer_Changed, so a visibility change on the
      // enclosing compound layer updates the other element too.
      parent.Changed += new LTComponentChangedEventHandler(this.Layer_Changed);
    }

    public override void UnBind()
    {
      if (this.Layer == null)
        return;
      this.Layer.Changed -= new LTComponentChangedEventHandler(this.Layer_Changed);
      this.m_boundTo = (GeographicLayer) null;
      // The parent handler is removed through the layer's Parent as it is at unbind time.
      if (!(this.Layer.Parent is CompoundLayer parent))
        return;
      parent.Changed -= new LTComponentChangedEventHandler(this.Layer_Changed);
    }

    private void Layer_Changed(object sender, LTComponentChangedEventArgs e)
    {
      // The category is a flag set. For example, a change carrying Visibility together with other
      // flags passes, while one without the Visibility bit is ignored.
      if ((e.Category & ChangeCategory.Visibility) != ChangeCategory.Visibility)
        return;
      this.OnVisibleChanged();
    }

    private void OnVisibleChanged()
    {
      GeographicLayer layer = this.Layer;
      if (layer is IAnalysisLayer)
      {
        // An analysis layer gets no visibility copying; the binding marks itself deleted instead.
        this.Deleted = true;
      }
      else
      {
        ILTHideable andereElement = this.AnderesElement;
        if (layer == null || andereElement == null)
          return;
        // The layer's EffectiveVisible, not its Visible, is what the other element receives.
        andereElement.Visible = layer.EffectiveVisible;
      }
    }
  }
}
