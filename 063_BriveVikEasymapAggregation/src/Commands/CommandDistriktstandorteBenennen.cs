/*
 * Same naming command as CommandDistrikteBenennen, placed in the site category with its own image;
 * algorithm choice and name assignment are inherited unchanged.
 */
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.Components;

namespace BriveVik.Easymap.Aggregation.Commands
{
  /// <summary>
  /// Namen der Distriktstandorte ermitteln.
  /// </summary>
  [CommandOrdinalAttribute(20), CategoryAttribute("04m_Bearbeiten_Standorte")]
  public class CommandDistriktstandorteBenennen: CommandDistrikteBenennen
  {
    public CommandDistriktstandorteBenennen(EMAggregationStructureComponent astSrc, EMDocument doc)
      : base(astSrc, doc)
    {      
    }

    protected override string GetXamlImageContent()
    {
      return Command_Resources.StandorteBenennen;
    }
  }
}
