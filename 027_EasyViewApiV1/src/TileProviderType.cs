namespace EasyView.Api.V1 // %VERSION%
{
    /// <summary>
    /// Kind of a tile provider the server offers (<see cref="TileProviderModel.Type"/>).
    /// The client reads no particular value; the one member is there because XmlSerializer
    /// (the workbook info, Management.GetWorkbookInfoModel) takes no enum without members.
    /// </summary>
    public enum TileProviderType
    {
        Default,
    }
}
