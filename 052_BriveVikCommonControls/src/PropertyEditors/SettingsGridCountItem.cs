/*
 * An integer grid item that uses an Int32Converter and carries MinimumValue and MaximumValue
 * bounds, which default to 0 and 100. IntegerPropertyValue gives a typed view of PropertyValue.
 */
using System.ComponentModel;

namespace BriveVik.Common.Controls.PropertyEditors {
    public class SettingsGridCountItem : SettingsGridItem {
        public int MaximumValue { get; set; } = 100;
        public SettingsGridCountItem() {
            this.Converter = new Int32Converter();
        }

        public SettingsGridCountItem(string propertyName, int propertyValue) : base(propertyName, propertyValue) {
            this.Converter = new Int32Converter();
        }

        public int MinimumValue { get; set; }

        /// <summary>
        /// Hidden from designer serialization because it only mirrors PropertyValue.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int IntegerPropertyValue {
            get {
                // Only a boxed int matches, so null or any other type reads as 0. For example, a
                // boxed long 5 reads as 0.
                if (PropertyValue is int tmp) {
                    return tmp;
                } else {
                    return 0;
                }
            }
            set {
                PropertyValue = value;
            }
        }
    }
}
