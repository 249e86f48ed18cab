namespace BriveVik.Easymap.App.DataBinding.WindowlessComponents {

    /// <summary>
    /// Links a legend to a diagram component. LegendBinding looks the provider up among the
    /// document's nodes as well, where diagrams are; deleting the diagram also removes the legend.
    /// </summary>
    [BriveVik.Easymap.App.Doc.Attributes.BoundProperty("BindFrom",
        BriveVik.Easymap.App.Doc.Attributes.BindingType.normal)]
    [BriveVik.Easymap.App.Doc.Attributes.BoundProperty("BindTo",
        BriveVik.Easymap.App.Doc.Attributes.BindingType.forceDeletion)]
    internal class DiagramLegendBinding : LegendBinding {
    }
}
