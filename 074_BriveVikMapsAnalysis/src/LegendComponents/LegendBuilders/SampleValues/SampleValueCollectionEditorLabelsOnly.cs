/*
 * Opens the same dropdown as SampleValueCollectionEditor. The only change is the mode hook, which
 * returns LabelsOnly instead of Default, so the list control is set up for editing labels.
 */
using BriveVik.Common.Serialization;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Winforms;

using System.Xml.Schema;
using System.Xml.Serialization;
using System.Windows.Forms.Design;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.SampleValues.UI;
using BriveVik.WindowlessComponents;
using BriveVik.Classify;


namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.SampleValues
    {
    public class SampleValueCollectionEditorLabelsOnly : SampleValueCollectionEditor
        {
        protected override SampleValueCollectionEditModes GetSampleValueCollectionEditMode()
            {
            return SampleValueCollectionEditModes.LabelsOnly;
            }
        }
    }
