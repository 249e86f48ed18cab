namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.JSONStyle
{
}
