/*
 * Wraps a new layer element for property editing. The static constructor registers the type with
 * the property description provider. The object description and edit hints come from an
 * EMMapObjectWrapper built around the element. The icon comes from the element when it provides
 * one.
 */
using System;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Common.PropertyGrid;
using BriveVik.Maps.Providers;
using BriveVik.Drawing;

namespace BriveVik.Easymap.App.ControlUI.SpecialCommands.GeographicLayerCommands
{
internal class NewElementEditWrapper : IEditingMetaDescription, IIconProvider
{
static NewElementEditWrapper()
{
LtPropertySpecTypeDescriptionProvider.Register(typeof(NewElementEditWrapper));
}

public NewElementEditWrapper(ILayerElement element)
{
// A null element is rejected, because the wrapper and the delegated calls both depend on it.
if (element == null) throw new ArgumentNullException();
Element = element;
m_emd = new Easymap.Controls.WindowlessComponents.EMMapObjectWrapper(Element);
}

[LtNestedObject]
public ILayerElement Element { get; set; }

private readonly IEditingMetaDescription m_emd;
public string ObjectDescription => m_emd?.ObjectDescription;
public string EditHints => m_emd?.EditHints;

public IImage GetIcon(IconProviderArgs args)
{
// Returns null when the element does not implement IIconProvider.
var ip = Element as IIconProvider;
return ip?.GetIcon(args);
}
}
}
