using System;

namespace BriveVik.Easymap.Publisher.Model.Attributes
{
    /// <summary>
    /// Marks a model property whose value can be carried over to other tree items through the
    /// context menu of the property grid (frmPage_03_Treeview looks for it with Attributes.Matches).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class LTContextMenu : Attribute
    {
    }
}
