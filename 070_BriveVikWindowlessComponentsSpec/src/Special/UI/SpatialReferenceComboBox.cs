/*
 * Drop-down list that shows the public predefined spatial references by their Description. Its
 * SelectedItem matches references with ProjectionComparer instead of by identity, and appends any
 * reference that is not yet listed.
 */
using System.ComponentModel;
using System.Windows.Forms;

using BriveVik.Projection;

namespace BriveVik.WindowlessComponents.Special.UI
{
    /// <summary>
    /// Auswahlliste der bekannten (öffentlichen) Koordinatensysteme. Ein gesetztes System, das
    /// nicht in der Liste steht, wird angehängt und ausgewählt.
    /// </summary>
    public class SpatialReferenceComboBox : ComboBox
    {
        public SpatialReferenceComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            DisplayMember = "Description";
            // At design time the list stays empty, so the designer never enumerates the predefined
            // references.
            if (!IsInDesignMode())
            {
                foreach (PredefinedSpatialReference sr in SpatialReference.PredefinedSpatialReferences)
                {
                    if (sr.IsPublic)
                        Items.Add(sr);
                }
            }
        }

        private static bool IsInDesignMode()
        {
            return LicenseManager.UsageMode == LicenseUsageMode.Designtime;
        }

        /// <summary>
        /// Das ausgewählte Koordinatensystem oder null.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new SpatialReference SelectedItem
        {
            get { return base.SelectedItem as SpatialReference; }
            set
            {
                // Null clears the selection instead of searching the items.
                if (value == null)
                {
                    SelectedIndex = -1;
                    return;
                }
                foreach (object item in Items)
                {
                    // An equal but separate instance selects the existing entry, so no duplicate
                    // is added.
                    if (item is SpatialReference sr && ProjectionComparer.Instance.Equals(sr, value))
                    {
                        base.SelectedItem = item;
                        return;
                    }
                }
                // Each reference without a match is appended, so the list grows by one entry for
                // every such value set.
                Items.Add(value);
                base.SelectedItem = value;
            }
        }
    }
}
