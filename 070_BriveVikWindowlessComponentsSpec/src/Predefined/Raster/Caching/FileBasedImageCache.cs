/*
 * Keeps map tile images as files under the system temp folder, in a subfolder named by a CRC32
 * checksum of the tile URL template. SetUrlTemplate must be called first; until then, and again
 * after Clear, the base path is null, so GetImage returns null. Writes and reads retry on I/O
 * errors up to four times. Files whose last write time is more than 90 days old count as missing.
 * The root folder is registered with FileCopyManager for cleanup with the same 90-day span.
 */
using System;
using System.IO;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster.Caching
{
	using BriveVik.Drawing;

	using BriveVik.Common.IO;

	using BriveVik.Common.Logging;

	using BriveVik.WindowlessComponents.Special.Properties;
	using TraceHelper = BriveVik.Common.Logging.TraceHelper;

	class FileBasedImageCache : IImageCache
	{
		private static string DefaultFileExtension = "png";

		/// <summary>
		/// Builds "&lt;temp&gt;/TileCache/&lt;folder&gt;" and creates it if absent; a blank folder
		/// name becomes "unknown".
		/// </summary>
		static string GetBasePath(string folder)
		{
		    if (string.IsNullOrWhiteSpace(folder))
		        folder = "unknown";

		    var rootPath = Path.Combine(Path.GetTempPath(), "TileCache");
            var path = Path.Combine(rootPath, folder);
            
			if (!Directory.Exists(path))
				Directory.CreateDirectory(path);

			// The TileCache root is registered, not the subfolder, so cleanup covers the caches of
			// all templates.
			FileCopyManager.AddDirectoryToCleanup(rootPath, _ValidTil);
			return path;
		}


		public FileBasedImageCache()
		{
			FileExtension = DefaultFileExtension;
			MaxCacheSize = 20000;
		}

		/// <summary>
		/// Zoom 3, column 5, row 2 give "3_5_2.png" with the default extension.
		/// </summary>
		public string GetImageUniqueId(int zoomlevel, int col, int row)
		{
			var id = string.Format("{0}_{1}_{2}.{3}", zoomlevel, col, row, FileExtension);

			return id;
		}

		public string GetimageFullPath(string id)
		{
			if (string.IsNullOrEmpty(BasePath))
				return null;

			return Path.Combine(BasePath, id);
		}
		/// <summary>
		/// Shared by the freshness check in GetImage and the cleanup registration in GetBasePath.
		/// </summary>
		static TimeSpan _ValidTil = TimeSpan.FromDays(90);
		string UrlTemplate {get; set;}
		string BasePath { get; set; }
		private string FileExtension { get; set; }
		public int MaxCacheSize { get; set; } // dh es gibt überhaupt KEINE Limits

		/// <summary>
		/// Only forgets the paths; files already written stay on disk, and the next SetUrlTemplate
		/// call is accepted again.
		/// </summary>
		public void Clear()
		{
			BasePath = null;// liegt im temp, systembereinigung wird es hinbekommen
			UrlTemplate = null;
		}

		public void AddImage(String key, string id, byte[] imgBytes)
		{
			var fileName = GetimageFullPath(id);

			// A null or empty payload deletes any existing file for this id instead of writing.
			if (imgBytes == null || imgBytes.Length == 0)
			{
				File.Delete(fileName);
				return;
			}

			// Each I/O failure increments attempt and loops while it is below 4, so at most four
			// writes are made. A missing directory is recreated before the retry, and any other
			// exception is traced and ends the loop.
			var attempt = 0;
			while (true)
			{
				try
				{
					File.WriteAllBytes(fileName, imgBytes);
				}
				catch(DirectoryNotFoundException)
				{
					try
					{
						Directory.CreateDirectory(Path.GetDirectoryName(fileName));
					}
					catch
					{
					}

					attempt++;
					if (attempt < 4)
						continue; // gewähre ggA noch einen letzten Versuch
				}
				catch (IOException)
				{
					attempt++;
					if (attempt < 4)
						continue; // gewähre ggA noch einen letzten Versuch
				}
				catch(Exception ex)
				{
					TraceHelper.TraceError("FileBasedImageCache.AddImage", ex, true);
				}
				break;
			}
		}

		// Achtung: Image ist nur verlässlich für Lesezugriffe!

		static IImage LoadImageNoFileLock(string filename, IDrawingFactory fact)
		{
			// Sharing Read and Delete lets other readers open the file and lets it be deleted
			// while the image is being loaded.
			using (var fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Delete))
			{
				// A zero-length file yields the built-in ImageNotFound image rather than null.
				if (fs.Length == 0)
					return BriveVik.Maps.Providers.OgcApi.Properties.MetafileResources.ImageNotFound;
				var img = fact.CreateImage(fs);
				return img;
			}
		}



		public IImage GetImage(string id, IDrawingFactory fact)
		{
			var filename = GetimageFullPath(id);
			if (string.IsNullOrEmpty(filename))
				return null;
			
			if (!File.Exists(filename))
				return null;

			var attempt = 0;
			while (true)
			{
				try
				{
					var fileTime = File.GetLastWriteTime(filename);
					var delta = DateTime.Now - fileTime;
					// A file last written more than 90 days ago is treated as a miss and returns
					// null.
					if (delta > _ValidTil)
					{
						return null;
					}

					var bm = LoadImageNoFileLock(filename, fact);
					return bm;
				}
				catch (IOException)
				{
					attempt++;
					if (attempt < 4)
						continue; // gewähre ggA noch einen letzten Versuch
					WindowlessComponentTrace.TraceError("FileBasedImageCache: Error loading File: " + filename);
				}
				catch
				{
					WindowlessComponentTrace.TraceError("FileBasedImageCache: Error loading File: " + filename);
				}
				break;
			}
			return null;

		}

		/// <summary>
		/// Only the first non-empty template takes effect; later calls are ignored until Clear
		/// resets UrlTemplate.
		/// </summary>
		public void SetUrlTemplate(string template)
		{
			if (!string.IsNullOrEmpty(UrlTemplate))
			{
				// gleichen Sets kein Clear duchführen, Bemühen ist ja schon aufwendig genug und wenn es im SessionMode ist, dann wär das eh falsch
				return;
			}
			UrlTemplate = template;
			// Templates with the same checksum share one folder, so the same service reuses its
			// tiles across sessions.
			BasePath = GetBasePath(!string.IsNullOrWhiteSpace(template) ? CRC32.ComputeChecksumString(template) : null);
		}
	}
}
