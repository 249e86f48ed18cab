/*
 * Declares small provider contracts: a flag enum choosing whether a selection covers only a
 * layer's own elements or the whole map, a settable layout metric, and a list of supported file
 * extensions.
 */
using System;
using System.Collections.Generic;
using BriveVik.Drawing;
using System.ComponentModel;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Common;
using BriveVik.Data.Common;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Maps.Providers.SpecialSupports;
using System.Collections;

namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// The values are distinct bits, so both can be combined in one value.
    /// </summary>
    [Flags]
    public enum LogicalLayerSelection
    {
        OwnElementsOnly = 0x01,
        WholeMap = 0x02
    }

    public interface ILayoutMetricDependent
    {
        IMetric LayoutMetric
        {
            get;
            set;
        }
    }

    public interface ISupportedFileExtension
    {
        /// <summary>
        /// Returns empty Enumerable if IsFileBased=false
        /// </summary>
        [Description("Returns empty Enumerable if IsFileBased=false")]
        IEnumerable<string> SupportedFileExtensions { get; }
    }
}
