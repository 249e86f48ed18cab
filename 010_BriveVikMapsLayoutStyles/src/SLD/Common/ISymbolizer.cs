/*
 * Defines the shared read-only view of a symbolizer (unit of measure, name, title, vendor
 * options). It also defines a text variant that adds font parameters, fill, label, graphic symbol,
 * line and point placement, and halo.
 */
using System.Collections.Generic;

namespace BriveVik.Maps.Layout.Styles.SLD.Common {
    internal interface ISymbolizer {
        string Uom { get; }

        string Name { get; }

        string Title { get; }

        IEnumerable<IVendorOption> VendorOptions { get; }
    }

    internal interface ITextSymbolizer: ISymbolizer {
        IEnumerable<ICssParameter> FontCssParameters { get; }

        IFill Fill { get; }

        IUnionValueOrExpression Label { get; }

        IGraphicSymbol Symbol { get; }

        ILinePlacement LinePlacementOptions { get; }

        IPointPlacement PointPlacementOptions { get; }

        IHalo Halo { get; }
    }
}
