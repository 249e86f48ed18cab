using System;
using BriveVik.Common;
using BriveVik.Common.Collections;

namespace BriveVik.Maps.Providers.SHP.Physical.Internal
{
    /// <summary>
    /// Extensions für die OGR-Wrapperklasse <see cref="OGRWrapper.Dataset"/>.
    /// </summary>
    internal static class DatasetExtensions
    {
        /// <summary>
        /// The Tag slot is claimed lazily on first access, so every later call on the same dataset
        /// sees the same bag; a Tag of any other type is rejected rather than overwritten.
        /// </summary>
        private static PropertyBag GetPropertyBag(OGRWrapper.Dataset dataset)
        {
            if (dataset.Tag == null)
            {
                dataset.Tag = new PropertyBag();
            }

            var bag = dataset.Tag as PropertyBag;
            if (bag == null)
            {
                throw new InvalidOperationException("Der Tag eines Datasets muss vom Typ PropertyBag sein.");
            }
            return bag;
        }

        /// <summary>
        /// Stellt eine einem OGR-Datensatz zugeordnete Eigenschaft ein,
        /// die beispielsweise über <see cref="IDataProviderDescription.LayerContext"/>
        /// ausgelesen werden kann.
        /// </summary>
        /// <param name="dataset"></param>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public static void SetAssociatedProperty(this OGRWrapper.Dataset dataset, string propertyName, string value)
        {
            // Creates the bag if the dataset has none yet, so setting a property never fails on a
            // fresh dataset.
            var b = GetPropertyBag(dataset);
            b[propertyName] = value;
        }

        /// <summary>
        /// Liest eine einen OGR-Datensatz zugeordnete Eigenschaft aus,
        /// die beispielsweise über <see cref="IDataProviderDescription.LayerContext"/>
        /// ausgelesen werden kann.
        /// </summary>
        /// <param name="dataset"></param>
        /// <param name="propertyName"></param>
        /// <param name="defaultValue"></param>
        public static string GetAssociatedProperty(this OGRWrapper.Dataset dataset, string propertyName, string defaultValue)
        {
            // Reading also attaches an empty bag to an untagged dataset; defaultValue is handed to
            // the bag's two-argument indexer.
            var b = GetPropertyBag(dataset);
            return b[propertyName, defaultValue];
        }
    }
}
