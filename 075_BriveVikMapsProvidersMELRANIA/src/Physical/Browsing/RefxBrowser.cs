using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.MELRANIA.Physical.Refx;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Browsing
{
   internal class RefxBrowser : BaseBrowser
   {
      /// <summary>
      /// Browses *.refx files by reading only their info header rather than opening the map.
      /// </summary>
      private static Task _BrowseAsync(string path, IBrowseContext browseContext)
      {
         var files = Directory.GetFiles(path, "*.refx");
         var fileList = new List<string>();
         fileList.AddRange(files);
         foreach (var file in fileList)
         {
            try
            {
               RefxPhysicalMap physical = new RefxPhysicalMap();
               physical.OriginalFileName = file;

               ConnectionStringBuilder conStrBuilder = new ConnectionStringBuilder(RefxFileFormat.Instance.Name, file);

               string conStr = conStrBuilder.GetConnectionString();
               conStrBuilder.SetInfoMode();
               string infoConStr = conStrBuilder.GetConnectionString();

               Refx.RefxInfo? refxInfo = null;
               try
               {
                  refxInfo = physical.GetInfo(infoConStr);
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
               // Tier numbers start at 1 and stop before LayerCount.
               for (ushort ebene = 1; ebene < refxInfo.Value.LayerCount; ebene++)
               {
                  physical.SetFinestTier(ebene);

                  var description = physical.GetBrowseResult();

                  var addBr = new List<BrowseResult>();
                  // Layer infos run in the reverse order of tier numbers. With a LayerCount of 4,
                  // tier 1 reads index 3 and tier 3 reads index 1.
                  RefxLayerInfo layer = refxInfo.Value.LayerInfos[(Int32)refxInfo.Value.LayerCount - ebene];
                  BrowseResult refxBrowseResult = new BrowseResult();
                  refxBrowseResult.provider = "MELRANIA";
                  // The layer result uses the full connection string, not the info-mode one, with
                  // Layer set to the tier number.
                  refxBrowseResult.connectionString = ConnectionStringBuilder.ReplaceSetting(conStr, "Layer", ebene.ToString());
                  refxBrowseResult.description = layer.PlurName;
                  refxBrowseResult.filename = description.filename;
                  refxBrowseResult.type = BrowseResultType.EBENE;
                  refxBrowseResult.image = BrowseResultImageTypes.EBENE;
                  addBr.Add(refxBrowseResult);
                  // The handler receives exactly one layer result per tier.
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

      public override async Task BrowseAsync(string path, IBrowseContext browseContext)
      {
         await _BrowseAsync(path, browseContext);
      }
   }
}
