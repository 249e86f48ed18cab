namespace EasyView.Api.V1 // %VERSION%
{
    /// <summary>
    /// Level of a user within the customer's account, compared with
    /// <see cref="UserPermissionModel.UserPermission"/>: only a group administrator manages the
    /// users of a group and the workbooks of a category.
    /// </summary>
    public enum LifeLevel
    {
        GroupAdmin = 2,
    }
}
