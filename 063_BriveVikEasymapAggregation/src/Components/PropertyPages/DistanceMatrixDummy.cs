using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using BriveVik.Common.PropertyGrid;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Easymap.Aggregation.Components.PropertyPages
{
    /// <summary>
    /// Nested object of the base layer page: shows the distance matrix files of the layer
    /// (read only), in the category of the additional optimisation files.
    /// </summary>
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    internal class DistanceMatrixDummy
    {
        /// <summary>
        /// The layer whose distance matrix files are shown.
        /// </summary>
        [Browsable(false)]
        public ILogicalLayer Struktur { get; set; }

        public bool ShowDistanzmatrizen => Struktur is IDistanceMatrixFileProvider;

        [CategoryRes("ZusatzdateienFuerOptimierung", 1)]
        [LTPropertyRes("Distanzmatrizen", Condition = "ShowDistanzmatrizen", Order = 32)]
        public string Distanzmatrizen
        {
            get
            {
                var provider = Struktur as IDistanceMatrixFileProvider;
                if (provider == null)
                    return null;
                var names = provider.GetDistanceMatrixFileNames();
                if (names == null)
                    return string.Empty;
                return string.Join("; ", names.Where(n => !string.IsNullOrEmpty(n)).Select(Path.GetFileName));
            }
        }
    }
}
