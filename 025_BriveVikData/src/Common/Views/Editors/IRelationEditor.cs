/*
 * Holds editor state for a Relation: the host, the relation, its UITypeDescriptor and a New flag,
 * all settable.
 */
using BriveVik.Common.UIElements;

namespace BriveVik.Data.Common.Views.Editors
{
    public interface IRelationEditor
    {
        IViewEditorHost Host { get; set; }
        Relation Relation { get; set; }
        UITypeDescriptor Descriptor { get; set; }
        bool New { get; set; }
    }
}
