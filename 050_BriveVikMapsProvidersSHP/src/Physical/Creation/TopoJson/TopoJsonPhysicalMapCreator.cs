/*
 * Collects every layer of an export into a single TopoJSON Topology and writes it as one JSON
 * file. Layer creators made by InternalCreateNewLayerCreator get the model through GetTopology,
 * which creates it on first use, and use IsTopologyCreated and UsedCoordRange so later layers
 * reuse the first layer's bounds and transform. AfterExportLayers serializes the model to
 * Filename, creating the folder and replacing an existing file, then resets the model for the next
 * export.
 */
using System.ComponentModel;
using System.Text.Json;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.Creation;
using System.Text.Json.Serialization;
using System.IO;
using BriveVik.Common.Xml;
using System.Xml;
using System.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers.SHP.Physical.Creation.TopoJson;

[DefaultResourceClass(typeof(TopoJsonResources))]
public class TopoJsonPhysicalMapCreator : BaseFileBasedPhysicalMapCreator
{
    static TopoJsonPhysicalMapCreator()
    {
        LtPropertySpecTypeDescriptionProvider.Register(typeof(TopoJsonPhysicalMapCreator));
    }

    public TopoJsonPhysicalMapCreator()
    {
        // With 10 000, the first layer's projected width spans 10 000 integer units in the output.
        this.IntegerCoordinateRange = 10_000;
        this.ExportName = true;
    }

    protected override IGeoDataFormat InternalGeoDataFormat()
    {
        return TopoJsonFormat.Instance;
    }

    [CategoryRes("Eigenschaften", 10)]
    [LTPropertyRes(nameof(TopoJsonResources.Ausgabekoordinatenbereich), Order = 10)]
    public int IntegerCoordinateRange
    { get; set; }

    [CategoryRes("Umfang", 8)]
    [LTPropertyRes(nameof(TopoJsonResources.GebietsnamenExportieren), Order = 11)]
    [TypeConverter(typeof(BoolDefaultTypeConverter))]
    public bool ExportName
    { get; set; }

    [CategoryRes("Umfang", 8)]
    [LTPropertyRes(nameof(TopoJsonResources.TextpunktExportieren), Order = 12)]
    [TypeConverter(typeof(BoolDefaultTypeConverter))]
    public bool ExportAnchor
    { get; set; }

    // Koordinatenübergreifend verwendeten Kartenausschnitt
    internal RectangleF UsedCoordRange { get; set; } = RectangleF.Empty;

    //Aktuelles Modelobjekt
    private Topology _currentModel;

    protected override IPhysicalLayerCreator InternalCreateNewLayerCreator()
    {
        return new TopoJsonPhysicalLayerCreator(this);
    }

    /// <summary>
    /// False until the first layer creator calls GetTopology, which is how that creator knows it is
    /// first.
    /// </summary>
    internal bool IsTopologyCreated()
    {
        return _currentModel != null;
    }

    internal Topology GetTopology()
    {
        if (_currentModel == null)
        {
            _currentModel = new Topology();
        }
        return _currentModel;
    }

    protected override void AfterExportLayers(bool success)
    {
        base.AfterExportLayers(success);
        // Nothing is written after a failed export or when no layer added an object; the model is
        // still cleared so the next export starts empty.
        if (!success || _currentModel == null || _currentModel.objects.Count == 0)
        {
            _currentModel = null;
            return;
        }
        Directory.CreateDirectory(Path.GetDirectoryName(Filename));
        if (File.Exists(this.Filename))
            File.Delete(this.Filename);

        // IncludeFields is needed because Transform, Geometry and GeometryProperties keep data in
        // public fields; JsonPropertyName overrides camel case for type, and Never writes null
        // members such as unset properties.
        string s = JsonSerializer.Serialize(_currentModel, new JsonSerializerOptions()
        {
            WriteIndented = true,
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            IncludeFields = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.Never
        });
        File.WriteAllText(Filename, s);

        _currentModel = null;
    }

    #region XML-Serialization

    public override void ReadXml(XmlReader reader)
    {

        LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

        // ExportName and ExportAnchor are neither read here nor written by WriteXml.
        this.IntegerCoordinateRange = helper.GetAttribute("IntegerCoordinateRange", IntegerCoordinateRange);


        helper.ReadElements(delegate (XmlReader readerChild)
        {
            base.ReadXml(readerChild);
        });
    }

    public override void WriteXml(XmlWriter writer)
    {
        LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

        helper.WriteAttributeString("IntegerCoordinateRange", IntegerCoordinateRange);

        helper.WriteBaseClass(delegate (XmlWriter writerChild)
        {
            base.WriteXml(writerChild);
        });
    }

    #endregion
}
