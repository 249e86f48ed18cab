using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Maps.Providers.Browsing;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Browsing
{
   internal class DmpBrowser : BaseBrowser
   {
      public override async Task BrowseAsync(string path, IBrowseContext browseContext)
      {
         await _BrowseAsync(path, browseContext);
      }

      /// <summary>
      /// This is the same scan for *.dmp files, except that customer-project files are skipped
      /// before anything is opened.
      /// </summary>
      private static Task _BrowseAsync(string path, IBrowseContext browseContext)
      {
         var files = Directory.GetFiles(path, "*.dmp");
         var fileList = new List<string>();
         fileList.AddRange(files);
         foreach (var file in fileList)
         {
            // errorOccured is not read here. A file whose metadata cannot be read counts as not
            // being a customer project and is browsed.
            if (!CheckKundenprojekt(file, out var errorOccured))
            {
               try
               {
                  DmpPhysicalMap physical = new DmpPhysicalMap();
                  physical.OriginalFileName = file;

                  ConnectionStringBuilder conStrBuilder = new ConnectionStringBuilder(DmpFileFormat.Instance.Name, file);
                  // Points the open at the "Geographie (Distrikte)" stream inside the file.
                  ArgumentParser.Set(conStrBuilder.AdditionalSettings, "Stream", "Geographie (Distrikte)");

                  string conStr = conStrBuilder.GetConnectionString();
                  conStrBuilder.SetInfoMode();
                  string infoConStr = conStrBuilder.GetConnectionString();

                  try
                  {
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
                  for (ushort ebene = 1; ebene < physical.Geographie.GetAreaEbenenCount(); ebene++)
                  {
                     physical.SetFinestTier(ebene);

                     var description = physical.GetBrowseResult();

                     var addBr = new List<BrowseResult>();
                     foreach (MelraniaPhysicalLayer lpl in physical.PhysicalLayers)
                     {
                        var brPhys = physical.GetBrowseResultForLayer(lpl);
                        brPhys.contentId = description.contentId;
                        brPhys.contentIdDescription = description.contentIdDescription;
                        addBr.Add(brPhys);
                     }
                     browseContext.BrowseResultHandler?.Invoke(null, description, addBr);
                  }

                  physical.Dispose();
               }
               catch(Exception ex)
               {
                  TraceHelper.TraceError(ex);
               }
            }
         }
         return Task.CompletedTask;
      }

      /// <summary>
      /// Returns true only when the "Metadaten" stream holds a Metadaten/Kundenprojekt element
      /// whose value parses as Int16 and is above zero. For example, "1" gives true and "0" gives
      /// false. errorOccured stays true unless that value was parsed. A missing stream, a missing
      /// element or a failed parse all return false.
      /// </summary>
      private static bool CheckKundenprojekt(String sDmp, out Boolean errorOccured)
      {
         errorOccured = true;
         Stream? stream = null;
         Boolean b = false;
         try
         {
            stream = OpenDmpStream(sDmp, "Metadaten");
            if (stream == null) return false;

            XmlDocument document = new XmlDocument();
            document.Load(stream);

            var xmlKundenprojekt = document.SelectSingleNode("Metadaten/Kundenprojekt");
            if (xmlKundenprojekt == null) return false;

            Int16 i = XmlConvert.ToInt16(xmlKundenprojekt.InnerText);
            errorOccured = false;
            b = i > 0;
         }
         catch (Exception)
         {
            return false;
         }
         finally
         {
            // Runs on every path, including the early returns, so the stream is always released.
            if (stream != null)
            { stream.Dispose(); stream = null; }
         }
         return b;
      }

      /// <summary>
      /// Reaches the DMP data provider by reflection at run time, so this file needs no
      /// compile-time reference to it. Returns null when the type cannot be loaded or has no public
      /// static OpenStream taking two parameters. The first matching method is invoked, and a
      /// result that is not a Stream becomes null.
      /// </summary>
      private static Stream? OpenDmpStream(String filename, String streamName)
      {
         Type? providerClassType = Type.GetType("BriveVik.Data.Providers.DMPDataProvider.DMPDataProvider,BriveVik.Data.Providers");
         if (providerClassType == null) return null;

         foreach (var method in providerClassType.GetMethods(BindingFlags.Static | BindingFlags.Public))
         {
            if (method.Name != "OpenStream" || method.GetParameters().Length != 2) continue;

            return method.Invoke(null, new Object[] { filename, streamName }) as Stream;
         }
         return null;
      }
   }
}
