/*
 * Reads a JSON file and deserializes it into T using camelCase property names; a null or empty
 * filename or a zero-length file yields default(T) instead of an error.
 */
using BriveVik.Common.Logging;
using System;
using System.IO;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace BriveVik.Maps.Providers.MapApi.PhysicalMap.Internal;

internal class JsonSerializerHelper
{
    public static async Task<T?> DeserializeFromFileAsync<T>(string? filename)
    {
        if (string.IsNullOrEmpty(filename))
            return default(T);

        // File.OpenRead throws if the file cannot be opened; the stream is disposed only after the
        // awaited deserialization finishes.
        using (FileStream fs = File.OpenRead(filename))
        {
            if (fs.Length == 0)
                return default(T);

            JsonSerializerOptions opt = new JsonSerializerOptions();
            opt.PropertyNamingPolicy = JsonNamingPolicy.CamelCase;
            return await JsonSerializer.DeserializeAsync<T>(fs, opt, default(CancellationToken)).ConfigureAwait(false);
        }
    }
}
