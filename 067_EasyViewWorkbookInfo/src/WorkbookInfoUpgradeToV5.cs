/*
 * Brings a workbook XML document below version 5 into a shape the current XmlSerializer model
 * accepts, editing an XmlDocument in place through XPath navigators before deserializing it.
 * UpgradeToV5 loads the document, records its InfoDocVersion in WorkbookInfoVersion, walks every
 * view, then reads the edited tree back through WorkbookInfo.ReadFromXml. Within each view, every
 * layer is rewritten: layer switcher flags become elements, older tile layer types become
 * TileProviderLayer, base layer search settings merge into layer infos, and each layer info
 * lacking a DataInfo gains DataInfo, FilterInfo and, when it names a table, SearchInfo.
 * UpgradeLayer reads WorkbookInfoVersion, so that field must be set first.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using System.Globalization;
using System.Xml.Serialization;
using EasyView.WorkbookInfo.Properties;

namespace EasyView.WorkbookInfo;

internal class WorkbookInfoUpgradeToV5 {
    /// <summary>
    /// Version read from the root attribute; UpgradeLayer uses it to force defaults for documents
    /// below version 4.
    /// </summary>
    public int WorkbookInfoVersion;

    public WorkbookInfo UpgradeToV5(Stream stream) {
        using (var reader = new XmlTextReader(stream)) {
            // External DTDs and entities are not resolved while the document loads.
            reader.XmlResolver = null;
            try {
                var document = new XmlDocument();
                document.Load(reader);
                var nav = document.CreateNavigator();
                // A missing attribute, as when the root is not WorkbookInfo, ends in
                // InvalidOperationException.
                var it = nav.Select("/WorkbookInfo/@InfoDocVersion");
                if (it.MoveNext()) {
                    WorkbookInfoVersion = XmlConvert.ToInt32(it.Current!.Value);
                }
                else
                    throw new InvalidOperationException();

                UpgradeViews(nav);

                // The edited tree is deserialized directly, so InfoDocVersion keeps the old number
                // until WriteToXml restamps it.
                using (var nodeReader = new XmlNodeReader(document)) {
                    return WorkbookInfo.ReadFromXml(nodeReader);
                }
            }
            finally {
            }
        }
    }

    /// <summary>
    /// We make one pass over every layer in each view.
    /// </summary>
    private void UpgradeViews(XPathNavigator nav) {
        // Every child of Views is treated as a view, whatever its element name.
        var query = "/WorkbookInfo/Views/*";
        var it = nav.Select(query);
        while (it.MoveNext()) {
            UpgradeView(nav, it.Current!);
        }
    }

    /// <summary>
    /// Layers are upgraded before the titles are added; the ViewSwitcher element must exist, since
    /// the null-forgiving lookup is used straight away for appends.
    /// </summary>
    private void UpgradeView(XPathNavigator nav, XPathNavigator view) {
        var query = "Layers/*";
        var it = view.Select(query);
        while (it.MoveNext()) {
            UpgradeLayer(nav, it.Current!);
        }

        var viewSwitcher = view.GetElement("ViewSwitcher")!;
        // Resources.Culture is shared static state, so it is switched to de-DE only for the four
        // lookups and restored in finally even if an append throws.
        var oldCulture = Properties.Resources.Culture;
        Properties.Resources.Culture = new CultureInfo("de-DE");
        try {
            // Titles are appended after any existing children, with no check for elements already
            // present.
            viewSwitcher.AppendChildElement(null, "ViewsTitle", null, Properties.Resources.ViewsTitle);
            viewSwitcher.AppendChildElement(null, "LayersTitle", null, Properties.Resources.LayersTitle);
            viewSwitcher.AppendChildElement(null, "LegendsTitle", null, Properties.Resources.LegendsTitle);
            viewSwitcher.AppendChildElement(null, "SearchTitle", null, Properties.Resources.SearchTitle);
        }
        finally {
            Properties.Resources.Culture = oldCulture;
        }
    }

    /// <summary>
    /// Builds an XPath string literal for any value, null counting as empty. Examples: abc gives
    /// 'abc'; O'Neil gives "O'Neil"; a'b"c holds both quote kinds, so each apostrophe splits it and
    /// is rejoined as a double-quoted piece: concat('a',"'",'b"c').
    /// </summary>
    private static string XPathLiteral(string? value) {
        value ??= "";
        if (!value.Contains('\''))
            return "'" + value + "'";
        if (!value.Contains('"'))
            return "\"" + value + "\"";
        return "concat('" + value.Replace("'", "',\"'\",'") + "')";
    }

    private void UpgradeLayer(XPathNavigator nav, XPathNavigator layer) {
        // Only the exact text true counts as true; a missing element counts as true through the
        // default.
        bool visible = layer.GetElementValue("LayerSwitcher/Visible", "true") == "true";
        bool sliderVisible = layer.GetElementValue("LayerSwitcher/OpacitySliderVisible", "true") == "true";

        // Documents below version 4 show every layer and slider regardless of the stored values.
        if (this.WorkbookInfoVersion < 4) {
            visible = true;
            sliderVisible = true;
        }

        layer.AppendChildElement(null, "ShowInLayerSwitcher", null, visible ? "true" : "false");
        layer.AppendChildElement(null, "ShowOpacitySlider", null, sliderVisible ? "true" : "false");

        // Only the first LayerSwitcher is removed, now that its two flags live in the new
        // elements.
        var child = layer.Select("LayerSwitcher");
        if (child.MoveNext())
            child.Current!.DeleteSelf();

        // The xsi:type attribute names the layer's serialized subclass.
        var layerType = layer.GetAttribute("type", "http://www.w3.org/2001/XMLSchema-instance")!;
        // Example: BingLayer becomes type TileProviderLayer with Key BingMaps, BasemapAT gets Key
        // BaseMapAT, and OSMLayer keeps OSMLayer as its key.
        if (layerType == "BasemapAT" || layerType == "BingLayer" || layerType == "OSMLayer") {
            if (layerType == "BingLayer")
                layerType = "BingMaps";
            if (layerType == "BasemapAT")
                layerType = "BaseMapAT";
            // MoveToAttribute moves this navigator onto the attribute, so MoveToParent must bring
            // it back to the layer element before the AppendChild below.
            if (layer.MoveToAttribute("type", "http://www.w3.org/2001/XMLSchema-instance")) {
                layer.SetValue("TileProviderLayer");
                layer.MoveToParent();
            }

            // Content written through this writer is committed to the document when the writer is
            // closed.
            var writer = layer.AppendChild();
            writer.WriteElementString("Key", layerType);
            writer.WriteElementString("Type", "TileProviderLayer");
            writer.Close();
        }

        var category = layer.GetElementValue("Category");
        // Base layers get a fixed caption and have each SearchInfos entry merged into LayerInfos;
        // SearchInfos itself is removed afterwards.
        if (category == "Base") {
            layer.SetElementValue("Caption", "Grundkarte");
            var sit = layer.Select("SearchInfos/*");
            while (sit.MoveNext()) {
                var name = sit.Current!.GetElementValue("Name");
                var caption = sit.Current!.GetElementValue("Caption");
                // A missing Type defaults to Area and becomes the entry's Mode.
                var layerInfoType = sit.Current!.GetElementValue("Type", "Area")!;
                sit.Current!.AppendChildElement(null, "Mode", null, layerInfoType);
                // The name goes through XPathLiteral so quotes in it still give a valid query.
                var lit = layer.Select($"LayerInfos/*[Name={XPathLiteral(name)}]");
                // A matching LayerInfo receives a copy of the entry; the original disappears when
                // SearchInfos is deleted below.
                if (lit.MoveNext()) {
                    //move
                    lit.Current!.AppendChild(sit.Current);
                }
                else {
                    //add
                    var layerInfos = layer.GetElement("LayerInfos")!;
                    // Otherwise a new LayerInfo carries the search settings with data and filter
                    // modes None; because it already has a DataInfo, the V3 to V4 loop below
                    // leaves it alone.
                    var writer = layerInfos.AppendChild();
                    writer.WriteStartElement("LayerInfo");

                    writer.WriteElementString("Mode", "None");
                    writer.WriteElementString("Name", name);
                    writer.WriteElementString("Caption", caption);

                    writer.WriteStartElement("SearchInfo");
                    writer.WriteElementString("Mode", layerInfoType);
                    writer.WriteElementString("TableName", name);
                    writer.WriteElementString("TableCaption", caption);
                    writer.WriteElementString("KeyColumnName", "Key");
                    // The entry must contain Columns; its whole subtree is copied into the new
                    // SearchInfo.
                    sit.Current!.GetElement("Columns")!.WriteSubtree(writer);
                    writer.WriteEndElement();

                    writer.WriteStartElement("DataInfo");
                    writer.WriteElementString("Mode", "None");
                    writer.WriteEndElement();

                    writer.WriteStartElement("FilterInfo");
                    writer.WriteElementString("Mode", "None");
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                    writer.Close();
                }
            }

            var layerInfos2Delete = layer.GetElement("SearchInfos");
            layerInfos2Delete?.DeleteSelf();
        }

        //Upgrade from V3 to V4
        var lis = layer.Select("LayerInfos/*");
        // Only layer infos without a DataInfo child are converted, so those created above or
        // already in the newer shape are skipped.
        while (lis.MoveNext()) {
            var layerInfo = lis.Current!;
            if (!layerInfo.Select("DataInfo").MoveNext()) {
                // Name is copied from LayerName; a Type element, when present, becomes Mode,
                // overwriting an existing Mode value or adding one, and is then deleted.
                var layerName = layerInfo.GetElementValue("LayerName")!;
                layerInfo.AppendChildElement(null, "Name", null, layerName);
                var type = layerInfo.GetElement("Type");
                if (type != null) {
                    var ttype = layerInfo.GetElementValue("Type", "none")!;
                    if (layerInfo.GetElement("Mode") != null)
                        layerInfo.SetElementValue("Mode", ttype);
                    else
                        layerInfo.AppendChildElement(null, "Mode", null, ttype);
                    type.DeleteSelf();
                }

                var tableName = layerInfo.GetElementValue("TableName")!;
                var tableCaption = layerInfo.GetElementValue("TableCaption");
                // An empty table caption falls back to the layer info's Caption.
                if (string.IsNullOrEmpty(tableCaption))
                    tableCaption = layerInfo.GetElementValue("Caption");
                var keyColumnName = layerInfo.GetElementValue("KeyColumnName");

                // Each writer is closed before the next is opened, so the blocks land in order:
                // DataInfo, FilterInfo, then the optional SearchInfo.
                var writer = layerInfo.AppendChild();
                writer.WriteStartElement("DataInfo");
                writer.WriteElementString("Mode", "Click");
                writer.WriteElementString("TableName", tableName);
                writer.WriteElementString("TableCaption", tableCaption);
                writer.WriteElementString("KeyColumnName", keyColumnName);

                layerInfo.GetElement("Columns")!.WriteSubtree(writer);
                // Column names become string elements under OrderColumns, the shape XmlSerializer
                // reads into a list of strings. Example: columns A and B give two string elements,
                // A then B; with no columns the element is left out.
                var orderColumns = layerInfo.Select("Columns/*");
                // Count does not move the iterator, so the loop below still visits every column.
                if (orderColumns.Count > 0) {
                    writer.WriteStartElement("OrderColumns");
                    while (orderColumns.MoveNext()) {
                        var column = orderColumns.Current!;
                        var columnName = column.GetElementValue("Name");
                        writer.WriteElementString("string", columnName);
                    }

                    if (orderColumns.Count > 0)
                        writer.WriteEndElement();
                }

                writer.WriteEndElement();
                writer.Close();

                writer = layerInfo.AppendChild();
                writer.WriteStartElement("FilterInfo");

                // Filter mode is Enabled when UseDataSourceViewFilter is exactly true, and always
                // for versions 2 and 3; other versions use the stored flag.
                var useDataSourceViewFilter = layerInfo.GetElementValue("UseDataSourceViewFilter", "false") == "true";
                if ((this.WorkbookInfoVersion < 4 && this.WorkbookInfoVersion > 1)) {
                    useDataSourceViewFilter = true;
                }

                writer.WriteElementString("Mode", useDataSourceViewFilter ? "Enabled" : "None");
                // Enabled copies DataViewEnabled, defaulting to false.
                writer.WriteElementString("Enabled", layerInfo.GetElementValue("DataViewEnabled", "false"));
                writer.WriteElementString("TableName", tableName);
                writer.WriteElementString("TableCaption", tableCaption);
                writer.WriteElementString("KeyColumnName", keyColumnName);
                writer.WriteElementString("DefaultDataViewExpression",
                    layerInfo.GetElementValue("DefaultDataViewExpression"));
                layerInfo.GetElement("Columns")!.WriteSubtree(writer);
                writer.WriteEndElement();
                writer.Close();

                // An Analysis-mode SearchInfo is added only when the table name is non-empty.
                if (!string.IsNullOrEmpty(tableName)) {
                    writer = layerInfo.AppendChild();
                    writer.WriteStartElement("SearchInfo");
                    writer.WriteElementString("Mode", "Analysis");
                    writer.WriteElementString("TableName", tableName);
                    writer.WriteElementString("TableCaption", tableCaption);
                    writer.WriteElementString("KeyColumnName", keyColumnName);
                    layerInfo.GetElement("Columns")!.WriteSubtree(writer);
                    writer.WriteEndElement();
                    writer.Close();
                }

                // Columns is removed last because all three blocks above copy it; like those
                // copies, this line requires it to exist.
                layerInfo.GetElement("Columns")!.DeleteSelf();
            }
        }
    }
}
