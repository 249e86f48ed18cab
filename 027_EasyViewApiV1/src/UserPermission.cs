namespace EasyView.Api.V1 // %VERSION%
{
    /// <summary>
    /// Upload right of a user as the server sends it in <see cref="UserPermissionModel.UserPermission"/>.
    /// Zero means the user may not publish anything at all.
    /// </summary>
    public enum UserPermission
    {
        UploadNotAllowedComplete = 0,
    }
}
