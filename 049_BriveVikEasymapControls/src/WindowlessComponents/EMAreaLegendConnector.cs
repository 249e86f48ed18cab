/*
 * Legend connector for areas, adding nothing to its base class.
 */
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.Connectors;
#nullable enable
namespace BriveVik.Easymap.Controls.WindowlessComponents;

public class EMAreaLegendConnector : AreaLegendConnector
{
}
