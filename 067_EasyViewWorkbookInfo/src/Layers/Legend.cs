/*
 * Describes one legend: its caption, ordering index, placement mode, visibility, opacity and
 * colors. Visible and AlwaysVisible start false, and DisplayMode starts at LegendTab, its zero
 * value.
 */
using System;
using System.Web;
using System.Runtime.Serialization;

namespace EasyView.WorkbookInfo.Layers
{
    [DataContract]
    public class Legend
    {
        public Legend()
        {
            Opacity = 1.0f;
            ShowHeader = true;
            // Colors are CSS-style hex strings; "#333" is the three-digit short form.
            ForeColor = "#333";
            BackgroundColor = "#FFFFFF";
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Caption { get; set; }

        [DataMember]
        public int Index { get; set; }

        [DataMember]
        public bool AlwaysVisible { get; set; }

        [DataMember]
        public bool Visible { get; set; }

        [DataMember]
        public string Tooltip { get; set; }

        [DataMember]
        public LegendDisplayMode DisplayMode { get; set; }

        [DataMember]
        public float Opacity { get; set; }

        [DataMember]
        public string BackgroundColor { get; set; }

        [DataMember]
        public string ForeColor { get; set; }

        [DataMember]
        public bool ShowHeader { get; set; }
    }
}
