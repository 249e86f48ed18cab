/*
 * Reads and writes distance matrices in a binary format, gzip-compressed when the file name ends
 * in .dmxz. The layout is a version number, a JSON header, the coordinate count and the stored
 * metric count, then from version 2 on the storage type, matrix storage and premultiplier. After
 * that come the coordinates, each as Lon followed by Lat, and then the metric values. Loading
 * accepts any version up to the current one, applies an optional coordinate transformation and
 * initializes a new DistanceMatrix; header-only reading stops after the JSON.
 */
using BriveVik.Maps.DistanceMatrix.Model;
using Newtonsoft.Json;
using System;
using System.IO;
using System.IO.Compression;

namespace BriveVik.Maps.DistanceMatrix
{
	public static class DistanceMatrixSerializer
	{
		private static int CurrentVersion { get; set; } = 2;


		public static DistanceMatrix LoadFromFile(String fileName)
		{
			return LoadFromFile(fileName, null);
		}

		public static DistanceMatrix LoadFromFile(String fileName, CoordinateTransformation ct)
		{
			if (!File.Exists(fileName))
				throw new FileNotFoundException(fileName);

			using (var fs = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				Stream readStream = fs;
				// The extension comparison is exact and case-sensitive, so a name ending in
				// ".DMXZ" is read uncompressed.
				if (Path.GetExtension(fileName) == ".dmxz")
				{
					readStream = new GZipStream(fs, CompressionMode.Decompress);
				}

				using (var br = new BinaryReader(readStream))
				{
					var version = br.ReadInt32();
					if (version > CurrentVersion)
						throw new NotSupportedException(String.Format("Gefundene Formatversion: {0}. Kann keine neuere Version als {1} lesen.", version, CurrentVersion));


					var beschreibungJson = br.ReadString();
					var count = br.ReadInt32();
					var metricCount = br.ReadInt32();
					MetricsStorageTypes metricStorageType = MetricsStorageTypes.Double;
					double premultiplier = 1.0;
					MatrixStorage matrixStorage = MatrixStorage.Full;
					// Version 1 files lack these fields and keep the defaults: double storage,
					// full matrix and premultiplier 1.
					if (version >= 2)
					{
						metricStorageType = (MetricsStorageTypes)br.ReadByte();
						matrixStorage = (MatrixStorage)br.ReadByte();
						premultiplier = br.ReadDouble();
					}
					Coordinate[] cs = new Coordinate[count];
					for (int i = 0; i < count; i++)
					{
						var c = new Coordinate();
						c.Lon = br.ReadDouble();
						c.Lat = br.ReadDouble();
						cs[i] = c;
					}

					// metricCount is the value SaveToFile writes from StorageLength, not the
					// coordinate count.
					MetricsArray ma = MetricsArray.Read(br, metricCount, metricStorageType, premultiplier, matrixStorage);

					var dm = new DistanceMatrix();

					// The transformation runs before Initialize, so the range and raster lookup
					// are built on the transformed coordinates.
					if (ct != null)
					{
						cs = ct(cs);
					}

					var json = TryGetJson(beschreibungJson);

					dm.Initialize(cs, ma, json);

					return dm;
				}

			}
		}

		public static DistanceMatrixHeader GetModelFromFile(String fileName)
		{
			// A missing file yields null here, whereas LoadFromFile throws.
			if (!File.Exists(fileName))
				return null;

			using (var fs = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				Stream readStream = fs;
				if (Path.GetExtension(fileName) == ".dmxz")
				{
					readStream = new GZipStream(fs, CompressionMode.Decompress);
				}

				using (var br = new BinaryReader(readStream))
				{
					var version = br.ReadInt32();
					if (version > CurrentVersion)
						throw new NotSupportedException(String.Format("Gefundene Formatversion: {0}. Kann keine neuere Version als {1} lesen.", version, CurrentVersion));

					var beschreibungJson = br.ReadString();

					var json = TryGetJson(beschreibungJson);

					return json;
				}

			}
		}

		/// <summary>
		/// Any parse failure yields a null header, and the matrix then derives its raster window
		/// from its coordinate range alone.
		/// </summary>
		private static DistanceMatrixHeader TryGetJson(String beschreibungJson)
		{
			try
			{
				var beschreibung = JsonConvert.DeserializeObject<DistanceMatrixHeader>(beschreibungJson);

				return beschreibung;
			}
			catch(Exception)
			{
				return null;
			}
		}

		public static void SaveToFile(DistanceMatrix distanceMatrix, String fileName)
		{
			var ma = ((IMetricsArrayProperty)distanceMatrix).GetMetricsArray();
			// Refuses a matrix whose metrics do not match its coordinate count, the same check
			// that Initialize enforces.
			if (ma == null || ma.Length != distanceMatrix.Coordinates.Length)
				throw new InvalidOperationException();

			var beschreibungJson = JsonConvert.SerializeObject(distanceMatrix.Informations);

			// CreateNew throws if the file exists; output is compressed only for the .dmxz
			// extension, matching the loader.
			Stream writeStream = File.Open(fileName, FileMode.CreateNew);
			if (Path.GetExtension(fileName) == ".dmxz")
			{
				writeStream = new GZipStream(writeStream, CompressionMode.Compress);
			}
			using (var bw = new BinaryWriter(writeStream))
			{
				// The field order must mirror LoadFromFile exactly, because the reader has no
				// markers to resync on.
				bw.Write(CurrentVersion);
				bw.Write(beschreibungJson);
				bw.Write(distanceMatrix.Coordinates.Length);
				bw.Write(ma.StorageLength);
				bw.Write((byte)ma.MetricsStorageType);
				bw.Write((byte)ma.MatrixStorage);
				bw.Write(ma.PreMultiplier);
				
				for (int i = 0; i < distanceMatrix.Coordinates.Length; i++)
				{
					var c = distanceMatrix.Coordinates[i];
					bw.Write(c.Lon);
					bw.Write(c.Lat);
				}
				ma.Write(bw);
			}
		}
	}
}
