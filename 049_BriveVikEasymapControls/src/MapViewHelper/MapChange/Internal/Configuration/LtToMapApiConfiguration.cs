/*
 * Defines the XML-serializable shape of a configuration document with root element
 * lt_to_mapapi_configuration, holding three lists: path redirections, topo layer name matches and
 * per-layer special handling flags.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BriveVik.Easymap.Controls.MapViewHelper.MapChange.Internal.Configuration
{
   /// <summary>
   /// Each list starts empty, so a document lacking one of the array elements leaves that list
   /// empty rather than null.
   /// </summary>
   [XmlRoot("lt_to_mapapi_configuration")]
   public class LtToMapApiConfiguration
   {
      /// <summary>
      /// Despite the property name, this list maps to browse_path_redirections, each redirection
      /// item carrying source and destination attributes.
      /// </summary>
      [XmlArray("browse_path_redirections")]
      [XmlArrayItem("redirection")]
      public List<Redirection> CompatibleUpgradePaths { get; set; } = new();

      [XmlArray("matched_topo_layers")]
      [XmlArrayItem("match")]
      public List<TopoLayerMatch> TopoLayerMatches { get; set; } = new();

      [XmlArray("special_layer_handling")]
      [XmlArrayItem("layer")]
      public List<SpecialLayerHandling> SpecialLayerHandlings { get; set; } = new();

   }

   public class Redirection
   {
      [XmlAttribute("source")]
      public string Source { get; set; }

      [XmlAttribute("destination")]
      public string Destination { get; set; }


   }

   public class TopoLayerMatch
   {
      /// <summary>
      /// Pairs the German and English MELRANIA layer name with the corresponding MAPAPI names.
      /// </summary>
      [XmlAttribute("melrania_de")]
      public string MelraniaDe { get; set; }

      [XmlAttribute("melrania_en")]
      public string MelraniaEn { get; set; }

      [XmlAttribute("map_api_de")]
      public string MapApiDe { get; set; }

      [XmlAttribute("map_api_en")]
      public string MapApiEn { get; set; }
   }

   public class SpecialLayerHandling
   {
      [XmlAttribute("name")]
      public string Name { get; set; }

      /// <summary>
      /// When the attribute is absent, this stays false.
      /// </summary>
      [XmlAttribute("auto_delete_mismatched")]
      public bool AutoDeleteMismatched { get; set; }

   }

}
