/*
 * Contract for a table model that keeps separate column lists for filter, search and data view,
 * plus column order and alignment. TableName, FilterDefaultDataViewExpression and DataViewEnabled
 * are read-only, so implementations supply them; the other properties are settable. The attribute
 * section gives several properties a ShouldSerialize check and a Show integer.
 */
using EasyView.WorkbookInfo;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.Publisher.Model.Treeview;
using BriveVik.Easymap.Publisher.Model.Treeview.DataColumns;
using System.Collections.Generic;


namespace BriveVik.Easymap.Publisher.Model.Treeview.Interfaces
{
    public interface IDataColumnTable
    {
        #region Properties

        ILTComponent TableMaster { get; set; }
        string EditTableColumns { get; set; }
        string TableCaption { get; set; }
        string TableName { get; }
        bool FilterEnabled { get; set; }
        string FilterDefaultDataViewExpression { get; }
        bool SearchEnabled { get; set; }
        bool DataViewEnabled { get; }
        DataViewActionEnum DataViewAction { get; set; }
        ColumnsAlignmentEnum ColumnsAlignment { get; set; }
        /// <summary>
        /// Column names in display order, kept apart from the three lists of column models below.
        /// </summary>
        List<string> ColumnsOrder { get; set; }
        List<DataColumnModel> ColumnsFilter { get; set; }
        List<DataColumnModel> ColumnsSearch { get; set; }
        List<DataColumnModel> ColumnsDataView { get; set; }

        #endregion Properties

        #region Methods

        void ResetDataColumns();

        #endregion Methods

        #region Attributes

        /// <summary>
        /// Each ShouldSerialize method pairs with the Show integer after it, for the property named
        /// in both.
        /// </summary>
        bool ShouldSerializeTableName();
        int ShowTableName { get; }
        bool ShouldSerializeFilterEnabled();
        int ShowFilterEnabled { get; }
        bool ShouldSerializeSearchEnabled();
        int ShowSearchEnabled { get; }
        bool ShouldSerializeDataViewEnabled();
        int ShowDataViewEnabled { get; }
        bool ShouldSerializeDataViewAction();
        int ShowDataViewAction { get; }
        bool ShouldSerializeEditTableColumns();
        int ShowEditTableColumns { get; }

        #endregion Attributes
    }
}
