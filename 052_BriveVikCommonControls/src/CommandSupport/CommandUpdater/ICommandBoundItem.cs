namespace BriveVik.Common.Controls.CommandSupport.CommandUpdater
{
    /// <summary>
    /// Marks a menu or tool strip item that is bound to a Command and updated from it.
    /// </summary>
    public interface ICommandBoundItem
    {
    }
}
