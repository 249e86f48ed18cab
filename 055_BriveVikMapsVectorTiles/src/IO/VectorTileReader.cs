/*
 * Loads a vector tile from a file path or a stream. The path overload opens the file with retries
 * and treats an empty file as no tile. The stream overload parses the layers with VectorTileParser
 * and reverses their order. It then gives each layer unique feature ids through TileIDHelper and
 * wraps them in a VectorTile. The extension methods only forward to these two overloads.
 */
using System;
using System.IO;
using System.Linq;

using BriveVik.Common.Logging;
using BriveVik.Maps.Providers.OgcApi.Tiles.ImageSources;
using BriveVik.Maps.Providers.OgcApi.Tiles.VectorTiles;
using BriveVik.Maps.VectorTiles.IO.Model;
using BriveVik.Maps.VectorTiles.IO.Pbf;
using BriveVik.Maps.VectorTiles.IO.Pbf.Helper;


namespace BriveVik.Maps.VectorTiles.IO
{
    public static class VectorTileReader
    {
        /// <summary>
        /// Reads a specified Map Vector Tile
        /// </summary>
        public static IVectorTile Read(string filename)
        {
            // Allows five attempts in all: the counter drops before each try, so after the fifth
            // failure it is 0 and the error is reported; retries follow each other with no delay.
            var retryCount = 5;
            while (true)
            {
                try
                {
                    retryCount--;
                    // The sharing flags let other readers open the file and let it be deleted
                    // while it is being read.
                    using (var fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Delete))
                    {
                        if (fs.Length == 0) //Possible if the file is generated via the MBTiles Editor
                        {
                            return null;
                        }
                        else
                        {
                            // Parsing happens inside the try, so an IOException raised by the
                            // parser is retried as well, and any other exception ends in null.
                            return Read(fs);
                        }
                    }
                }
                catch (IOException ioEx)
                {
                    if (retryCount > 0)
                        continue;
                    TraceHelper.TraceAndReportError(ioEx);
                    break;
                }
                catch (Exception ex)
                {
                    TraceHelper.TraceAndReportError(ex);
                    break;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads a specified Map Vector Tile
        /// </summary>
        public static IVectorTile Read(Stream stream)
        {
            // The parsed layers are reversed, so the tile lists them in the opposite order to the
            // one the parser returned them.
            var layers = Enumerable.Reverse(Pbf.VectorTileParser.Parse(stream)).ToList();
            foreach (var layer in layers)
            {
                TileIDHelper.AssignUniqueFeatureIds(layer);
            }
            return new VectorTile(layers);
        }
    }

    public static class VectorTileReaderExtensions
    {
        public static IVectorTile CreateTile(this FileTileSource fileTileSource)
        {
            return CreateTile(fileTileSource.Filename);
        }

        public static IVectorTile CreateTile(string filename)
        {
            return VectorTileReader.Read(filename);
        }

        public static IVectorTile CreateTile(Stream stream)
        {
            return VectorTileReader.Read(stream);
        }
    }
}
