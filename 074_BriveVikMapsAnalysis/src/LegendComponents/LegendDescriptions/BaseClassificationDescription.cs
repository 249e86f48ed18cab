/*
 * Adds the settings shared by classifications and gradients — data type, statistics, formatter,
 * display defaults and unclassified entry — plus a helper that copies them between descriptions,
 * as DescriptionConverter does when turning a gradient into classes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Classify;
using BriveVik.Maps.Analysis.LegendComponents.PropertyPages;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions {
    public abstract class BaseClassificationDescription : BaseAnalysisDescription, IDefaultDisplaySettings {
        protected BaseClassificationDescription () {
        }

        public ClassEntry UnclassifiedEntry { get; set; }

        public DisplayProperties DisplayDefaults { get; set; }

        public Type DataType { get; set; }

        public Type CustomTagType { get; set; }

        public string DataDescription { get; set; }

        public CmpModes ComparisonMode { get; set; }

        public CommonStatistics Statistics { get; set; }

        public StatisticsAvailability StatisticsAvailability {
            get;
            set;
        }

        public TypeConverter Formatter { get; set; }
    }

    public static class BaseClassificationDescriptionHelper {

        /// <summary>
        /// Throws ArgumentNullException for either null argument. References such as
        /// UnclassifiedEntry, Statistics, Formatter and DisplayDefaults end up shared, not cloned,
        /// and the source's ExtendedProperties are added into dest's existing bag. SizingContext is
        /// not among the copied members.
        /// </summary>
        public static void CopyMembers (BaseClassificationDescription src, BaseClassificationDescription dest) {
            if (src == null)
                throw new ArgumentNullException(nameof(src));
            if (dest == null)
                throw new ArgumentNullException(nameof(dest));

            dest.EditedFeature = src.EditedFeature;
            dest.ExtendedProperties.AddRange(src.ExtendedProperties);

            dest.UnclassifiedEntry = src.UnclassifiedEntry;
            dest.DataType = src.DataType;
            dest.CustomTagType = src.CustomTagType;
            dest.DataDescription = src.DataDescription;
            dest.ComparisonMode = src.ComparisonMode;
            dest.Statistics = src.Statistics;
            dest.StatisticsAvailability = src.StatisticsAvailability;
            dest.Formatter = src.Formatter;
            dest.DisplayDefaults = src.DisplayDefaults;
        }
    }
}
