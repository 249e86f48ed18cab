/*
 * Holds the editable values of a new point structure element for the property dialogs of the add
 * commands.
 */
using System.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Maps.Aggregation.UI.TypeConverters;

namespace BriveVik.Easymap.Aggregation.Commands.PointStructures {
  [DefaultResourceClass(typeof(PointStructureCommand_Resources))]
  public class NewPointStructureElementProperties {

    /// <summary>
    /// Registers the type with the descriptor provider once, before first use, so the
    /// resource-based attributes below drive the property grid.
    /// </summary>
    static NewPointStructureElementProperties() {
      LtPropertySpecTypeDescriptionProvider.Register(typeof(NewPointStructureElementProperties));
    }

    public NewPointStructureElementProperties() {
    }

    [CategoryRes("Eigenschaften", 2)]
    [LTPropertyRes("Nummer", Order = 1)]
    public string Key { get; set; }

    [CategoryRes("Eigenschaften", 2)]
    [LTPropertyRes("Name", Order = 3)]
    public string Name { get; set; }

    /// <summary>
    /// Longitude in degrees, matching PointF.X in the add commands, and shown through
    /// NullableDegreeFloatConverter.
    /// </summary>
    [CategoryRes("Position", 1)]
    [LTPropertyRes("GeografischeLaenge", Order = 50)]
    [TypeConverter(typeof(NullableDegreeFloatConverter))]
    public float LocationLonProperty { get; set; }

    [CategoryRes("Position", 1)]
    [LTPropertyRes("GeografischeBreite", Order = 51)]
    [TypeConverter(typeof(NullableDegreeFloatConverter))]
    public float LocationLatProperty { get; set; }
  }
}
