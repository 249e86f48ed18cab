/*
 * Read-only view of a user style: name, title, abstract and its feature type styles.
 */
using System.Collections.Generic;

namespace BriveVik.Maps.Layout.Styles.SLD.Common {
    internal interface IUserStyle {
        string Name { get; }
        string Title { get; }
        string Abstract { get; }
        IEnumerable<IFeatureTypeStyle> FeatureTypeStyles { get; }
    }
}
