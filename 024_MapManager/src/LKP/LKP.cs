/*
 * Unpacks an LKP package stream into a target folder and keeps a record of what it installed.
 * GetInfo reads and checks the package header from the current stream position. CopyFilesAsync
 * then reads file entries one after another from wherever the stream stands: a fixed-size
 * FILEHEADER followed by FileSize bytes of compressed data, inflated below the target path. An
 * entry that fails is logged and collected, and the loop moves on to the next one. The relative
 * paths of files that were copied or were already current go into a collection that WriteLmFile
 * saves as an id.lm list, which ReadLmFile and DeleteLmFile later find by the same id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using BriveVik.Common.IO;
using BriveVik.Common.Logging;
using MapManager.Model;

namespace MapManager.LKP
{
	class LKP
	{
		#region Static Methods
		/// <summary>read the header data</summary>
		public static PAKETHEADER GetInfo(string guid, Stream inputStream)
		{
			// The header is read as raw bytes of exactly the marshalled struct size; a shorter
			// read means the stream ends inside the header.
			int headerSize = Marshal.SizeOf(typeof(PAKETHEADER));
			byte[] bufHeader = new byte[headerSize];

			if (inputStream.Read(bufHeader, 0, headerSize) != headerSize)
			{
				throw new LKPException("File corrupted");
			}

			// Pinning keeps the buffer at a fixed address while PtrToStructure copies from it; the
			// finally frees the handle also when a check below throws.
			GCHandle h = GCHandle.Alloc(bufHeader, GCHandleType.Pinned);

			try
			{
				IntPtr ptrHeader = h.AddrOfPinnedObject();
				PAKETHEADER header = Marshal.PtrToStructure<PAKETHEADER>(ptrHeader);
				if (header.Ident != "LKP")
				{
					throw new LKPException("Invalid file header");
				}
				if (header.Version != 2)
				{
					throw new LKPException("Invalid file version");
				}
				// The guid in the header must equal the id the caller passes, so a package whose
				// header names another id is refused.
				if (header.Guid != guid)
				{
					throw new LKPException("ID missmatch");
				}
				// On success the stream stays positioned just past the header bytes.
				return header;
			}
			finally
			{
				h.Free();
			}
		}

		/// <summary>copy the files from input to target stream</summary>
		public async static Task CopyFilesAsync(string targetPath, FileStream inputStream, IProgress<ProgressEntry> progress, ICollection<Exception> exceptions, ICollection<string> files, CancellationToken cancelToken)
		{
			var szHeader = Marshal.SizeOf(typeof(FILEHEADER));
			var bufHeader = new byte[szHeader];
			var buf = new byte[4096];
			int cb;
			// Progress is the share of the input already read: at Position 512 of Length 2048 it
			// reports (int)(0.25 * 100) = 25.
			progress.Report(new ProgressEntry { Value = (int)((double)inputStream.Position / (double)inputStream.Length * 100.0) });
			// Each pass reads one entry header; a read shorter than the header size, including 0
			// at end of stream, ends the loop without an error. Cancellation is checked only
			// between entries, so a file being inflated is finished first.
			while ((cb = await inputStream.ReadAsync(bufHeader, 0, szHeader)) == szHeader)
			{
				if (cancelToken.IsCancellationRequested)
				{
					return;
				}
				FILEHEADER header;
				GCHandle h = GCHandle.Alloc(bufHeader, GCHandleType.Pinned);
				try
				{
					IntPtr ptrHeader = h.AddrOfPinnedObject();
					header = Marshal.PtrToStructure<FILEHEADER>(ptrHeader);
					if (header.Ident != "FILE")
					{
						throw new LKPException("Invalid file header");
					}
				}
				finally
				{
					h.Free();
				}
				// TargetFolder and Filename come from the package and are joined below targetPath;
				// IsInsideFolder then refuses any result that resolves outside it, such as one
				// using .. segments.
				var targetFileName = Path.Combine(targetPath, header.TargetFolder);
				var fn = Path.Combine(targetFileName, header.Filename);
				progress.Report(new ProgressEntry { Status = string.Format(Properties.Resources.ProgressStatusCopy, header.Filename) });
				// The position right after the entry header marks the start of the compressed
				// data, used to jump to the next entry if this one fails.
				var currentPosition = inputStream.Position;
				try
				{
					if (!IsInsideFolder(targetPath, fn))
					{
						throw new LKPException("Invalid file path");
					}
					DateTime dtMod = DateTime.FromFileTimeUtc(header.ModifiedDate);
					DateTime dtCreate = DateTime.FromFileTimeUtc(header.CreateDate);
					// An existing file whose last write time equals the stored one counts as
					// already installed: its data is skipped and it is still recorded in files.
					if (File.Exists(fn))
					{
						FileInfo fi = new FileInfo(fn);
						fi.Refresh();
						if (fi.LastWriteTimeUtc == dtMod)
						{
							inputStream.Position += header.FileSize;
							files.Add(Path.Combine(header.TargetFolder, header.Filename));
							continue;
						}
					}
					Directory.CreateDirectory(targetFileName);

					// read two bogus bytes (because of MS implementation)
					int count;
					using (var outputStream = File.Create(fn))
					{
						// PartialStream is given this entry's FileSize as its length; the
						// DeflateStream is opened with leaveOpen, so disposing it does not close
						// the wrapped stream.
						var partialStream = new PartialStream(inputStream, header.FileSize);
						partialStream.Read(buf, 0, 2);
						using (DeflateStream zSt = new DeflateStream(partialStream, CompressionMode.Decompress, true))
						{
							while ((count = await zSt.ReadAsync(buf, 0, 4096)) > 0)
							{
								await outputStream.WriteAsync(buf, 0, count);
								progress.Report(new ProgressEntry { Value = (int)((double)inputStream.Position / (double)inputStream.Length * 100.0) });
							}
						}
					}
					// Setting the stored last write time is what lets the time check above skip
					// this file on a later run.
					File.SetCreationTimeUtc(fn, dtCreate);
					File.SetLastWriteTimeUtc(fn, dtMod);

					files.Add(Path.Combine(header.TargetFolder, header.Filename));
				}
				catch (Exception ex)
				{
					TraceHelper.TraceAndReportError("LKP.CopyFile", ex);
					exceptions.Add(ex);
					try
					{
						// try to re-position at the end of the current file entry
						inputStream.Position = currentPosition + header.FileSize;
					}
					catch (Exception ex2)
					{
						exceptions.Add(ex2);
					}
					continue;
				}
			}
		}

		/// <summary>
		/// Resolves both paths to absolute form and compares the prefix case-insensitively. The
		/// trailing separator keeps C:\Maps2\a from passing for root C:\Maps; an empty basePath
		/// means the current directory.
		/// </summary>
		private static bool IsInsideFolder(string basePath, string path)
		{
			var root = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath);
			if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				root += Path.DirectorySeparatorChar;
			}
			var full = Path.GetFullPath(path);
			return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Saves the relative paths as XML in targetPath\id.lm, replacing any earlier list; errors
		/// are only traced, so the caller is not told when saving fails.
		/// </summary>
		public static void WriteLmFile(string targetPath, string id, ICollection<string> files)
		{
			try
			{
				using (var f = File.CreateText(Path.Combine(targetPath, id + ".lm")))
				{
					var fl = new FileList { Files = files };
					fl.Save(f);
				}
			}
			catch (Exception ex)
			{
				TraceHelper.TraceAndReportError(nameof(WriteLmFile), ex);
			}
		}

		/// <summary>
		/// Returns null when the file is missing, unless throwOnNotFound is set; File.OpenRead then
		/// throws FileNotFoundException. clearReadonly removes the read-only attribute from the .lm
		/// file and the files it lists, so that they can be deleted.
		/// </summary>
		public static FileList ReadLmFile(string targetPath, string id, bool throwOnNotFound = false, bool clearReadonly = false)
		{
			string fn = Path.Combine(targetPath, id + ".lm");
			if (File.Exists(fn) || throwOnNotFound)
			{
				FileList fileList = FileList.LoadFromFile(fn);
				if (clearReadonly)
				{
					ClearReadonly(fn);
					foreach (string file in fileList.Files)
					{
						// Listed paths are relative to targetPath, so they are joined with it
						// before their attribute is changed.
						ClearReadonly(Path.Combine(targetPath, file));
					}
				}
				return fileList;
			}
			return null;
		}

		/// <summary>
		/// A file that is missing or whose attributes can't be changed is left as it is; deleting it
		/// then reports the error.
		/// </summary>
		private static void ClearReadonly(string filename)
		{
			try
			{
				if (File.Exists(filename))
				{
					FileAttributes attributes = File.GetAttributes(filename);
					// Only the ReadOnly bit is cleared; all other attributes are kept.
					if ((attributes & FileAttributes.ReadOnly) != 0)
					{
						File.SetAttributes(filename, attributes & ~FileAttributes.ReadOnly);
					}
				}
			}
			catch (Exception ex)
			{
				TraceHelper.TraceInformation(ex);
			}
		}

		/// <summary>
		/// Removes only the .lm list itself, not the files it names; a missing list is not an
		/// error.
		/// </summary>
		public static void DeleteLmFile(string targetPath, string id)
		{
			string fn = Path.Combine(targetPath, id + ".lm");
			if (File.Exists(fn))
			{
				File.Delete(fn);
			}
		}
		#endregion
	}

	/// <summary>
	/// Raised for a short header, a wrong ident, version or guid, a bad entry header and a path
	/// outside the target.
	/// </summary>
	class LKPException : Exception
	{
		public LKPException(string message)
			: base(message)
		{
		}
	}
}
