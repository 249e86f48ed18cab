using BriveVik.Common.Xml;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.SampleValues
    {
    /// <summary>
    /// Brings sample values read from an older document into the current form.
    /// </summary>
    internal static class OldStyleSampleValueHandler
        {
        /// <summary>
        /// Called after the reader helper has read all elements of the builder. Only the values the
        /// caller hands over are looked at: entries of older documents carry no label, so each entry
        /// without one gets its default label (existing labels are kept).
        /// </summary>
        public static void HandleOldStyleSampleValues(LTXmlReaderHelper helper, SampleValueCollection sampleValues)
            {
            if (sampleValues == null || sampleValues.Count == 0)
                return;
            sampleValues.SetDefaultLabels(SampleValueCollection.SetDefaultLabelsModes.ChangeOnlyIfInvalid);
            }
        }
    }
