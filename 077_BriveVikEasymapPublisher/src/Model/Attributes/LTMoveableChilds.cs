using System;

namespace BriveVik.Easymap.Publisher.Model.Attributes
{
    /// <summary>
    /// Marks a tree model that the user may move up and down among the children of its parent
    /// (context menu and move buttons of frmPage_03_Treeview).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class LTMoveableChilds : Attribute
    {
    }
}
