/*
 * Combo box that lists property descriptors and shows an icon for each one based on its property
 * type: one image for string, one for bool, and the numeric image for every other type. Items that
 * are not PropertyDescriptors get no image.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Comparison;
using BriveVik.Data.Properties;
using BriveVik.Common.Controls.Boxes;

namespace BriveVik.Data.Matching
{
    public class PropertyDescriptorComboBox : ImageComboBox
    {
        public PropertyDescriptorComboBox() {
            ImageRequested += ((object sender, object item, Size preferredSize, out Image image) => {
                image = null;

                PropertyDescriptor pd = item as PropertyDescriptor;
                if (pd == null)
                    return;

                if (pd.PropertyType == typeof(string))
                    image = Resources.Alphabetisch;
                else if (pd.PropertyType == typeof(bool))
                    image = Resources.BoolType;
                else
                    image = Resources.Numerisch;
            });

            ImageWidth = 16;
            ImageToTextPadding = 2;

            // Each entry is shown by its PropertyDescriptor.DisplayName.
            DisplayMember = "DisplayName";
        }

    }
}
