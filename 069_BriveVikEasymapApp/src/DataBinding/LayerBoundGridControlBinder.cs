/*
 * Grid binder subclass with no members of its own; it declares the same bound properties, so this
 * type binds exactly like GridControlDataBinder.
 */
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Logging;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc.Attributes;

namespace BriveVik.Easymap.App.DataBinding
{
    [BoundProperty("BindFrom", BindingType.normal)]
    [BoundProperty("BindTo", BindingType.forceDeletion)]
    public class LayerBoundGridControlBinder : GridControlDataBinder
    {

        public LayerBoundGridControlBinder() : base()
        {

        }
    }
}
