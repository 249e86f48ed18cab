/*
 * A data-serving component that ties together its data source components, its root view item and
 * an editor host that it creates.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common.Views.Editors;
using System.Collections.Generic;

namespace BriveVik.Data.Common.Views
{
    public interface IView : IDataSourceSource, ILTComponent
    {
        IEnumerable<ILTComponent> DataSources { get; set; }
        IViewItem ViewItem { get; set; }
        IViewEditorHost CreateViewEditorHost();
        void Reset();

        /// <summary>
        /// BeginEdit and EndEdit bracket an edit, and EndEdit takes a reset flag.
        /// </summary>
        void BeginEdit();
        void EndEdit(bool reset);
    }
}
