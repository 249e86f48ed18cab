/*
 * Settings for the view switcher panel: visibility, initial tab, search method, flags hiding each
 * part and the titles of its sections. The constructor takes the four section titles from the
 * resource strings; the V5 upgrade adds the same four elements to older documents, read under the
 * de-DE culture.
 */
using System.Runtime.Serialization;
using EasyView.WorkbookInfo.Properties;

namespace EasyView.WorkbookInfo;

[DataContract]
public class ViewSwitcher {
    /// <summary>
    /// All Hide flags start false and StreetMapTitle starts null; only the members set here have
    /// other defaults.
    /// </summary>
    public ViewSwitcher() {
        Visible = true;
        InitialTab = InitialTab.none;
        SearchMethod = SearchMethodType.LayerSearch;
        ViewsTitle = Properties.Resources.ViewsTitle;
        LayersTitle = Properties.Resources.LayersTitle;
        LegendsTitle = Properties.Resources.LegendsTitle;
        SearchTitle = Properties.Resources.SearchTitle;
    }

    [DataMember]
    public bool Visible { get; set; }
    [DataMember]
    public InitialTab InitialTab { get; set; }
    [DataMember]
    public SearchMethodType SearchMethod { get; set; }
    [DataMember]
    public bool HideViews { get; set; }
    [DataMember]
    public bool HideLayers { get; set; }
    [DataMember]
    public bool HideLegends { get; set; }
    [DataMember]
    public bool HideSearch { get; set; }
    [DataMember]
    public bool HideFilter { get; set; }
    [DataMember]
    public bool HideInfo { get; set; }
    [DataMember]
    public bool HideTitle { get; set; }
    [DataMember]
    public bool HideNav { get; set; }

    [DataMember]
    public string? ViewsTitle { get; set; }
    [DataMember]
    public string? LayersTitle { get; set; }
    [DataMember]
    public string? LegendsTitle { get; set; }
    [DataMember]
    public string? SearchTitle { get; set; }
    [DataMember]
    public string? StreetMapTitle { get; set; }
}
