/*
 * General property page for a windowless component, built on GenericSurrogate. It registers itself
 * with the type description provider, hides the lock-children and plain visibility entries, and
 * turns on the comment entry. In their place it offers VisibleExt, a single combined visibility
 * setting in the Sichtbarkeit category.
 */
using System.ComponentModel;

using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.TypeConverter;

using EastymapControlsWindowlessComponentsPropertyPagesGeneric = BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Generic;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.HeaderedGrid;

[DefaultResourceClass(typeof(PropertyPages_Resources))]
public class HeaderedGridSurrogateAllgemein : GenericSurrogate
{
    public HeaderedGridSurrogateAllgemein(WindowlessComponent legende) : base(legende)
    {
    }// public HeaderedGridSurrogateAllgemein(WindowlessComponent legende) : base(legende)

    static HeaderedGridSurrogateAllgemein()
    {
        LtPropertySpecTypeDescriptionProvider.Register(typeof(HeaderedGridSurrogateAllgemein));
    }// static HeaderedGridSurrogateAllgemein()

    public override bool ShowLockChilds => false;

    protected override bool ShowComment => true;

    /// <summary>
    /// The plain visibility entry is hidden, and VisibleExt covers visibility in the same category.
    /// </summary>
    public override bool ShowSichtbarkeit => false;

    [EastymapControlsWindowlessComponentsPropertyPagesGeneric.CategorySichtbarkeit]
    [LTPropertyRes("CustomVisibility", Order = 11), TypeConverter(typeof(Maps.Analysis.LegendComponents.PropertyPages.CombinedVisibilityModesConverter))]
    public Maps.Analysis.LegendComponents.PropertyPages.CombinedVisibilityModes VisibleExt
    {
        // Both directions go through VisibilityPresentation, using m_wc inherited from
        // GenericSurrogate. The mapping between a CombinedVisibilityModes value and the
        // component's own settings therefore lives in that class, not here.
        get => Maps.Analysis.LegendComponents.PropertyPages.VisibilityPresentation.GetCombinedVisibility(m_wc);
        set => Maps.Analysis.LegendComponents.PropertyPages.VisibilityPresentation.SetCombinedVisibility(m_wc, value);
    }// public CombinedVisibilityModes VisibleExt { get; set; }
}// HeaderedGridSurrogateAllgemein: GenericSurrogate
