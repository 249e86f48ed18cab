namespace EasyView.Api.V1 // %VERSION%
{
    /// <summary>
    /// Kind of a tile provider the server offers (<see cref="TileProviderModel.Type"/>).
    /// The client reads no particular value.
    /// </summary>
    public enum TileProviderType
    {
    }
}
