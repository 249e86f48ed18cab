/*
 * How a legend entry is drawn: brush, current and normalized size, a custom tag, and a bag created
 * with the object, where SetUsedDisplayAsDisplay records "BrushSource" and "CustomTagSource".
 */
using System.Diagnostics;
using BriveVik.Common.Collections;
using BriveVik.Drawing;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions {

    [DebuggerDisplay("Brush={Brush}, Size={Size}, CustomTag={CustomTag}, Type{GetType()}")]
    public class DisplayProperties {
        public DisplayProperties () {
            this.ExtendedProperties = new PropertyBag();
        }

        public Brush Brush {
            get;
            set;
        }

        public SizeDescription Size {
            get;
            set;
        }

        public SizeDescription NormalizedSize {
            get;
            set;
        }

        public object CustomTag {
            get;
            set;
        }

        public PropertyBag ExtendedProperties {
            get;
            private set;
        }
    }
}
