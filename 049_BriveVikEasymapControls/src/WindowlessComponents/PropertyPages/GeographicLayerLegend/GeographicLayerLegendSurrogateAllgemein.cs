/*
 * Shows a geographic legend's general settings in a property grid, building on GenericSurrogate.
 * It registers itself with LtPropertySpecTypeDescriptionProvider from its static constructor.
 * Master maps onto the legend's LegendProvider, and the WindowlessComponentEnumerator attribute
 * points at MasterEnumerator, which supplies the candidates for Master's editor.
 */
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing.Design;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.Connectors;
using BriveVik.WindowlessComponents.TypeConverter;
using BriveVik.WindowlessComponents.TypeEditor;

using CategoryBezug = BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Generic.CategoryBezug;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.GeographicLayerLegend;

[DefaultResourceClass(typeof(PropertyPages_Resources))]
public class GeographicLayerLegendSurrogateAllgemein : GenericSurrogate
{
    /// <summary>
    /// Typed reference to the wrapped legend, so Master and MasterEnumerator can reach members
    /// specific to EMGeographicLegendComponent without casting.
    /// </summary>
    private EMGeographicLegendComponent m_legende;

    public GeographicLayerLegendSurrogateAllgemein(EMGeographicLegendComponent legende)
        : base(legende)
    {
        m_legende = legende;
    }// public GeographicLayerLegendSurrogateAllgemein(EMGeographicLegendComponent legende)

    private GeographicLayerLegendConnector GeographicLayerLegendConnector => m_legende?.LegendDescriptionSource as GeographicLayerLegendConnector;

    static GeographicLayerLegendSurrogateAllgemein()
    {
        // The static constructor runs once per type, before any instance is created or any static
        // member is used, so registration happens before the grid first asks for this type's
        // properties.
        LtPropertySpecTypeDescriptionProvider.Register(typeof(GeographicLayerLegendSurrogateAllgemein));
    }// static GeographicLayerLegendSurrogateAllgemein()

    /// <summary>
    /// The candidate list comes from the legend itself; there is no null check, so a null legend
    /// throws here.
    /// </summary>
    public IEnumerable MasterEnumerator => m_legende.MasterEnumerator;

    [TypeConverter(typeof(WindowlessComponentConverter)), Editor(typeof(WindowlessComponentTypeEditor), typeof(LTTypeEditor)), CategoryBezug, LTPropertyRes("Karte", Order = 31)]
    [WindowlessComponentEnumerator(nameof(MasterEnumerator))]
    public GeographicArea Master
    {
        // Uses as, so a provider that is not a GeographicArea reads as null instead of throwing.
        get => m_legende.LegendProvider as GeographicArea;
        // Any GeographicArea, including null, is passed unchanged to LegendProvider.
        set => m_legende.LegendProvider = value;
    }// public BriveVik.WindowlessComponents.Special.Predefined.GeographicArea Master

    /// <summary>
    /// Turns on the comment entry for this page.
    /// </summary>
    protected override bool ShowComment => true;
}// public class GeographicLayerLegendSurrogateAllgemein : GenericSurrogate
