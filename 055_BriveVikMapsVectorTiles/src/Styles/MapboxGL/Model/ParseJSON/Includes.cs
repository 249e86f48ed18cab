/*
 * Delegates that extract a value from an input, untyped or as T, using tile parsing parameters.
 */
namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON
{
    public delegate object ExtractFrom(ParsingTileParameters parameters, object input);
    public delegate T ExtractFrom<T>(ParsingTileParameters parameters, object input);
}
