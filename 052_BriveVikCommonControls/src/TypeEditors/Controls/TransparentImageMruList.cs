using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.Registry;
using System.Xml;

namespace BriveVik.Common.Controls.TypeEditors.Controls
{
	/// <summary>
	/// This class represents a simple "Most Recently Used" List.
	/// The MRU-List is available application-wide as a singleton-object.
	/// </summary>
	public class TransparentImageMruList
	{
		/// <summary>
		/// Save writes this number and Load compares it with the stored one. A stored list with any
		/// other version is discarded and rebuilt by Reset, so raise it whenever the stored format
		/// changes.
		/// </summary>
		public static int MruListSerialisationVersion = 2;
		List<TransparentImage> transparentImages = new List<TransparentImage>();
		/// <summary>
		/// Gets the amount of MRU-Items in the list.
		/// </summary>
		public int Count
		{
			get { return transparentImages.Count; }
		}
		/// <summary>
		/// Gets the MRU-Item at the specified index.
		/// </summary>
		public TransparentImage this[int n]
		{
			get { return transparentImages[n]; }
		}
		/// <summary>
		/// Gets the maximum amount of MRU-Items which are allowed to be added to the list.
		/// </summary>
		public int MaxCount = 40;

		/// <summary>
		/// This is the symbol root the stored list belongs to. It is compared case-insensitively
		/// with the current root to decide whether the list still applies.
		/// </summary>
		string LastSymbolPath;
		protected virtual string GetSearchRootPath()
		{
			return GarlaRio.CommonPaths.SymbolPath;
		}
		/// <summary>
		/// Yields the root and then its "Pin" subfolder, each only if it exists. A null, empty or
		/// missing root yields nothing, so InitDefaults leaves the list empty.
		/// </summary>
		protected virtual IEnumerable<string> GetSearchPaths(string searchRootPath)
		{
			if (string.IsNullOrEmpty(searchRootPath))
				yield break;
			if (!Directory.Exists(searchRootPath))
				yield break;

			yield return searchRootPath;
			string subPin = Path.Combine(searchRootPath, "Pin");
			if (Directory.Exists(subPin))
				yield return subPin;
		}
		/// <summary>
		/// Initial values, will later be overwritten by loading from registry
		/// </summary>
		public void InitDefaults()
		{
			LastSymbolPath = GetSearchRootPath();
			foreach (var searchPath in GetSearchPaths(LastSymbolPath))
			{
				string[] emfFiles = Directory.GetFiles(searchPath, "*.emf");
				foreach (var emfFile in emfFiles)
				{
					if (transparentImages.Count >= MaxCount)
						break;
					TransparentImage ti = new TransparentImage();
					ti.FileName = emfFile;
					ti.ColorizeMode = ColorizeMode.ColorizeToForeColorAndRemoveAlpha;
					ti.EmbedPicture = true;
					transparentImages.Add(ti);
				}
			}
		}

		public void Reset()
		{
			transparentImages.Clear();
			InitDefaults();
			Save();
		}
		/// <summary>
		/// The stored path is read only while none is known. If the symbol root has changed since,
		/// the list is rebuilt from defaults and saved.
		/// </summary>
		public void RecheckInitDefaults()
		{
			if (LastSymbolPath == null)
				LastSymbolPath = Registry.Registry.Default.ReadValue(this.GetRegistryKey(), this.GetRegistryEntrySymbolPath(), null);

			if (string.Equals(LastSymbolPath, GetSearchRootPath(), StringComparison.InvariantCultureIgnoreCase))
				return;
			Reset();
		}
		protected virtual string GetRegistryKey()
		{
			return @"TransparentImage";
		}
		protected virtual string GetRegistryEntryList()
		{
			return "MRUList";
		}
		protected virtual string GetRegistryEntryListVersion()
		{
			return "MRUListVer";
		}
		protected virtual string GetRegistryEntrySymbolPath()
		{
			return "MRUListSymbolPath";
		}
		/// <summary>
		/// Loads the MRU-List from the registry using the default registry key, registry entry and list separator string.
		/// </summary>
		public void Load()
		{
			transparentImages.Clear();

			int version = Registry.Registry.Default.ReadValue(this.GetRegistryKey(), this.GetRegistryEntryListVersion(), 0);

			string legacyData = Registry.Registry.Default.ReadValue(this.GetRegistryKey(), this.GetRegistryEntryList(), null);
			LastSymbolPath = Registry.Registry.Default.ReadValue(this.GetRegistryKey(), this.GetRegistryEntrySymbolPath(), null);
			string currentSymbolPath = GetSearchRootPath();
			// A list stored for a different symbol root is dropped, and the code falls through to
			// Reset.
			if (!string.Equals(currentSymbolPath, LastSymbolPath, StringComparison.InvariantCultureIgnoreCase))
				legacyData = null;
			
			if (legacyData != null && version == MruListSerialisationVersion)
			{
				try
				{
					// Entries are separated by ';' and fields by '¶': file name, ColorizeMode as
					// int, then an optional XmlConvert boolean for EmbedPicture that defaults to
					// true. Example: "a.emf¶3¶true;b.emf¶1".
					string[] mruListBuffer = legacyData.Split(new char[] { ';' });
					foreach (string mruItem in mruListBuffer)
					{
						if (transparentImages.Count >= MaxCount)
							break;
						string[] filenameAndColorizeMode = mruItem.Split(new char[] { '¶' });
						if (filenameAndColorizeMode.Length < 2)
							throw new InvalidOperationException();
						string filename = filenameAndColorizeMode[0];
						ColorizeMode colorizeMode = (ColorizeMode)int.Parse(filenameAndColorizeMode[1]);
						bool embedPicture = true;
						if (filenameAndColorizeMode.Length > 2)
							embedPicture = System.Xml.XmlConvert.ToBoolean(filenameAndColorizeMode[2]);

						// If the file is missing, the same file name is tried under the current
						// symbol root. Entries found in neither place are dropped without error.
						if (!File.Exists(filename))
						{
							string localName = Path.Combine(currentSymbolPath, Path.GetFileName(filename));
							if (File.Exists(localName))
								filename = localName;
						}

						if (File.Exists(filename))
						{
							TransparentImage ti = new TransparentImage();
							ti.FileName = filename;
							ti.ColorizeMode = colorizeMode;
							ti.EmbedPicture = embedPicture;
							transparentImages.Add(ti);
						}
					}
					LastSymbolPath = GetSearchRootPath();

				}
				catch (Exception)
				{
					Reset();
				}
			}
			else
			{
				Reset();
			}
		}

		/// <summary>
		/// Saves the MRU-List to the registry using the default registry key, registry entry and list separator string.
		/// </summary>
		public void Save()
		{
			// An empty list leaves the registry untouched, including the version and the stored
			// symbol path.
			if (transparentImages.Count == 0)
				return;

			// create string
			StringBuilder sb = new StringBuilder();
			foreach (TransparentImage ti in transparentImages)
			{
				if (sb.Length > 0)
					sb.Append(";");
				
				sb.Append(ti.FileName);
				sb.Append("¶");
				sb.Append((int)ti.ColorizeMode);
				sb.Append("¶");
				sb.Append(System.Xml.XmlConvert.ToString(ti.EmbedPicture));
			}

			// save string
			Registry.Registry.Default.WriteValue(this.GetRegistryKey(), this.GetRegistryEntryListVersion(), MruListSerialisationVersion);
			// Version, list and root path are written together because Load checks all three.
			Registry.Registry.Default.WriteValue(this.GetRegistryKey(), this.GetRegistryEntryList(), sb.ToString());
			Registry.Registry.Default.WriteValue(this.GetRegistryKey(), this.GetRegistryEntrySymbolPath(), this.GetSearchRootPath());
		}

		/// <summary>
		/// Inserts an object to the top of the MRU-List.
		/// </summary>
		public void Add(TransparentImage ti)
		{
			// Newest entries go first. Past MaxCount the last entry is dropped, so with 40 the
			// list holds at most 40 after Add. Duplicates are kept.
			transparentImages.Insert(0, ti);
			if (transparentImages.Count > MaxCount)
				transparentImages.RemoveAt(MaxCount);
		}

		// Singleton pattern
		static TransparentImageMruList _Instance;
		/// <summary>
		/// Gets the one and only TransparentImageMruList-object available application-wide.
		/// </summary>
		public static TransparentImageMruList Instance
		{
			get
			{
				if (_Instance != null)
				{
					// Every access to an existing instance rechecks the symbol root, which may
					// Reset and Save.
					_Instance.RecheckInitDefaults();
					return _Instance;
				}

				_Instance = new TransparentImageMruList();

				_Instance.Load();

				return _Instance;
			}

		}

	}
}
