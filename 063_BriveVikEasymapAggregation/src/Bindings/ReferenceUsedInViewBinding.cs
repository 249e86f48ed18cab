/*
 * Binding type marked obsolete whose Bind and UnBind do nothing. Its constructor sets the
 * inherited m_deleted flag, so every instance starts out marked as deleted.
 */
using BriveVik.Easymap.App.Doc.Attributes;
using System;

namespace BriveVik.Easymap.Aggregation.Bindings
{
  [Obsolete("Diese Klasse ist nur noch zum korrekten Einlesen alter Projekte vorhanden.")]
  [BoundProperty("BindFrom", BindingType.ReadOnly)]
  [BoundProperty("BindTo", BindingType.ReadOnly)]
  internal class ReferenceUsedInViewBinding : AggregationStructureBinding
  {
    protected const string PROP_STRUKTUR = "BindFrom";
    protected const string PROP_DATASOURCE = "BindTo";

    public ReferenceUsedInViewBinding() => this.m_deleted = true;

    public override void Bind()
    {
    }

    public override void UnBind()
    {
    }
  }
}
