/*
 * Lists the *.melrania files and *.melrania.lnk links directly in one directory and reports their
 * browse results to the context's handler, one call per description together with its layer
 * results. For each file, results found in a DBBrowseResultCache are replayed. Otherwise the file
 * is opened in info mode, each area tier is read, and the collected entries are stored back in the
 * cache. All work runs synchronously, and the method returns a completed task.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.MELRANIA.Physical.Internal;
using BriveVik.Maps.Providers.Browsing;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Browsing
{
   internal class MelraniaBrowser : BaseBrowser
   {
      /// <summary>
      /// Browses *.melrania files and *.melrania.lnk links. Cached results are used when present;
      /// otherwise the file is opened and fresh results are stored.
      /// </summary>
      private static Task _BrowseAsync(string path, IBrowseContext browseContext)
      {
         // An empty key list means that any entry marked licenseRequired is hidden, both on the
         // cached path and on the fresh path.
         List<String> licenseKeys = MelraniaBasedPhysicalMap.GetLicenseKeys();

         var ltgfiles = Directory.GetFiles(path, "*.melrania");
         var melraniaLnkfiles = Directory.GetFiles(path, "*.melrania.lnk");
         var fileList = new List<string>();
         fileList.AddRange(ltgfiles);
         fileList.AddRange(melraniaLnkfiles);

         // One cache instance serves every file in the directory and is disposed only after the
         // loop ends.
         using (DBBrowseResultCache cache = new DBBrowseResultCache(browseContext))
         {
            foreach (var file in fileList)
            {
               // The name is lowercased first, so ".BAR.MELRANIA" files are hidden as well unless
               // BrowseBarrierenLtgs is set.
               if (!MelraniaFileFormat.BrowseBarrierenLtgs && file.ToLower().Contains(".bar.melrania")) continue; // Barrieren-Ltgs beim Browsen ausblenden

               // A null result means the file has no cache entry, so it is opened below and its
               // results are stored.
               var cachedBR = cache.GetBrowseResults(file);
               if (cachedBR != null)
               {
                  // The cached list is flat: each VERZEICHNIS entry starts a group, and the
                  // entries after it belong to that group. For example, [V1, L1, L2, V2, L3] leads
                  // to handler(V1, [L1, L2]) and then handler(V2, [L3]).
                  var res = new List<BrowseResult>();
                  BrowseResult desc = new BrowseResult();
                  bool first = true;
                  foreach (var cbr in cachedBR)
                  {
                     if (cbr.licenseRequired && licenseKeys.Count == 0) continue;
                     if (cbr.type == BrowseResultType.VERZEICHNIS)
                     {
                        // The first flag stops an empty group from being sent before the first
                        // entry has been read.
                        if (first == false)
                        {
                           browseContext.BrowseResultHandler?.Invoke(null, desc, res);
                        }

                        desc = cbr;
                        res.Clear();
                     }
                     else
                     {
                        res.Add(cbr);
                     }
                     first = false;
                  }
                  // Sends the last group, which no later VERZEICHNIS entry has flushed.
                  browseContext.BrowseResultHandler?.Invoke(null, desc, res);
                  continue;
               }

               MelraniaPhysicalMap? physical = null;
               try
               {
                  physical = new MelraniaPhysicalMap();
                  physical.OriginalFileName = file;

                  // Both strings come from the same builder. conStr is only logged, and the string
                  // taken after SetInfoMode is the one passed to Open.
                  ConnectionStringBuilder conStrBuilder = new ConnectionStringBuilder(MelraniaFileFormat.Instance.Name, file);
                  string conStr = conStrBuilder.GetConnectionString();
                  conStrBuilder.SetInfoMode();
                  string infoConStr = conStrBuilder.GetConnectionString();

                  MapProviderLogging.TraceWarning("Öffne Geografie: " + conStr);
                  try
                  {
                     physical.Open(infoConStr, browseContext.CancellationToken);
                     physical.SetOwnsGeo(true);
                  }
                  catch (System.ComponentModel.LicenseException)
                  { continue; }
                  catch (BrinoVik.MMelraniaException ex)
                  {
                     if (ex.Cause != BrinoVik.MMelraniaException.NotLicensed)
                        BriveVik.Common.Logging.TraceHelper.TraceError(ex);
                     continue;
                  }
                  catch (Exception ex)
                  {
                     BriveVik.Common.Logging.TraceHelper.TraceError(ex);
                     continue;
                  }

                  String strFileNameWithoutExtension = Path.GetFileNameWithoutExtension(file).ToUpperInvariant();
                  // The second call strips the inner extension of a link name. For example,
                  // "A.MELRANIA.LNK" becomes "A.MELRANIA" and then "A".
                  strFileNameWithoutExtension = Path.GetFileNameWithoutExtension(strFileNameWithoutExtension);

                  var newCacheEntries = new List<BrowseResult>();
                  // Tiers are numbered from 1 up to and including GetAreaEbenenCount().
                  // SetFinestTier changes what GetBrowseResult and the layer results return for
                  // each pass.
                  for (ushort ebene = 1; ebene <= physical.Geographie.GetAreaEbenenCount(); ebene++)
                  {
                     physical.SetFinestTier(ebene);

                     var description = physical.GetBrowseResult();
                     // The break ends the tier loop for this file. Entries gathered for earlier
                     // tiers are still cached.
                     if (description.licenseRequired && licenseKeys.Count == 0)
                        break;
                     newCacheEntries.Add(description);

                     var physicalBrowseResults = new List<BrowseResult>();
                     foreach (MelraniaPhysicalLayer lpl in physical.PhysicalLayers)
                     {
                        var brPhys = physical.GetBrowseResultForLayer(lpl);
                        physicalBrowseResults.Add(brPhys);
                        newCacheEntries.Add(brPhys);
                     }
                     browseContext.BrowseResultHandler?.Invoke(null, description, physicalBrowseResults);
                  }
                  // Nothing is stored when no entries were gathered, so such a file is opened
                  // again on the next browse.
                  if (newCacheEntries.Count > 0)
                     cache.StoreBrowseResults(file, newCacheEntries);
               }
               catch (System.ComponentModel.LicenseException)
               { continue; }
               catch (BrinoVik.MMelraniaException ex)
               {
                  if (ex.Cause != BrinoVik.MMelraniaException.NotLicensed)
                     BriveVik.Common.Logging.TraceHelper.TraceError(ex);
                  continue;
               }
               catch (Exception ex)
               {
                  // Unlike the inner handlers, this one also reports the error, not only traces
                  // it.
                  BriveVik.Common.Logging.TraceHelper.TraceAndReportError(ex);
                  continue;
               }
               finally
               {
                  if (physical != null)
                     physical.Dispose();
               }
            }
         }
         return Task.CompletedTask;
      }

      public override async Task BrowseAsync(string path, IBrowseContext browseContext)
      {
         await _BrowseAsync(path, browseContext);
      }
   }
}
