/*
 * Grid binder subclass with no members of its own; it declares the same BindFrom and BindTo bound
 * properties and inherits all binding, toolbar and XML behaviour from GridControlDataBinder.
 */
using System.Windows.Forms;
using BriveVik.Common.Hierarchy;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.UI;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Undo;

namespace BriveVik.Easymap.App.DataBinding
{
    [BoundProperty("BindFrom", BindingType.normal)]
    [BoundProperty("BindTo", BindingType.forceDeletion)]
    public class ViewGridControlBinder : GridControlDataBinder
    {
        public ViewGridControlBinder() : base()
        {

        }
    }
}
