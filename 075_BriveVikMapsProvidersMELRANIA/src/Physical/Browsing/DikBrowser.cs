using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BriveVik.Maps.Providers.Browsing;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Browsing
{
   internal class DikBrowser : BaseBrowser
   {
      public override async Task BrowseAsync(string path, IBrowseContext browseContext)
      {
         await _BrowseAsync(path, browseContext);
      }

      /// <summary>
      /// Scans only the top level of the folder for *.dik files and reports each area tier. It runs
      /// synchronously and returns an already completed task.
      /// </summary>
      private static Task _BrowseAsync(string path, IBrowseContext browseContext)
      {
         var files = Directory.GetFiles(path, "*.dik");
         var fileList = new List<string>();
         fileList.AddRange(files);

         String strDikPath = BriveVik.BrinoVik.MDikBasedGeographie.DikPath;

         // If the configured Dik path does not exist, the first search path becomes the shared Dik
         // path for every later open. FirstOrDefault yields null when there are no search paths.
         if (!Directory.Exists(strDikPath))
         {
            strDikPath = MelraniaBasedPhysicalMap.SearchPaths.FirstOrDefault();
            BriveVik.BrinoVik.MDikBasedGeographie.DikPath = strDikPath;
         }

         foreach (var file in fileList)
         {
            try
            {
               DikPhysicalMap physical = new DikPhysicalMap();
               physical.OriginalFileName = file;

               ConnectionStringBuilder conStrBuilder = new ConnectionStringBuilder(DikFileFormat.Instance.Name, file);

               string conStr = conStrBuilder.GetConnectionString();
               // Info mode is switched on only after the plain connection string has been taken.
               // conStr and infoConStr therefore differ by that setting alone.
               conStrBuilder.SetInfoMode();
               string infoConStr = conStrBuilder.GetConnectionString();

               try
               {
                  // A license failure skips the file silently. A Melrania exception is traced
                  // unless its cause is NotLicensed. Any other failure is traced, and in every
                  // case the file is skipped.
                  physical.Open(infoConStr, browseContext.CancellationToken);
                  physical.SetOwnsGeo(true);
               }
               catch (System.ComponentModel.LicenseException)
               { continue; }
               catch (BriveVik.BrinoVik.MMelraniaException ex)
               {
                  if (ex.Cause != BriveVik.BrinoVik.MMelraniaException.NotLicensed)
                     BriveVik.Common.Logging.TraceHelper.TraceError(ex);
                  continue;
               }
               catch (Exception ex)
               {
                  BriveVik.Common.Logging.TraceHelper.TraceError(ex);
                  continue;
               }

               String strFileNameWithoutExtension = Path.GetFileNameWithoutExtension(file).ToUpperInvariant();
               // Tiers are numbered from 1 up to and including the count.
               for (ushort ebene = 1; ebene <= physical.Geographie.GetAreaEbenenCount(); ebene++)
               {
                  physical.SetFinestTier(ebene);

                  var description = physical.GetBrowseResult();

                  var addBr = new List<BrowseResult>();
                  foreach (MelraniaPhysicalLayer lpl in physical.PhysicalLayers)
                  {
                     var brPhys = physical.GetBrowseResultForLayer(lpl);
                     // Each layer result takes the tier's content id and its description, so the
                     // handler can group layers under their tier.
                     brPhys.contentId = description.contentId;
                     brPhys.contentIdDescription = description.contentIdDescription;
                     addBr.Add(brPhys);
                  }
                  browseContext.BrowseResultHandler?.Invoke(null, description, addBr);
               }

               physical.Dispose();
            }
            catch (Exception ex)
            {
               BriveVik.Common.Logging.TraceHelper.TraceError(ex);
            }
         }
         return Task.CompletedTask;
      }
   }
}
