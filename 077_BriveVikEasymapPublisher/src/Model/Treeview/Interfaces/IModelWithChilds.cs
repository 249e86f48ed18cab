/*
 * IParentModel gives a settable parent; IModelWithChilds adds enumeration of untyped children and
 * adding them at the end or at a given index.
 */
using System.Collections.Generic;

namespace BriveVik.Easymap.Publisher.Model.Treeview.Interfaces
{
    public interface IParentModel
    {
        IModelWithChilds Parent
        { get; set; }
    }

    public interface IModelWithChilds : IParentModel
    {
        void AddChild(object value);
        void AddChild(object value, int index);

        IEnumerable<object> Childs { get; }
    }
}
