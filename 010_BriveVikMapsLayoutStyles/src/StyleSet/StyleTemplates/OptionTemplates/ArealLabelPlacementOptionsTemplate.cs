/*
 * Turns stored settings for labelling polygon areas into ArealLabelPlacementOptions. The rotation
 * mode and the partial-polygon flag are read and written here, while the Unit value and base-class
 * content go through LabelPlacementOptionsBaseTemplate. CreatePlacementOptions copies both values
 * onto a new options object.
 */
using System.Diagnostics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Maps.Layout.LabelPlacement;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.OptionTemplates
{
  [DefaultResourceClass(typeof (StyleTemplatesResource))]
  [DebuggerDisplay("Type={GetType()}")]
  internal class ArealLabelPlacementOptionsTemplate : LabelPlacementOptionsBaseTemplate
   {
     public ArealLabelPlacementOptionsTemplate()
    {
    }
    public ArealLabelRotationModes ArealLabelRotationMode { get; set; }

    public bool LabelPartialPolygons { get; set; }

    public ArealLabelPlacementOptions CreatePlacementOptions(IStyleGeneratorScriptingContext scriptingContext)
    {
      var options = new ArealLabelPlacementOptions();

      options.LabelPartialPolygons = LabelPartialPolygons;
      options.ArealLabelRotationMode = ArealLabelRotationMode;

      return options;
    }

    public override void ReadXml(System.Xml.XmlReader reader)
    {
      var rh = new LTXmlReaderHelper(reader);

      ArealLabelRotationMode =
        rh.GetEnumValue("ArealLabelRotationMode", ArealLabelRotationMode);

      LabelPartialPolygons = rh.GetAttribute("LabelPartialPolygons", LabelPartialPolygons);


      // The base ReadXml is handed to ReadElements as the element callback rather than called
      // directly, so the inherited Unit value is read through the base's own reader helper.
      rh.ReadElements(base.ReadXml);
    }

    public override void WriteXml(System.Xml.XmlWriter writer)
    {
      var wrt = new LTXmlWriterHelper(writer);

      wrt.WriteEnumValue("ArealLabelRotationMode", ArealLabelRotationMode);

      wrt.WriteAttributeString("LabelPartialPolygons", LabelPartialPolygons);

      base.WriteXml(writer);
    }
  }
}
