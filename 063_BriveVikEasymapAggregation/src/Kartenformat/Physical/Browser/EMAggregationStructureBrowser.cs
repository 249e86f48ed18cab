using BriveVik.Maps.Providers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Maps.Providers.Browsing;

namespace BriveVik.Easymap.Aggregation.Kartenformat.Physical.Browser
{
  /// <summary>
  /// Lists the layers of every *.refx2 file in a folder; a file that fails to open or read is
  /// traced and skipped, so one bad file never stops the rest.
  /// </summary>
  internal class EMAggregationStructureBrowser : IPhysicalMapBrowser, IDisposable
  {
    public EMAggregationStructureBrowser()
    {
    }

    #region IPhysicalMapBrowser Members

    public void Dispose()
    {
    }

    public Task BrowseAsync(string path, IBrowseContext browseContext)
    {
      // Only the top folder is searched; a folder with no matching files yields an empty list.
      string[] fns = Directory.GetFiles(path, "*.refx2");
      List<BrowseResult> erg = new List<BrowseResult>();
      foreach (string? fn in fns)
      {
        // Disposed at the end of each iteration, including on continue, so no file stays open
        // after its results are taken.
        using var pm = new EMAggregationStructurePhysicalMap();
        try
        {
          ConnectionStringBuilder csb = new ConnectionStringBuilder("REFX2", fn);
          // This first string is built before InfoModus is set and is never used afterwards.
          string cs = csb.GetConnectionString();
          // InfoModus is set before opening so the map is opened only to enumerate layer
          // information.
          csb.AdditionalSettings.Set("InfoModus", System.Xml.XmlConvert.ToString(true));
          string cs2 = csb.GetConnectionString();

          try
          {
            pm.Open(cs2, browseContext.CancellationToken);
          } 
          catch(Exception ex)
          {
            TraceHelper.TraceError(ex);
            continue;
          }

          #region BrowseResult des gesamten Refx2 erstellen

          BrowseResult mdPm = pm.GetBrowseResult();
          erg.Add(mdPm);

          #endregion
          List<BrowseResult> mdLayers = new List<BrowseResult>();
          foreach (BrowseResult mdLayer in pm.EnumLayerBrowseResultsInfoModus())
          {
            mdLayers.Add(mdLayer);
            erg.Add(mdLayer);
          }
          // The handler gets the file result and its layers once per file, while erg collects
          // everything for the task result.
          browseContext.BrowseResultHandler?.Invoke(null, mdPm, mdLayers);
          continue;
        } catch(Exception ex)
        {
          TraceHelper.TraceError(ex);
          continue; //Versuche die nächste Datei weiter zu verarbeiten
        }
      }
      // The work runs synchronously; the task is already completed when returned.
      return Task.FromResult((IList<BrowseResult>)erg);
    }

    #endregion
  }
}
