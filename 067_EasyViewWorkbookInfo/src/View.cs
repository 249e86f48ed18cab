/*
 * Describes one map view in a workbook: its layers, reports, bounding box, start zoom, view
 * switcher, title logo and styling, zoom range and plugin settings. The constructor creates every
 * nested object and list, so a fresh view can be edited or serialized without null checks, and
 * sets display defaults. WorkbookInfo.Views holds these objects, and XmlSerializer writes each
 * public property not marked XmlIgnore.
 */
using EasyView.WorkbookInfo.Reports;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using EasyView.WorkbookInfo.Layers;

namespace EasyView.WorkbookInfo;

public class View {
    public View() {
        Reports = new List<Report>();
        Layers = new List<Layer>();
        BoundingBox = new BoundingBox();
        StartZoom = new StartZoomElement();
        ViewSwitcher = new ViewSwitcher();
        Logo = new TitleLogo();
        Excluded = new List<string>();

        // A null color is left out of the XML entirely.
        BackgroundColor = null;
        VisibleZoomFrom = -1;
        VisibleZoomTo = -1;
        ShowContinuesWorld = true;
        ShowCurrentPosition = true;

        // Title defaults: dark text on white, fully opaque, showing both text and logo.
        TitleForeColor = "#333";
        TitleVisibility = TitleVisibility.TextAndLogo;
        TitleBackgroundColor = "#FFFFFF";
        TitleOpacity = 1.0f;

        ExportPosition = ExportPosition.HamburgerMenu;
    }

    [DataMember]
    public string? Name { get; set; }
    [DataMember]
    public string? Caption { get; set; }
    /// <summary>
    /// Excluded from both serializers, so it carries only runtime data and is lost on save and
    /// load.
    /// </summary>
    [IgnoreDataMember]
    [XmlIgnore]
    public string? MapCaption { get; set; }
    [DataMember]
    public string? Copyright { get; set; }
    /// <summary>
    /// Nullable, but the constructor fills it and XmlSerializer keeps that box when the element is
    /// absent.
    /// </summary>
    [DataMember]
    public BoundingBox? BoundingBox { get; set; }
    [DataMember]
    public StartZoomElement StartZoom { get; set; }
    [DataMember]
    public List<Layer> Layers { get; set; }
    [DataMember]
    public ViewSwitcher ViewSwitcher { get; set; }
    [DataMember]
    public List<Report> Reports { get; set; }
    [DataMember]
    public string? BackgroundColor { get; set; }
    [DataMember]
    public string? Tooltip { get; set; }
    [DataMember]
    public string? TooltipHtml { get; set; }
    [DataMember]
    public TitleLogo Logo { get; set; }
    [DataMember]
    public TitleVisibility TitleVisibility { get; set; }
    [DataMember]
    public ExportPosition ExportPosition { get; set; }
    [DataMember]
    public float TitleOpacity { get; set; }
    [DataMember]
    public string? TitleBackgroundColor { get; set; }
    [DataMember]
    public string? TitleForeColor { get; set; }
    [DataMember]
    public List<string> Excluded { get; set; }
    [DataMember]
    public int VisibleZoomFrom { get; set; }
    [DataMember]
    public int VisibleZoomTo { get; set; }
    [DataMember]
    public bool ShowContinuesWorld { get; set; }
    [DataMember]
    public bool ShowCurrentPosition { get; set; }
    [DataMember]
    public string? ActivatedPlugins { get; set; }
    [DataMember]
    public string? PluginSettings { get; set; }
}
